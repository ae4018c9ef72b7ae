using UnityEngine;

[ExecuteInEditMode]
public class CameraRatio : MonoBehaviour
{
    private float fixed_Height = 800f;
    private float fixed_Width = 480f;


    void Awake()
    {
        SetScreenRatio();
    }
    private void SetScreenRatio()
    {
        float width = Screen.width;

        float height = Screen.height;

        // fittedHeight is the height a 480x800 layout needs at this width. On a screen at least
        // that tall, both axes shrink by fittedHeight/height; for example, 1080x2400 gives 0.75.
        float fittedHeight = width / fixed_Width * fixed_Height;
        if (fittedHeight <= height)
        {
            Camera tpCamera = gameObject.GetComponent<Camera>();
            Matrix4x4 m = tpCamera.projectionMatrix;
            m.m00 *= fixed_Height / height * width / fixed_Width;
            m.m11 *= fittedHeight / height;
            tpCamera.projectionMatrix = m;
        }
    }
}
