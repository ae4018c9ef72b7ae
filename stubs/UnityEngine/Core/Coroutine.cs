// Stand-in for the Unity engine: coroutines and what they can wait for (a frame, WaitForSeconds in scaled
// time, a nested IEnumerator, another Coroutine, a WWW download or an AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> waiters = new List<Coroutine>();
        private object waitFor;
        private int waitFrame;
        private float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Whether the last yield is satisfied; never in the frame the coroutine yielded in.
        internal bool Ready
        {
            get
            {
                if (done || waitFrame >= Time.frameCount) return false;
                if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
                if (waitFor is WWW w) return w.isDone;
                if (waitFor is AsyncOperation op) return op.isDone;
                if (waitFor is Coroutine c) return c.done;
                return true;
            }
        }

        // Runs until the next yield that has to wait; a yielded IEnumerator runs nested at once.
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = top.Current;
                waitFrame = Time.frameCount;
                if (waitFor is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
                if (waitFor is Coroutine c && !c.done) c.waiters.Add(this);
                return;
            }
        }

        // A coroutine waiting for this one resumes as soon as this one ends.
        private void Finish()
        {
            done = true;
            Player.coroutines.Remove(this);
            foreach (Coroutine w in waiters)
            {
                if (!w.done && ReferenceEquals(w.waitFor, this) && w.owner && w.owner.gameObject.activeInHierarchy) w.Step();
            }
        }

        internal void Stop()
        {
            done = true;
        }
    }
}
