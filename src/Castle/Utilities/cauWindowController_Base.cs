/*
 * Window controller that lazily creates a full-size top window and shows or hides it to follow the
 * controller's Active state.
 */
namespace Castle.Utilities
{
	public class cauWindowController_Base : cauController_Base, cauWindowController
	{
		private cuiWindow topWindow = null;
		
		public cauWindowController_Base () : base()
		{
			this.OnActiveChangeEvent += new cauControllerEvent (toggleWindowByActive);
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public cuiWindow TopWindow {
			get {
				if (topWindow == null) {
					UnityEngine.Debug.Log ("create window");
					// Created on first access, with no parent, filling its parent's area, and
					// shown only if the controller is active at that moment.
					topWindow = cuiWindow.makeWindow (null);
					topWindow.Name = this.Name + "_Window";
					topWindow.RelativeSize = new Castle.Units.Vector2f (1.0f, 1.0f);
					topWindow.Show = Active;
				}
				return topWindow;
			}
			set {
				if (topWindow != null) {
					// Replacing the window destroys the previous one, so the caller must not keep
					// using it.
					topWindow.destroy ();
				}
				topWindow = value;
			}
		}
		
		protected void toggleWindowByActive (cauController sender)
		{
			// Going through TopWindow creates the window if it does not exist yet.
			TopWindow.Show = this.Active;
		}
	}
}
