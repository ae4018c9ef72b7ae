// Stand-in for DOTween (DG.Tweening): Tween/Tweener, their settings (SetEase, SetDelay, SetLoops,
// SetUpdate, OnComplete), the enums the scripts use and the easing formulas.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Linear, the sine/power/expo/circ/back/bounce curves; OutQuad is the default.</summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InOutQuad,
        OutQuart,
        OutQuint,
        OutExpo,
        OutCirc,
        InBack,
        OutBack,
        InOutBack,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>Fast: shortest way to the end angles; FastBeyond360: the full difference; LocalAxisAdd: adds the angles on the local axes.</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal int createdFrame;
        private readonly Func<Action<float>> startup;
        private Action<float> setter;
        private float elapsed;

        /// <summary>startup reads the start value when the tween starts (after its delay) and returns the setter for an eased 0..1 position.</summary>
        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        /// <summary>Moves the tween on by dt seconds; true once every loop has played.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float time = elapsed - delay;
            if (time < 0f)
            {
                return false;
            }
            if (duration <= 0f || (loops > 0 && time >= duration * loops))
            {
                ApplyEnd();
                return true;
            }
            int loop = (int)(time / duration);
            Apply(loop, time / duration - loop);
            return false;
        }

        /// <summary>Sets the value the last loop ends on (the start value after an even number of yoyo loops).</summary>
        internal void ApplyEnd()
        {
            Apply(loops > 0 ? loops - 1 : 0, 1f);
        }

        private void Apply(int loop, float t)
        {
            if (setter == null)
            {
                setter = startup();
            }
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            setter(Evaluate(ease, backwards ? 1f - t : t));
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f;
            const float c2 = c1 * 1.525f;
            const float c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - MathF.Pow(-2f * t + 2f, 2f) / 2f;
                case Ease.OutQuart:
                    return 1f - MathF.Pow(1f - t, 4f);
                case Ease.OutQuint:
                    return 1f - MathF.Pow(1f - t, 5f);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * (t - 1f) * (t - 1f);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
                case Ease.OutBounce:
                    const float n1 = 7.5625f;
                    const float d1 = 2.75f;
                    if (t < 1f / d1)
                    {
                        return n1 * t * t;
                    }
                    if (t < 2f / d1)
                    {
                        t -= 1.5f / d1;
                        return n1 * t * t + 0.75f;
                    }
                    if (t < 2.5f / d1)
                    {
                        t -= 2.25f / d1;
                        return n1 * t * t + 0.9375f;
                    }
                    t -= 2.625f / d1;
                    return n1 * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
            : base(target, duration, startup)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>loops = -1 loops for ever; Yoyo plays every other loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, so it plays while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
