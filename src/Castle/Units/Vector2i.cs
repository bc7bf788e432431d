/*
 * Integer 2D vector with component-wise arithmetic, Euclidean and largest-axis distances, and
 * conversions from floats and Vector2f that truncate toward zero.
 */
using System;
namespace Castle.Units
{
    public struct Vector2i
    {
        public int x;
        public int y;
        public Vector2i (int x, int y) { this.x = x; this.y = y; }
        /// <summary>
        /// The casts truncate toward zero: (2.9f, -2.9f) becomes (2, -2).
        /// </summary>
        public Vector2i (float x, float y) { this.x = (int)x; this.y = (int)y; }
        public Vector2i (Vector2i copy) { x = copy.x; y = copy.y;}
        public Vector2i (Vector2f copy) { x = (int)copy.x; y = (int)copy.y;}
        /// <summary>
        /// min and max alias x and y, so the same struct can hold an integer range.
        /// </summary>
        public int min { get { return x; } set { x = value; } }
        public int max { get { return y; } set { y = value; } }

        public static float Distance (Vector2i a, Vector2i b) {
            // Squared differences are summed as int before the square root; (0,0) to (3,4) gives
            // 5.
            return (float)Math.Sqrt(((b.x - a.x) * (b.x - a.x)) + ((b.y - a.y) * (b.y - a.y)));
        }
        /// <summary>
        /// Returns the larger absolute axis difference; (0,0) to (3,-7) gives 7.
        /// </summary>
        public static int PixelDistance (Vector2i a, Vector2i b) {
            Vector2i dist = b - a;
            dist.x = Math.Abs (dist.x);
            dist.y = Math.Abs (dist.y);
            if (dist.x > dist.y) {
                return dist.x;
            }
            return dist.y;
        }
        public override string ToString ()
	    {
            return "(" + x + "," + y + ")";
        }
        #region Operations
        public static Vector2i operator + (Vector2i c1, Vector2i c2) { return new Vector2i (c1.x + c2.x, c1.y + c2.y); }

        public static Vector2i operator - (Vector2i c1, Vector2i c2) { return new Vector2i (c1.x - c2.x, c1.y - c2.y); }

        public static Vector2i operator * (Vector2i c1, Vector2i c2) { return new Vector2i (c1.x * c2.x, c1.y * c2.y); }

        /// <summary>
        /// Forwards to the vector-first overload so both operand orders give the same result.
        /// </summary>
        public static Vector2i operator * (int factor, Vector2i c1)
        {
            return (c1 * factor);
        }

        public static Vector2i operator * (Vector2i c1, int factor)
        {
            return new Vector2i (c1.x * factor, c1.y * factor);
        }

        /// <summary>
        /// Integer division truncates per component, and a zero divisor component throws
        /// DivideByZeroException.
        /// </summary>
        public static Vector2i operator / (Vector2i c1, Vector2i c2) { return new Vector2i (c1.x / c2.x, c1.y / c2.y); }

        public static Vector2i operator / (Vector2i c1, int factor)
        {
            return new Vector2i (c1.x / factor, c1.y / factor);
        }

        public static bool operator == (Vector2i c1, Vector2i c2) { return (c1.x == c2.x && c1.y == c2.y); }

        public static bool operator != (Vector2i c1, Vector2i c2) { return !(c1 == c2); }
        #endregion
    }
}
