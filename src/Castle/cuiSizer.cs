/*
 * Static helpers that place a window relative to its parent. Each helper computes the position
 * from the parent's and the window's Size and writes it to the window's Pos. With no parent the
 * position falls back to (0,0).
 */
using UnityEngine;

namespace Castle
{
    //basic sizing operations

    public class cuiSizer : cuiObject
    {
        #region Center
        /// <summary>
        /// Overwrites both coordinates of the window's Pos.
        /// </summary>
        public static void centerOnParent(cuiWindow window)
        {
            window.Pos = getCenterOnParent(window);
        }
        #endregion

        #region Center Methods
        public static Castle.Units.Vector2i getCenterOnParent(cuiWindow window)
        {
            // A window without a parent gets (0,0).
            cuiWindow parent = window.Parent;
            if (parent != null)
                return getCenterOnParent(parent.Size, window.Size);
            else
                return new Castle.Units.Vector2i(0, 0);
        }
        public static Castle.Units.Vector2i getCenterOnParent(Castle.Units.Vector2i parent, Castle.Units.Vector2i child)
        {
            Castle.Units.Vector2i rval = new Castle.Units.Vector2i(0, 0);
            // Each half is truncated separately before subtracting. A parent of 101 and a child of
            // 51 give 50 - 25 = 25.
            rval.x = (int)(parent.x * 0.5f) - (int)(child.x * 0.5f);
            rval.y = (int)(parent.y * 0.5f) - (int)(child.y * 0.5f);
            return rval;
        }

        //used for horizontally cenering texts
        public static void centerHorizontalOnParent(cuiWindow window, int vertical)
        {
            Castle.Units.Vector2i pos = new Castle.Units.Vector2i(0, 0);
            cuiWindow parent = window.Parent;
            if (parent != null)
            {
                // Same truncated centering as getCenterOnParent. The vertical pixel value is
                // ignored when there is no parent, which leaves Pos at (0,0).
                pos.x = (int)(parent.Size.x * 0.5f) - (int)(window.Size.x * 0.5f);
                pos.y = vertical;
            }
            window.Pos = pos;
        }

        public static void centerHorizontalOnParent(cuiWindow window, float vertical)
        {
            Castle.Units.Vector2i pos = new Castle.Units.Vector2i(0, 0);
            cuiWindow parent = window.Parent;
            if (parent != null)
            {
                pos.x = (int)(parent.Size.x * 0.5f) - (int)(window.Size.x * 0.5f);
                // Here vertical is a fraction of the parent's height. 0.25f in a 400 pixel parent
                // puts the window at y = 100.
                pos.y = (int)(parent.Size.y * vertical);
            }
            window.Pos = pos;
        }
        #endregion
    }
}
