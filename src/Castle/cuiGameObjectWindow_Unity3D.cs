/*
 * Defines a window that holds a Unity GameObject and owns a cuiGameObjectWindowAnchor_Unity3DOrtho
 * to place it in the scene. Its explicit interface members forward to the base window's properties
 * and events, so the anchor can subscribe to object, alignment and Z-compression changes through
 * the interface. Windows are created from a GameObject or from a prefab path. Destroying the
 * window tears down the anchor.
 */
using UnityEngine;
using static Castle.Defines;
using Castle.Units;
using System;

namespace Castle
{
    public class cuiGameObjectWindow_Unity3D : cuiGameObjectWindow, cuiAnchoredGameObjectWindow, cuiAnchoredWindow
    {
        protected cuiGameObjectWindowAnchor_Unity3DOrtho anchor;

        protected cuiGameObjectWindow_Unity3D(cuiWindow parent, GameObject gameObject, string name)
            : base(parent, gameObject, name)
        {
            // Runs after the base constructor has stored the GameObject. The anchor's Target
            // setter subscribes at once and adopts that object.
            anchor = new cuiGameObjectWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// The window is built with no object, so the anchor first sees null, and PrefabPath is set
        /// only after construction.
        /// </summary>
        public static cuiGameObjectWindow_Unity3D makeGameObjectWindow_Unity3D(cuiWindow parent, string prefabResource, string name)
        {
            GameObject gameObject = null;
            cuiGameObjectWindow_Unity3D window = makeGameObjectWindow_Unity3D(parent, gameObject, name);
            window.PrefabPath = prefabResource;
            return window;
        }

        public static cuiGameObjectWindow_Unity3D makeGameObjectWindow_Unity3D(cuiWindow parent, GameObject gameObject, string name)
        {
            cuiGameObjectWindow_Unity3D window = new cuiGameObjectWindow_Unity3D(parent, gameObject, name);
            return window;
        }


        #region cuiAnchoredWindow
        /// <summary>
        /// Returns null when the parent is not anchored; the anchor then takes no parent anchor.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Returns the base window type, not this subclass.
        /// </summary>
        public override System.Type getUnityType()
        {
            return typeof(cuiGameObjectWindow);
        }

        /// <summary>
        /// Teardown goes through the anchor, which also hands the held GameObject to the pool.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }

        #region cuiAnchoredGameObjectWindow interface
        /// <summary>
        /// These explicit implementations are reachable only through interface references, such as
        /// the anchor's target, and each forwards to the base member of the same name.
        /// </summary>
        GameObject cuiAnchoredGameObjectWindow.UnityGameObject { get { return UnityGameObject; } set { UnityGameObject = value; } }
        AlignmentHorizontal cuiAnchoredGameObjectWindow.AlignHorz { get { return AlignHorz; } set { AlignHorz = value; } }
        AlignmentVertical cuiAnchoredGameObjectWindow.AlignVert { get { return AlignVert; } set { AlignVert = value; } }
        bool cuiAnchoredGameObjectWindow.CompressZAxis { get { return CompressZAxis; } set { CompressZAxis = value; } }
        event GameObjectWindowDelegate cuiAnchoredGameObjectWindow.OnObjectChange { add { OnObjectChange += value; } remove { OnObjectChange -= value; } }
        event AlignmentDelegate cuiAnchoredGameObjectWindow.OnAlignmentChange { add { OnAlignmentChange += value; } remove { OnAlignmentChange -= value; } }
        event BasicWindowDelegate cuiAnchoredGameObjectWindow.OnCompressZChange { add { OnCompressZChange += value; } remove { OnCompressZChange -= value; } }
        #endregion cuiAnchoredGameObjectWindow interface

        #region cuiAnchoredWindow interface
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Subscribing through the interface attaches the handler to the base window's own event.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
        #endregion cuiAnchoredWindow interface
    }
}
