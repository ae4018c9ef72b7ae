/*
 * Both comparisons share one tolerance: values count as equal when they differ by less than a
 * millionth of the larger magnitude.
 */
using System;

namespace UnityUtilities
{
    /// <summary>
    /// Float comparisons that treat values within rounding error as equal.
    /// </summary>
    public static class ExtensionMethods
    {
        public static bool GreaterThan(this float a, float b)
        {
            return a > b && !NearlyEqual(a, b);
        }

        public static bool GreaterThanOrEquals(this float a, float b)
        {
            return a > b || NearlyEqual(a, b);
        }

        private static bool NearlyEqual(float a, float b)
        {
            // For example, 1000.0005 and 1000 differ by 0.0005, below the tolerance of about
            // 0.001, so they are equal. The float.Epsilon * 8 floor keeps 0 equal to 0, where the
            // relative term is 0.
            return Math.Abs(a - b) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }
}
