// Stand-in for the Unity engine: GameObject. Every GameObject's transform is a RectTransform, so UI code
// works on any object. Find and FindObjectsOfType see active objects of the loaded scene only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects keep their components in a list whose first entry is the RectTransform made by
    /// the constructor; AddComponent registers each MonoBehaviour with Player.behaviours and wakes
    /// it at once when the object is active in the hierarchy. That activity needs the object to be
    /// in the scene, active, not destroyed and under an active parent. SetActive walks the subtree
    /// with ActivateTree only when the object's activity in the hierarchy actually flips.
    /// SendMessage looks methods up by reflection through Messages and uses a one-parameter method
    /// when a value is given, otherwise the parameterless one.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool keepOnLoad;
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            Transform.roots.Add(transform);
        }

        // inScene false: an asset (a placeholder prefab) that is neither found, updated nor unloaded.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            var t = new RectTransform();
            t.ResetState(this);
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return inScene && active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void SetActiveFlag(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) ActivateTree(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.ResetState(this);
            components.Add(c);
            if (c is MonoBehaviour mb && inScene)
            {
                Player.behaviours.Add(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return c;
        }

        public void SendMessage(string methodName) { Dispatch(methodName, null, false); }
        public void SendMessage(string methodName, object value) { Dispatch(methodName, value, true); }

        // Calls methodName (public or not) on every MonoBehaviour of this object; a one-parameter method gets value.
        private void Dispatch(string methodName, object value, bool hasValue)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo[] candidates = Messages.Named(c.GetType(), methodName);
                    MethodInfo withArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && Messages.Accepts(m.GetParameters()[0].ParameterType, value));
                    MethodInfo noArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                    if (hasValue && withArg != null)
                    {
                        Messages.Call(withArg, c, Messages.Convert(value, withArg.GetParameters()[0].ParameterType));
                    }
                    else if (noArg != null)
                    {
                        Messages.Call(noArg, c);
                    }
                    else if (candidates.Length > 0)
                    {
                        Debug.LogError("Failed to call function " + methodName + " of class " + c.GetType().Name
                            + "\nCalling function " + methodName + " with no parameters but the function requires 1.");
                    }
                    else
                    {
                        continue;
                    }
                    received = true;
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by a path such as "a/b/c" (a leading "/" anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool anchored = name.StartsWith("/");
            foreach (GameObject go in ActiveObjects())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!anchored || t == null)) return go;
            }
            return null;
        }

        // Active scene objects in hierarchy order (depth first from the roots).
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = Transform.roots.Count - 1; i >= 0; i--) stack.Push(Transform.roots[i]);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.gameObject;
                if (go.destroyed || !go.activeSelf) continue;
                yield return go;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // Runs Awake/OnEnable (becoming active) or OnDisable (becoming inactive) through the part of the
        // tree whose activity changed; a child that is itself inactive is skipped with its subtree.
        internal static void ActivateTree(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (nowActive)
                {
                    if (go.activeInHierarchy) mb.Activate();
                }
                else
                {
                    mb.Deactivate();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) ActivateTree(child.gameObject, nowActive);
            }
        }
    }
}
