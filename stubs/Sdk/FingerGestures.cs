// Stand-in for FingerGestures (global DragRecognizer, DragGesture, GestureRecognitionState). It
// recognises a drag of the left mouse button (UnityEngine.Input) anywhere on the screen while the
// component is running: Started on the first move after the press, InProgress on each further
// move, Ended on release, each with the move since the last frame in DeltaMove.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Ended
}

public class DragGesture
{
    public GestureRecognitionState State { get; internal set; }
    public Vector2 DeltaMove { get; internal set; }
}

public class DragRecognizer : MonoBehaviour
{
    public delegate void GestureEventHandler(DragGesture gesture);

    public event GestureEventHandler OnGesture;

    private readonly DragGesture gesture = new DragGesture();
    private bool pressed;
    private Vector2 last;

    void Update()
    {
        Vector2 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            last = position;
            gesture.State = GestureRecognitionState.Ready;
            return;
        }
        if (!pressed)
        {
            return;
        }
        gesture.DeltaMove = position - last;
        last = position;
        if (!Input.GetMouseButton(0))
        {
            pressed = false;
            if (gesture.State != GestureRecognitionState.Ready)
            {
                Raise(GestureRecognitionState.Ended);
            }
        }
        else if (gesture.DeltaMove != Vector2.zero)
        {
            Raise(gesture.State == GestureRecognitionState.Ready ? GestureRecognitionState.Started : GestureRecognitionState.InProgress);
        }
    }

    private void Raise(GestureRecognitionState state)
    {
        gesture.State = state;
        if (OnGesture != null)
        {
            OnGesture(gesture);
        }
    }
}
