// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on Transform and UnityEngine.UI.Image,
// and DOKill/DOComplete on a tween target. Start values are read when a tween starts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds each shortcut as a Tweener through To, which registers it with TweenManager; the
    /// startup function reads the start value only when the tween first applies, and the setter it
    /// returns maps an eased 0..1 position onto the target property.
    /// </summary>
    public static class ShortcutExtensions
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// Unlike DOTween's DOMove, this one has no optional snapping argument.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, false);
        }

        /// <summary>snapping rounds the value to whole units.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return ToFloat(target, duration, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, snapping);
        }

        /// <summary>Moves to endValue while making numJumps arcs of height jumpPower on y.</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // DOTween builds a jump as a Sequence and returns that, but here it is a single
            // Tweener. Each jump is one parabola on y, with its peak jumpPower halfway through the
            // jump.
            return To(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return e =>
                {
                    Vector3 p = from + (endValue - from) * e;
                    float phase = e * numJumps;
                    phase = e <= 0f || e >= 1f ? 0f : phase - MathF.Floor(phase);
                    p.y += jumpPower * 4f * phase * (1f - phase);
                    target.localPosition = snapping ? Round(p) : p;
                };
            });
        }

        /// <summary>Moves through the points at even speed, from the current local position; CatmullRom curves the way through them (resolution points per section).</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return To(target, duration, () =>
            {
                var points = new List<Vector3> { target.localPosition };
                points.AddRange(path);
                var line = pathType == PathType.CatmullRom && points.Count > 2 ? Curve(points, Math.Max(1, resolution)) : points;
                var lengths = new float[line.Count];
                for (int i = 1; i < line.Count; i++)
                {
                    lengths[i] = lengths[i - 1] + Vector3.Distance(line[i - 1], line[i]);
                }
                return e =>
                {
                    float d = Math.Clamp(e, 0f, 1f) * lengths[line.Count - 1];
                    int i = 1;
                    while (i < line.Count - 1 && lengths[i] < d)
                    {
                        i++;
                    }
                    float section = lengths[i] - lengths[i - 1];
                    float f = section > 0f ? (d - lengths[i - 1]) / section : 1f;
                    target.localPosition = line.Count == 1 ? line[0] : line[i - 1] + (line[i] - line[i - 1]) * f;
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, false);
        }

        /// <summary>Shakes localScale by random offsets up to strength on every axis, fading out, back to the start scale. randomness is not used: every offset is random.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            return Shake(target, duration, strength, vibrato, () => target.localScale, v => target.localScale = v);
        }

        /// <summary>Shakes localPosition by random offsets up to strength on x and y, fading out, back to the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return Shake(target, duration, new Vector3(strength, strength, 0f), vibrato, () => target.localPosition, v => target.localPosition = snapping ? Round(v) : v);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, false);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color from = target.color;
                return e => target.color = new Color(
                    from.r + (endValue.r - from.r) * e,
                    from.g + (endValue.g - from.g) * e,
                    from.b + (endValue.b - from.b) * e,
                    from.a + (endValue.a - from.a) * e);
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.fillAmount, v => target.fillAmount = Math.Clamp(v, 0f, 1f), Math.Clamp(endValue, 0f, 1f), false);
        }

        /// <summary>Kills the tweens of this target; complete = true first completes them (their OnComplete runs). Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        /// <summary>Completes the tweens of this target at once (their OnComplete runs). Returns how many were running.</summary>
        public static int DOComplete(this Component target)
        {
            return TweenManager.KillTarget(target, true);
        }

        private static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            var tween = new Tweener(target, duration, startup);
            TweenManager.Add(tween);
            return tween;
        }

        private static Tweener ToFloat(UnityEngine.Object target, float duration, Func<float> getter, Action<float> setter, float endValue, bool snapping)
        {
            return To(target, duration, () =>
            {
                float from = getter();
                return e =>
                {
                    float v = from + (endValue - from) * e;
                    setter(snapping ? MathF.Round(v) : v);
                };
            });
        }

        private static Tweener ToVector(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return To(target, duration, () =>
            {
                Vector3 from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }

        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            return To(target, duration, () =>
            {
                Quaternion start = local ? target.localRotation : target.rotation;
                Vector3 from = start.eulerAngles;
                Vector3 delta = endValue - from;
                if (mode == RotateMode.Fast)
                {
                    delta = new Vector3(Shortest(delta.x), Shortest(delta.y), Shortest(delta.z));
                }
                return e =>
                {
                    Quaternion q = mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(endValue * e) : Quaternion.Euler(from + delta * e);
                    if (local)
                    {
                        target.localRotation = q;
                    }
                    else
                    {
                        target.rotation = q;
                    }
                };
            });
        }

        /// <summary>Random offsets at vibrato points a second, shrinking to zero at the end, joined by straight lines.</summary>
        private static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, Func<Vector3> getter, Action<Vector3> setter)
        {
            return To(target, duration, () =>
            {
                Vector3 from = getter();
                int count = Math.Max(2, (int)MathF.Round(vibrato * duration));
                var offsets = new Vector3[count + 1];
                for (int i = 1; i < count; i++)
                {
                    float fade = 1f - (float)i / count;
                    offsets[i] = new Vector3(strength.x * Next(), strength.y * Next(), strength.z * Next()) * fade;
                }
                return e =>
                {
                    float f = Math.Clamp(e, 0f, 1f) * count;
                    int i = Math.Min((int)f, count - 1);
                    setter(from + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i));
                };
            });
        }

        private static List<Vector3> Curve(List<Vector3> p, int resolution)
        {
            var line = new List<Vector3>();
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int s = 0; s < resolution; s++)
                {
                    float t = (float)s / resolution;
                    line.Add((p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f);
                }
            }
            line.Add(p[p.Count - 1]);
            return line;
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        private static float Next()
        {
            return (float)(random.NextDouble() * 2.0 - 1.0);
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        }
    }
}
