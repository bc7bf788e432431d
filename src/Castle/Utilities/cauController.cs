/*
 * Defines the basic switchable, named controller: Active can be set through the property or
 * through activate and deactivate, Name through its property, and each kind of change is announced
 * through its own event.
 */
using UnityEngine;

namespace Castle.Utilities {
    /// <summary>
    /// Handler for active-state and name changes; sender is the controller that changed.
    /// </summary>
    public delegate void cauControllerEvent(cauController sender);
    /// <summary>
    /// Simplest of the controllers.
    /// </summary>
    public interface cauController : cURLAddressable {
        /// <summary>
        /// Notification that active status changed
        /// </summary>
        event cauControllerEvent OnActiveChangeEvent;
        /// <summary>
        /// Notification that the name of this controller has changed.
        /// </summary>
        event cauControllerEvent OnNameChangeEvent;
        /// <summary>
        /// used to set active to true without slow reflection
        /// </summary>
        void activate();
        /// <summary>
        /// like above
        /// </summary>
        void deactivate();
        bool Active {get; set;}
        string Name { get; set; }

    }
}
