/*
 * A page is a window-backed controller that reports whether it can turn to the next or previous
 * page and announces a change to either flag.
 */
namespace Castle.Utilities {
    /// <summary>
    /// Incomplete target interface for book pages and tabs
    /// </summary>
    public interface cauPageController : cauController, cauWindowController, cURLAddressable {
        event cauControllerEvent onToggleTurnableNext;
        event cauControllerEvent onToggleTurnablePrev;
        bool TurnableNext { get; }
        bool TurnablePrev { get; }

    }
}
