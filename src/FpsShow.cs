/*
 * Measures frames per second over windows of at least one real second, and draws the figure while
 * DebugTest's fpsShow flag is set.
 */
using UnityEngine;

public class FpsShow : MonoBehaviour
{
    public static FpsShow Instance;
    private float LastTime;
    //设置检测帧频
    private int frame = 0;
    public float FpsFrame;
    public Rect ShowPosition = new Rect(50, 50, 100, 100);


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        LastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        frame++;

        float now = Time.realtimeSinceStartup;
        if (now - LastTime >= 1)
        {
            // Example: 62 frames over 1.02 seconds gives about 60.78.
            FpsFrame = frame / (now - LastTime);
            frame = 0;
            LastTime = Time.realtimeSinceStartup;
        }
    }

    void OnGUI()
    {
        if (DebugTest.Instance.fpsShow)
        {
            // These lines change the shared GUI skin, so labels drawn later also get this colour
            // and size.
            GUI.skin.label.normal.textColor = Color.black;
            GUI.skin.label.fontSize = 50;
            GUI.Label(ShowPosition, FpsFrame.ToString("F2"));

        }
    }

}
