/*
 * Rounding, bounds and random helpers on long values, and the quadratic Bezier used by the tweens.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Utils
{
    /// <summary>
    /// Static helpers shared by the views. The Clamp overloads keep counts within their bounds,
    /// Random draws from one shared generator, and Bezier gives the points of a moving object's
    /// path.
    /// </summary>
    public static class MathA
    {
        private static readonly System.Random RandomGenerator = new System.Random();

        public static long Ceil(double value)
        {
            return (long) System.Math.Ceiling(value);
        }

        public static long Floor(double value)
        {
            return (long) System.Math.Floor(value);
        }

        public static long Round(double value)
        {
            // Math.Round rounds halves to even by default: 2.5 gives 2 and 3.5 gives 4.
            return (long) System.Math.Round(value);
        }

        public static long Min(long a, long b)
        {
            return a < b ? a : b;
        }

        public static long Max(long a, long b)
        {
            return a > b ? a : b;
        }

        public static long Clamp(long value, long min, long max)
        {
            // The min test comes first, so if min exceeds max, Clamp(5, 10, 3) gives 10 and
            // Clamp(20, 10, 3) gives 3.
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>
        /// A value in [min, max], both ends included.
        /// </summary>
        public static long Random(long min, long max)
        {
            // NextInt64's upper bound is exclusive, hence max + 1. Random(3, 3) returns 3 without
            // drawing.
            return max <= min ? min : RandomGenerator.NextInt64(min, max + 1);
        }

        public static Vector3 Bezier(Vector3 start, Vector3 middle, Vector3 end, float t)
        {
            float u = 1 - t;
            // t = 0 gives start and t = 1 gives end. At t = 0.5 the point is a quarter of start,
            // half of middle and a quarter of end, so the curve bends toward middle without
            // reaching it.
            return start * (u * u) + middle * (2 * u * t) + end * (t * t);
        }
    }
}
