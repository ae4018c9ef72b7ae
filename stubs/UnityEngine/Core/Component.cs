// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with the script life cycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner != null ? owner.transform : null; } }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (owner != null) owner.name = value;
            else base.SetName(value);
        }

        internal virtual void ResetState(GameObject go)
        {
            owner = go;
            destroyed = false;
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        internal void SetEnabledFlag(bool value) { isEnabled = value; }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || !gameObject.activeInHierarchy) return;
                if (value) mb.Activate();
                else if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        internal override void ResetState(GameObject go)
        {
            base.ResetState(go);
            awoken = started = enableCalled = false;
        }

        // Awake once, then OnEnable when enabled; the object is active in the hierarchy.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (enabled && !enableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enableCalled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        // The object left the hierarchy's active part: OnDisable, and its coroutines stop.
        internal void Deactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Messages.Send(this, "OnDisable");
            }
            Player.StopCoroutines(this);
        }

        /// <summary>Runs routine up to its first yield now, then after each frame's Update as its yields allow.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>Starts the coroutine method methodName (public or not), passing value when it takes a parameter.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Named(GetType(), methodName).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length <= 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : new object[0];
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        /// <summary>Calls methodName after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            Player.invokes.Add(new Player.Invocation { target = this, method = methodName, at = Time.time + time, rate = -1f });
        }

        /// <summary>Calls methodName after time seconds, then every repeatRate seconds (scaled time).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Unity throws a UnityException when repeatRate is not larger than a tiny positive
            // minimum; this stub accepts any repeatRate without a check.
            Player.invokes.Add(new Player.Invocation { target = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            Player.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    // Finds and calls script messages by name, public or not, logging what a callback throws.
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        internal static MethodInfo[] Named(Type type, string name)
        {
            if (!cache.TryGetValue(type, out var byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            if (byName.TryGetValue(name, out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // An override is represented by its most derived declaration only.
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
                }
            }
            return byName[name] = list.ToArray();
        }

        /// <summary>Calls the parameterless method name if the script has one; returns what it returned.</summary>
        internal static object Send(Object target, string name)
        {
            MethodInfo m = Named(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            return m == null ? null : Call(m, target);
        }

        internal static object Call(MethodInfo m, object target, params object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool Accepts(Type parameter, object value)
        {
            if (value == null) return !parameter.IsValueType;
            return parameter.IsInstanceOfType(value) || (parameter.IsPrimitive && value is IConvertible && value.GetType().IsPrimitive);
        }

        internal static object Convert(object value, Type parameter)
        {
            return value == null || parameter.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, parameter);
        }
    }
}
