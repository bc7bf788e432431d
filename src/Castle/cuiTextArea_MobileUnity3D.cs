#region Header
/**
 * cuiTextArea_MobileUnity3D.cs
 *   Provides a text area that responds to mobile input
 */
#endregion Header

#region Using Statements
using Castle;


using Castle.Units;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	public class cuiTextArea_MobileUnity3D : cuiTextArea_Unity3D
	{
		/// <summary>
		/// Opened anew each time the area gains focus.
		/// </summary>
		protected TouchScreenKeyboard keyboard = null;

		#region Constructors
		
		/// <summary>
		/// Each constructor subscribes to focus changes and turns off the drawn cursor, because
		/// input comes from the touch keyboard.
		/// </summary>
		protected cuiTextArea_MobileUnity3D(cuiWindow parent, string name)
			: base(parent, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}
		
		protected cuiTextArea_MobileUnity3D(cuiWindow parent, string val, string name)
			: base(parent, val, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}

		protected cuiTextArea_MobileUnity3D(cuiWindow parent, dtTextInterface text, string name)
			: base(parent, text, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}

		/// <summary>
		/// The factory methods are the public way to create the area, since the constructors are
		/// protected.
		/// </summary>
		public static cuiTextArea_MobileUnity3D makeTextArea_MoblieUnity3D(cuiWindow parent, string name = "") {
			return new cuiTextArea_MobileUnity3D (parent, name);
		}

		public static cuiTextArea_MobileUnity3D makeTextArea_MoblieUnity3D(cuiWindow parent, string val, string name) {
			return new cuiTextArea_MobileUnity3D (parent, val, name);
		}
		
		public static cuiTextArea_MobileUnity3D makeTextArea_MoblieUnity3D(cuiWindow parent, dtTextInterface text, string name) {
			return new cuiTextArea_MobileUnity3D (parent, text, name);
		}

		#endregion Constructors
		
		#region cuiWindow Implementation
		/// <summary>
		/// Measurements come from the anchor that draws the text.
		/// </summary>
		public override int getRequiredHeight () {
			return this.anchor.getRequiredHeight ();
		}
		public override int getRequiredWidth () {
			return this.anchor.getRequiredWidth ();
		}
		#endregion cuiWindow Implementation

		/// <summary>
		/// Gaining focus opens a touch keyboard holding the current Value and copies its text on
		/// every update. Losing focus only stops the copying.
		/// </summary>
		public void focusChanged(cuiWindow sender, bool focused) {
			if (focused) {
				this.keyboard = TouchScreenKeyboard.Open(this.Value);
				this.OnUpdateEvent += this.updateText;
			} else {
				this.OnUpdateEvent -= this.updateText;
			}
		}

		/// <summary>
		/// An unused press of button 0 inside the area is consumed and asks the window manager for
		/// focus. Other input is ignored.
		/// </summary>
		protected override void receiveMouseInput (cuiMouseEvent mouseEvent) {
			if(!mouseEvent.Used
				&& containsScreenPos(mouseEvent.Pos)
				&& mouseEvent.isButton(0, cuiMouseEvent.MouseState.PRESS)) {
				mouseEvent.use();
				if (windowManager != null) {
					this.windowManager.setWindowFocus(this);
				}
			}
		}
		
		/// <summary>
		/// Hardware keys are ignored, so the text changes only through the touch keyboard.
		/// </summary>
		protected override void receiveKeyInput (cuiKeyEvent keyEvent) {
		}

		protected void updateText() {
			// The whole keyboard text replaces Value on each update. It is read from the keyboard
			// opened on the latest focus.
			this.Value = this.keyboard.text;
			cuiVirtualKeyboard.update();
		}

		protected override int returnStringIndex(Vector2i pt) {
			// The anchor maps the point to a character index.
			return anchor.returnStringIndex(pt);
		}
	}
}
