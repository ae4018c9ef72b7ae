// Stand-in for the Unity engine: UnityEngine.Object. A destroyed object compares equal to null, Destroy
// takes effect at the end of the frame, and Instantiate copies a GameObject with its children and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objName = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objName; }
        internal virtual void SetName(string value) { objName = value; }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Marks obj for destruction at the end of the current frame (OnDisable and OnDestroy run then).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Player.destroyQueue.Add(obj);
        }

        /// <summary>Keeps a root GameObject (or the root object of a component) when a scene is loaded in Single mode.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        /// <summary>The first component of type T (or GameObject) found on an active object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every component of type T (or GameObject) on active objects, in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Results here follow hierarchy order, so FindObjectOfType returns the first match in
            // that order; Unity promises no particular order, so scripts that pass in this stub
            // may pick a different object under Unity.
            var found = new List<T>();
            foreach (GameObject go in GameObject.ActiveObjects())
            {
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed) found.Add(t);
                }
            }
            return found.ToArray();
        }

        // A GameObject (or a component's GameObject) is copied with its children; other objects are copied field by field.
        private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Unity copies such an object's serialized data, so nested serializable objects
                // are not shared. Here every field is copied shallowly, so the copy and the
                // original share any referenced objects, arrays or lists.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(source, map, pairs);
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            root.inScene = true;
            Transform.roots.Add(root.transform);
            foreach (var pair in pairs)
            {
                if (pair.Value is MonoBehaviour mb) Player.behaviours.Add(mb);
            }
            if (root.activeInHierarchy) GameObject.ActivateTree(root, true);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, false);
            go.SetActiveFlag(source.activeSelf);
            go.inScene = true;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyValues(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = IsStandIn(c.GetType()) ? (Component)c.MemberwiseClone() : (Component)Activator.CreateInstance(c.GetType(), true);
                copy.ResetState(go);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledFlag(b.enabled);
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.AttachTo(go.transform);
            }
            return go;
        }

        // Engine stand-in components (this assembly) keep all their state, as the engine's own components do.
        // Script components get only what the engine serializes: public or [SerializeField] fields of
        // serializable types; other fields keep the values the new instance was constructed with.
        private static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool standIn = IsStandIn(from.GetType());
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (standIn) f.SetValue(to, Remap(f.GetValue(from), map));
                    else if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            if (value is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
                return r;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) r.Add(Remap(item, map));
                return r;
            }
            return value;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is Object || value is Array || value is IList) return Remap(value, map);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.Namespace == "UnityEngine" || depth > 7) return value;
            object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
            for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
            {
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType, true);
        }

        private static bool CanSerialize(Type t, bool allowCollection)
        {
            if (allowCollection && t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0], false);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }
    }
}
