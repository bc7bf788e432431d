/*
 * Axis-aligned rectangles stored as an origin plus width and height, with int and float forms that
 * convert into each other and a strict point-containment test.
 */
namespace Castle.Units
{
    public class Region<T>
    {
        protected T x, y, w,h;

        public Region (T x, T y, T width, T height)
        {
            this.x = x; this.y = y; w = width; h = height;
        }

        public T X { get { return x; } }
        public T Y { get { return y; } }
        public T Height { get { return h; } }
        public T Width { get { return w; } }
    }

    public class Regioni : Region<int>
    {
        public Regioni (int x, int y, int width, int height) : base (x, y, width, height) { }
        /// <summary>
        /// The float fields are truncated toward zero when converting.
        /// </summary>
        public Regioni (Regionf copy) : base ((int)copy.X, (int)copy.Y, (int)copy.Width, (int)copy.Height) { }
        public bool contains (Vector2i pos)
        {
            // Int points go through Vector2f, so the one float test covers both kinds.
            return contains (new Vector2f (pos));
        }
        public bool contains (Vector2f pos)
        {
            // The comparisons are strict, so the border is excluded: in a 10x10 region at (0,0),
            // (5,5) is inside while (0,5) and (10,5) are not.
            return x < pos.x && pos.x < x + w && y < pos.y && pos.y < y + h;
        }
    }
    public class Regionf : Region<float>
    {
        public Regionf (float x, float y, float width, float height) : base (x, y, width, height) { }
        public Regionf (Regioni copy) : base (copy.X, copy.Y, copy.Width, copy.Height) { }
        public bool contains (Vector2i pos)
        {
            return contains (new Vector2f (pos));
        }
        public bool contains (Vector2f pos)
        {
            return x < pos.x && pos.x < x + w && y < pos.y && pos.y < y + h;
        }
    }
}
