// Stand-in helper for the SDK stand-ins (ads, billing, Spine): runs an SDK's answer on the next
// frame, as the real SDKs answer asynchronously. DG.Tweening.TweenManager.Update ticks it once a frame
// with Time.frameCount.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    internal static class NextFrame
    {
        private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        /// <summary>Queues an action for the next frame (not the frame it was queued in).</summary>
        internal static void Run(Action action)
        {
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        /// <summary>Runs what was queued in an earlier frame than frame; a throwing action is logged.</summary>
        internal static void Tick(int frame)
        {
            var due = pending.FindAll(p => p.Key < frame);
            pending.RemoveAll(p => p.Key < frame);
            foreach (var p in due)
            {
                try
                {
                    p.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            pending.Clear();
        }
    }
}
