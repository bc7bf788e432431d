/*
 * Extends the controller with membership: add and remove change both the group's members and the
 * member's Parent link, and each change is reported through onAddController or onRemoveController
 * with the affected controller as subject. find resolves a cURL against direct members only, not
 * deeper descendants, and getGroup returns the members as a list of controllers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Castle.Utilities {
    /// <summary>
    /// Handler taking the group as sender and the affected object as subject; subject is typed as
    /// object, so a handler must cast it to use it as a controller.
    /// </summary>
    public delegate void cauControllerAction( cauController sender, object subject );
    /// <summary>
    /// Group controllers allow for the parent/child relationship of objects.
    /// </summary>
    public interface cauGroupController : cauController, cURLAddressable {
        /// <summary>
        /// Event that gets invoked when there is notification that a controller has been added by the group. subject: controller added
        /// </summary>
        event cauControllerAction onAddController;
        /// <summary>
        /// Event that gets invoked when there is notification that a controller has been removed by the group. subject: controller removed
        /// </summary>
        event cauControllerAction onRemoveController;
        /// <summary>
        /// Adds a controller to this group. Automatically sets the controller's parent to this group.
        /// </summary>
        void add( cauController controller );
        /// <summary>
        /// Removes a controller member from this group, removing the link from controller to this parent.
        /// </summary>
        void remove( cauController controller );
        /// <summary>
        /// Checks if a given controller is member of this controller.
        /// </summary>
        bool has( cauController controller );
        /// <summary>
        /// Find a controller in the top level of this group.
        /// </summary>
        cauController find( cURL url );

        /// <summary>
        /// Get a list of all of the child controllers of this group.
        /// </summary>
        List<cauController> getGroup();
    }
}
