#region Header
/**
 * cuiTextField_MobileUnity3D.cs
 *   Provides a text field that responds to mobile input
 */
#endregion Header

#region Using Statements
using Castle;


using Castle.Units;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	public class cuiTextField_MobileUnity3D : cuiTextField_Unity3D
	{
		/// <summary>
		/// A new keyboard is opened each time the field gains focus.
		/// </summary>
		protected TouchScreenKeyboard keyboard = null;

		#region Constructors
		
		/// <summary>
		/// Every constructor subscribes the field to its own focus changes and turns off the drawn
		/// cursor, because input comes from the touch keyboard.
		/// </summary>
		protected cuiTextField_MobileUnity3D(cuiWindow parent, string name)
			: base(parent, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}
		
		protected cuiTextField_MobileUnity3D(cuiWindow parent, string val, string name)
			: base(parent, val, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}

		protected cuiTextField_MobileUnity3D(cuiWindow parent, dtTextInterface text, string name)
			: base(parent, text, name)
		{
			this.onWindowFocus += this.focusChanged;
			this.drawCursor = false;
		}

		/// <summary>
		/// These factories are the public way to create the field, since its constructors are
		/// protected.
		/// </summary>
		public static cuiTextField_MobileUnity3D makeTextField_MobileUnity3D(cuiWindow parent, string name = "") {
			return new cuiTextField_MobileUnity3D (parent, name);
		}

		public static cuiTextField_MobileUnity3D makeTextField_MobileUnity3D(cuiWindow parent, string val, string name) {
			return new cuiTextField_MobileUnity3D (parent, val, name);
		}
		
		public static cuiTextField_MobileUnity3D makeTextField_MobileUnity3D(cuiWindow parent, dtTextInterface text, string name) {
			return new cuiTextField_MobileUnity3D (parent, text, name);
		}

		#endregion Constructors

		#region cuiWindow Implementation
		/// <summary>
		/// Width and height are measured by the anchor that draws the text.
		/// </summary>
		public override int getRequiredHeight () {
			return this.anchor.getRequiredHeight ();
		}
		public override int getRequiredWidth () {
			return this.anchor.getRequiredWidth ();
		}
		#endregion cuiWindow Implementation

		/// <summary>
		/// On focus the field opens a touch keyboard that starts with the current Value and copies
		/// its text back every update. On losing focus it only stops the copying.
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
		/// Only an unused press of button 0 inside the field counts. It is consumed and asks the
		/// window manager to give the field focus.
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
		/// Keyboard events are ignored; text arrives only through the touch keyboard.
		/// </summary>
		protected override void receiveKeyInput (cuiKeyEvent keyEvent) {
		}

		protected void updateText() {
			// Value is overwritten by the keyboard text on every update while focused.
			this.Value = this.keyboard.text;
			cuiVirtualKeyboard.update();
		}

		protected override int returnStringIndex(Vector2i pt) {
			// Hit testing is passed to the anchor.
			return anchor.returnStringIndex(pt);
		}
	}
}
