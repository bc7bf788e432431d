/*
 * Contract for a drag-and-drop source: validator delegates judge the dragged paths and mouse
 * position, and HandleDragPerform handles the drop.
 */
using Castle.Units;

namespace Castle {
	public delegate bool DragEvent( object sender, string[] paths, Vector2i mousePos );

	public interface DragNDropSourceInterface {
		event DragEvent HandleDragPerform;
		DragEvent ValidateDragUpdated { get; set; }
		DragEvent ValidateDragPerform { get; set; }
	}
}
