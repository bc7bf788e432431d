/*
 * Ties a controller to the top-level window it names, which can be replaced through TopWindow.
 */
using UnityEngine;

namespace Castle.Utilities {
    /// <summary>
    /// names and references a top level window
    /// </summary>
    public interface cauWindowController : cauController, cURLAddressable {
        cuiWindow TopWindow { get; set; }
    }
}
