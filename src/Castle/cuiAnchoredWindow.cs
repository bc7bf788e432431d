/*
 * Base contract for windows placed through a cuiWindowAnchor. It exposes the parent, name,
 * position, size and visibility, each with its own change event. It also links back to its
 * cuiWindow and to a settable cuiWindowManager.
 */
using Castle.Units;

namespace Castle {

    public interface cuiAnchoredWindow {
        event Defines.BasicWindowDelegate OnParentEvent;
        event Defines.BasicWindowDelegate OnSizeEvent;
        event Defines.BasicWindowDelegate OnPosEvent;
        event Defines.OnWindowShow OnShowEvent;
        event Defines.OnWindowShow onWindowShowEvent;
        event Defines.BasicWindowDelegate OnWindowOrderChange;
        event Defines.OnWindowUpdate OnUpdateEvent;
        event Defines.BasicWindowDelegate OnNameEvent;
        event Defines.BasicObjectDelegate OnWindowManagerChange;

        cuiWindowManager WindowManager { get; set; }
        cuiAnchoredWindow Parent { get; }
        string Name { get; }
        Vector2i getScreenPos();

        Vector2i Pos { get; }

        Vector2i Size { get; }
        /// <summary>
        /// Show and WindowShow are separate flags, with OnShowEvent and onWindowShowEvent
        /// respectively.
        /// </summary>
        bool Show { get; }
        bool WindowShow { get; }

        cuiWindowAnchor Anchor { get; }

        cuiWindow getWindow();

        bool isBackground( cuiWindow window );
    }
}
