/*
 * Contracts for the manager that holds the top window, the Unity cameras and layer, the viewport
 * and window focus. It raises update, mouse, key and touch events. cuiWindowManagerMulti adds and
 * removes extra top windows, and the editor variant adds an Update call.
 */
using Castle.Operators;
using UnityEngine;
using Castle.Units;

namespace Castle {
    public interface cuiWindowManager {
        event Defines.BasicWindowDelegate OnSetTopWindow;
        event Defines.BasicWindowDelegate OnFocusWindow;
        event Defines.OnWindowUpdate OnUpdate;
        event Defines.OnWindowUpdate OnUpdateOnce;
        event Defines.MouseEventDelegate OnMouseEvent;
        event Defines.KeyEventDelegate OnKeyEvent;
        event Defines.TouchGroupEventDelegate OnTouchEvent;

        /// <summary>
        /// Start is part of the contract, so setup runs through an explicit call and not through
        /// construction alone.
        /// </summary>
        void Start();

        GameObject GuiHome { get; }

        float CastleCameraDepth { get; set; }
        int CASTLE_LAYER { get; }
        Camera camera { get; }
        Camera GUICamera { get; }

        /// <summary>
        /// When AutoResizeViewportToWindowSize is set, the viewport is tied to window size; it can
        /// be switched at run time through the setter.
        /// </summary>
        bool AutoResizeViewportToWindowSize { get; set; }

        float CastleDepthIncrement { get; }
        bool InUpdateLoop { get; }

        /// <summary>
        /// The viewport can be reached either through setViewport and getViewport or through the
        /// Viewport property.
        /// </summary>
        void setViewport( cuiViewport viewport );
        cuiViewport getViewport();
        cuiViewport Viewport { get; set; }

        void setTopWindow( cuiWindow window );
        cuiWindow getTopWindow();

        bool isTopWindow( cuiWindow window );

        void destroyAllWindows();

        void destroy();

        float getElapsedTime();

        void setWindowFocus( cuiWindow focusedWindow );
        //called by windows that get depth changed
        void notifyWindowOrderChange();

        void UpdateRequest();
    }

    public interface cuiWindowManagerMulti : cuiWindowManager {
        void addTopWindow( cuiWindow window );
        void removeTopWindow( cuiWindow window );
    }

    /// <summary>
    /// Lists cuiWindowManager besides cuiWindowManagerMulti, which already extends it, so the only
    /// new member is Update.
    /// </summary>
    public interface cuiWindowManager_Editor : cuiWindowManager, cuiWindowManagerMulti {
        void Update();
    }
}
