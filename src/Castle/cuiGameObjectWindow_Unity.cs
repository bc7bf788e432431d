/*
 * Gives a window that hosts a GameObject a Unity immediate-mode GUI form: the factories build it
 * from an existing GameObject or from a prefab resource path, and drawing only shows a labelled
 * box reporting this window type as unsupported, placed by the window's alignment.
 */
using System;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;

namespace Castle
{
    public class cuiGameObjectWindow_Unity : cuiGameObjectWindow
    {
        protected cuiGameObjectWindow_Unity(cuiWindow parent, GameObject gameObject, String name)
            : base(parent, gameObject, name)
        {
        }

        public static cuiGameObjectWindow_Unity makeGameObjectWindow_Unity(cuiWindow parent, String prefabResource, String name = "")
        {
            // The prefab overload creates the window with a null GameObject and only records the
            // resource path in PrefabPath.
            GameObject go = null;
            cuiGameObjectWindow_Unity newUIGameObject = makeGameObjectWindow_Unity(parent, go, name);
            newUIGameObject.PrefabPath = prefabResource;
            return newUIGameObject;
        }

        public static cuiGameObjectWindow_Unity makeGameObjectWindow_Unity(cuiWindow parent, GameObject gameObject, String name = "")
        {
            cuiGameObjectWindow_Unity newUIGameObjectWindow = new cuiGameObjectWindow_Unity(parent, gameObject, name);
            return newUIGameObjectWindow;
        }

        protected override void drawThis()
        {
            GUI.Box(getRect(),"CastleImplementation.UNITY_GUI \n Unsupported \n cuiGameObjectWindow");
        }

        public override Type getUnityType()
        {
            return typeof(cuiGameObjectWindow);
        }

        /// <summary>
        /// Shifts the screen position by half the size along each axis: BOTTOM and RIGHT add half,
        /// TOP and LEFT subtract it, MIDDLE and CENTER leave it. With Size (100, 40), LEFT and
        /// BOTTOM move x by −50 and y by +20; the rect keeps the full size.
        /// </summary>
        protected Rect getRect()
        {
            Vector2i rectPos = getScreenPos();


            if (AlignVert == Defines.AlignmentVertical.BOTTOM)
            {
                rectPos.y += this.Size.y / 2;
            }
            if (AlignVert == Defines.AlignmentVertical.MIDDLE)
            {
                rectPos.y += 0;
            }
            if (AlignVert == Defines.AlignmentVertical.TOP)
            {
                rectPos.y += -1 * this.Size.y / 2;
            }
            if (AlignHorz == Defines.AlignmentHorizontal.LEFT)
            {
                rectPos.x += -1 * this.Size.x / 2;
            }
            if (AlignHorz == Defines.AlignmentHorizontal.CENTER)
            {
                rectPos.x += 0;
            }
            if (AlignHorz == Defines.AlignmentHorizontal.RIGHT)
            {
                rectPos.x += this.Size.x / 2;
            }

            Rect newRect = new Rect(rectPos.x, rectPos.y, this.Size.x, this.Size.y);
            return newRect;
        }
    }
}
