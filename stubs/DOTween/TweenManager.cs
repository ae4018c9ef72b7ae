// Stand-in for DOTween (DG.Tweening): the manager that advances every live tween once a frame.
// The engine stand-in's frame loop calls Update after the scripts' Update and coroutines, and Reset
// between tests. A tween starts on the frame after the one it was made in (Time.frameCount).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tween.createdFrame = Time.frameCount;
            tweens.Add(tween);
        }

        internal static void Update(float dt, float unscaledDt)
        {
            int now = Time.frameCount;
            StandIns.NextFrame.Tick(now);
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || tween.createdFrame >= now)
                {
                    continue;
                }
                // A tween whose target was destroyed is killed silently.
                if (tween.target == null)
                {
                    tween.active = false;
                    continue;
                }
                if (tween.Advance(tween.unscaled ? unscaledDt : dt))
                {
                    tween.active = false;
                    Fire(tween);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Reset()
        {
            tweens.Clear();
            StandIns.NextFrame.Reset();
        }

        /// <summary>Kills the live tweens of target, completing them first (OnComplete runs) when complete is set. Returns how many.</summary>
        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || !ReferenceEquals(tween.target, target))
                {
                    continue;
                }
                count++;
                tween.active = false;
                if (complete)
                {
                    tween.ApplyEnd();
                    Fire(tween);
                }
            }
            return count;
        }

        private static void Fire(Tween tween)
        {
            if (tween.onComplete == null)
            {
                return;
            }
            try
            {
                tween.onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
