// Stand-in for the Unity engine: the player loop. The host and the tests run frames with Player.Frame/Run;
// Time advances by the seconds each frame is given, and Input holds what the host or a test set for the next frame.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float at;
            internal float rate;
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        /// <summary>One frame: Time advances by seconds (unscaled); pending Start, Update, coroutines, Invoke,
        /// tweens, LateUpdate, then the objects marked by Destroy, then scene loads.</summary>
        public static void Frame(float seconds = 1f / 30f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            Input.NextFrame();

            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !Runs(mb)) continue;
                    mb.started = again = true;
                    if (Messages.Send(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
            SendToRunning("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready) co.Step();
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!inv.target)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.at) continue;
                if (inv.rate > 0f) inv.at += inv.rate;
                else invokes.Remove(inv);
                var m = Array.Find(Messages.Named(inv.target.GetType(), inv.method), x => x.GetParameters().Length == 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Messages.Call(m, inv.target);
            }
            DG.Tweening.TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
            SendToRunning("LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o, true);
            }
            SceneManager.LoadPending();
        }

        /// <summary>Runs frames of step seconds until seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += step) Step(step);
        }

        /// <summary>Runs frames until done() is true (returns true) or maxSeconds have passed (returns false).</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds, float step = 1f / 30f)
        {
            for (float t = 0f; !done(); t += step)
            {
                if (t >= maxSeconds - 1e-5f) return false;
                Step(step);
            }
            return true;
        }

        // While a download is in flight, frames are paced in real time so that it can finish.
        private static void Step(float step)
        {
            Frame(step);
            if (WWW.InFlight > 0) Thread.Sleep((int)(step * 1000f));
        }

        /// <summary>OnApplicationPause(paused) to every script on an active object.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                var m = Array.Find(Messages.Named(mb.GetType(), "OnApplicationPause"), x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(bool));
                if (m != null) Messages.Call(m, mb, paused);
            }
        }

        /// <summary>The player quits: OnApplicationQuit to every script on an active object, PlayerPrefs are saved,
        /// then every object is destroyed (OnDisable, OnDestroy).</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
            foreach (Transform root in Transform.roots.ToArray()) DestroyNow(root.gameObject, true);
        }

        /// <summary>For tests: every object destroyed without callbacks; coroutines, Invoke, tweens, Input, Time,
        /// the quit flag and the active scene back to their start; the PlayerPrefs cache dropped (the file stays).</summary>
        public static void Reset()
        {
            foreach (Transform root in Transform.roots.ToArray()) DestroyNow(root.gameObject, false);
            Transform.roots.Clear();
            behaviours.Clear();
            foreach (Coroutine co in coroutines) co.Stop();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.frameCount = 0;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            SceneManager.Clear();
            DG.Tweening.TweenManager.Reset();
            PlayerPrefs.Drop();
            Application.isQuitRequested = false;
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void SendToRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb)) Messages.Send(mb, message);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!ReferenceEquals(co.owner, mb)) continue;
                co.Stop();
                coroutines.Remove(co);
            }
        }

        // Destroys o at once; with callbacks, scripts that woke get OnDisable (if enabled) and OnDestroy first.
        internal static void DestroyNow(Object o, bool callbacks)
        {
            if (o.destroyed) return;
            if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            var gos = new List<GameObject>();
            if (o is GameObject root) Collect(root, gos);
            var parts = new List<Component>();
            if (o is Component single) parts.Add(single);
            foreach (GameObject go in gos) parts.AddRange(go.components);
            if (callbacks)
            {
                foreach (Component c in parts)
                {
                    if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) continue;
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Messages.Send(mb, "OnDisable");
                    }
                    Messages.Send(mb, "OnDestroy");
                }
            }
            foreach (Component c in parts)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    StopCoroutines(mb);
                    invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
                }
            }
            if (o is Component comp && comp.gameObject != null) comp.gameObject.components.Remove(comp);
            foreach (GameObject go in gos) go.destroyed = true;
            if (o is GameObject g) g.transform.Detach();
            o.destroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }
    }

    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>Unscaled seconds of the frames run so far (the frame loop's clock, not the wall clock).</summary>
        public static float realtimeSinceStartup { get; internal set; }
        internal static int frameCount;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<int> buttonsNext = new HashSet<int>(), buttons = new HashSet<int>(), buttonsLast = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysLast = new HashSet<KeyCode>();

        /// <summary>Settable by the host or a test; read as is.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button) && !buttonsLast.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !buttons.Contains(button) && buttonsLast.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysLast.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysLast.Contains(key); }

        /// <summary>Stand-in: the button's state from the next frame on (Down/Up are the edges that frame sees).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed) buttonsNext.Add(button);
            else buttonsNext.Remove(button);
        }

        /// <summary>Stand-in: the key's state from the next frame on (Down/Up are the edges that frame sees).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keysNext.Add(key);
            else keysNext.Remove(key);
        }

        internal static void NextFrame()
        {
            Shift(buttonsNext, buttons, buttonsLast);
            Shift(keysNext, keys, keysLast);
        }

        private static void Shift<T>(HashSet<T> next, HashSet<T> now, HashSet<T> last)
        {
            last.Clear();
            last.UnionWith(now);
            now.Clear();
            now.UnionWith(next);
        }

        internal static void Clear()
        {
            buttonsNext.Clear(); buttons.Clear(); buttonsLast.Clear();
            keysNext.Clear(); keys.Clear(); keysLast.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>Settable by the host or a test (default 720 x 1280, portrait).</summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
