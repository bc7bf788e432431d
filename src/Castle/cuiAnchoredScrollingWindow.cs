/*
 * Anchored window contract with a scroll area whose size and position are read-only here, each
 * with its own change event.
 */
using Castle.Units;

namespace Castle {

    public interface cuiAnchoredScrollingWindow : cuiAnchoredWindow {
        event Defines.BasicWindowDelegate onScrollSizeChange;
        event Defines.BasicWindowDelegate onScrollPosChange;

        Vector2i ScrollSize { get; }
        Vector2i ScrollPos { get; }
    }
}
