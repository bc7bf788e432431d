/*
 * Every operator works component by component on the two public float fields and returns a new
 * value, so a value is only changed by assigning to its fields or to min and max.
 */
using System;

namespace Castle.Units
{
    public struct Vector2f
    {
        public float x;
        public float y;

        public Vector2f(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Each double is narrowed to float, so precision beyond float is dropped.
        /// </summary>
        public Vector2f(double x, double y)
        {
            this.x = (float)x;
            this.y = (float)y;
        }

        public Vector2f(Vector2f copy)
        {
            this.x = copy.x;
            this.y = copy.y;
        }

        public Vector2f(Vector2i copy)
        {
            this.x = copy.x;
            this.y = copy.y;
        }

        /// <summary>
        /// min and max only rename x and y, so setting min writes x, and nothing keeps min at or
        /// below max.
        /// </summary>
        public float min { get { return x; } set { x = value; } }
        public float max { get { return y; } set { y = value; } }

        public override string ToString()
        {
            // Floats are formatted with the current culture, so the decimal separator may be a
            // comma.
            return "(" + x + "," + y + ")";
        }

        public static Vector2f operator +(Vector2f coordinate1, Vector2f coordinate2)
        {
            return new Vector2f(coordinate1.x + coordinate2.x, coordinate1.y + coordinate2.y);
        }

        public static Vector2f operator -(Vector2f coordinate1, Vector2f coordinate2)
        {
            return new Vector2f(coordinate1.x - coordinate2.x, coordinate1.y - coordinate2.y);
        }

        public static bool operator ==(Vector2f coordinate1, Vector2f coordinate2)
        {
            // Floats are compared exactly, so a NaN component never equals anything, including
            // itself.
            return coordinate1.x == coordinate2.x && coordinate1.y == coordinate2.y;
        }

        public static bool operator !=(Vector2f coordinate1, Vector2f coordinate2)
        {
            return !(coordinate1 == coordinate2);
        } 

        /// <summary>
        /// Multiplies matching components, not a dot product: (2,3)*(4,5) gives (8,15).
        /// </summary>
        public static Vector2f operator *(Vector2f coordinate1, Vector2f coordinate2)
        {
            return new Vector2f(coordinate1.x * coordinate2.x, coordinate1.y * coordinate2.y);
        }

        public static Vector2f operator *(int factor, Vector2f coordinate1)
        {
            // The int is widened to float and the Vector2f-times-float operator does the work.
            return coordinate1 * factor;
        }

        public static Vector2f operator *(float factor, Vector2f coordinate1)
        {
            return coordinate1 * factor;
        }

        public static Vector2f operator *(Vector2f coordinate1, float factor)
        {
            return new Vector2f(coordinate1.x * factor, coordinate1.y * factor);
        }

        public static Vector2f operator /(Vector2f coordinate1, Vector2f coordinate2)
        {
            // Float division does not throw, so a zero component in the divisor gives infinity or
            // NaN.
            return new Vector2f(coordinate1.x / coordinate2.x, coordinate1.y / coordinate2.y);
        }

        public static Vector2f operator /(Vector2f coordinate1, float factor)
        {
            return new Vector2f(coordinate1.x / factor, coordinate1.y / factor);
        }

        public static float Distance(Vector2f coordinate1, Vector2f coordinate2)
        {
            // Euclidean distance, computed in float before the square root: (0,0) to (3,4) gives
            // 5.
            return (float)Math.Sqrt((coordinate2.x - coordinate1.x) * (coordinate2.x - coordinate1.x) + (coordinate2.y - coordinate1.y) * (coordinate2.y - coordinate1.y));
        }
    }
}
