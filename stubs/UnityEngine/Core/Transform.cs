// Stand-in for the Unity engine: Transform (hierarchy, sibling order, local and world position, rotation and
// scale) and RectTransform (its layout values are kept as set; no layout is computed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        // The loaded scene's root objects, in order.
        internal static readonly List<Transform> roots = new List<Transform>();

        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        /// <summary>A child by name, or a descendant by a path such as "a/b"; inactive ones are found too.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform a = p; a != null; a = a.parentTransform)
            {
                if (a == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Detach();
            if (p != null) AttachTo(p);
            else if (gameObject.inScene) roots.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (gameObject.activeInHierarchy != wasActive) GameObject.ActivateTree(gameObject, !wasActive);
        }

        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else roots.Remove(this);
            parentTransform = null;
        }

        internal void AttachTo(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        private List<Transform> Siblings { get { return parentTransform != null ? parentTransform.children : roots; } }

        public void SetAsFirstSibling()
        {
            Siblings.Remove(this);
            Siblings.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            Siblings.Remove(this);
            Siblings.Add(this);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        private Vector3 lossyScale
        {
            get
            {
                // Scales are multiplied axis by axis, and rotation is ignored. Under a rotated
                // parent with unequal axis scales, the result, and the scale that SetParent keeps,
                // can differ from Unity's lossyScale, which comes from the world matrix.
                Vector3 s = localScale, p = parentTransform != null ? parentTransform.lossyScale : Vector3.one;
                return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
            }
        }

        /// <summary>Moves along the object's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        /// <summary>Rotates by Euler angles in degrees about the object's own axes (Space.Self).</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        private Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = localScale;
            Vector3 v = localPosition + localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        private Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (q - localPosition);
            Vector3 s = localScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal virtual void CopyValues(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These four values are stored separately, so setting one leaves the others unchanged. In
        /// Unity, offsetMin, offsetMax, sizeDelta and anchoredPosition are derived from one
        /// another.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchoredPosition { get; set; }

        internal override void CopyValues(Transform from)
        {
            base.CopyValues(from);
            var r = (RectTransform)from;
            sizeDelta = r.sizeDelta;
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
            anchoredPosition = r.anchoredPosition;
        }
    }
}
