// Stand-in for the Unity engine: Camera and Canvas. Nothing is rendered. A camera projects as a plain
// perspective camera looking along its transform's forward (+z) axis: 60 degree vertical field of view,
// near plane 0.3, far plane 1000, aspect Screen.width / Screen.height. Screen x = (m00 * cx / cz + 1) / 2 * width
// and y = (m11 * cy / cz + 1) / 2 * height, where (cx, cy, cz) is the point in camera space and cz the depth
// returned as z; m00 and m11 come from projectionMatrix, so a matrix set by a script changes the mapping.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f;
        private const float FarClipPlane = 1000f;
        private bool matrixSet;
        private Matrix4x4 matrix;

        public float nearClipPlane { get; set; } = 0.3f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        // The first enabled camera on an active object named "Main Camera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled) continue;
                    if (c.gameObject.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (matrixSet) return matrix;
                float f = 1f / (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2f);
                float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
                float n = nearClipPlane;
                Matrix4x4 m = new Matrix4x4();
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(FarClipPlane + n) / (FarClipPlane - n);
                m.m23 = -2f * FarClipPlane * n / (FarClipPlane - n);
                m.m32 = -1f;
                return m;
            }
            set
            {
                matrix = value;
                matrixSet = true;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Matrix4x4 m = projectionMatrix;
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(c.z) < 1e-6f ? 1e-6f : c.z;
            return new Vector3((m.m00 * c.x / depth + 1f) / 2f * Screen.width, (m.m11 * c.y / depth + 1f) / 2f * Screen.height, c.z);
        }

        // z is the distance in front of the camera, along its forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = ViewDirection(position);
            return new Ray(transform.position + transform.rotation * (d * nearClipPlane), transform.rotation * d);
        }

        // The camera-space direction through a screen point, scaled so that its z is 1.
        private Vector3 ViewDirection(Vector3 position)
        {
            Matrix4x4 m = projectionMatrix;
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            return new Vector3(nx / m.m00, ny / m.m11, 1f);
        }
    }

    public class Canvas : Behaviour
    {
    }
}
