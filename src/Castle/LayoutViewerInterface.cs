/*
 * Contract for a viewer that takes a LayoutPath and exposes its window manager, dtManager and top
 * window.
 */
namespace Castle {
    public interface LayoutViewerInterface {
        string LayoutPath { get; set; }
        cuiWindowManagerMulti WindowManager { get; }
        dtManager DtManager { get; set; }
        cuiWindow TopWindow { get; }
    }
}
