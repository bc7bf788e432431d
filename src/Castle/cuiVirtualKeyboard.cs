/*
 * Watches the Unity touch-screen keyboard and raises onKeyboardCloseEvent when update sees it
 * change from visible on the previous call to hidden.
 */
using UnityEngine;

namespace Castle {
	public class cuiVirtualKeyboard {
		public delegate void onKeyboardCloseDelegate();
		public static event onKeyboardCloseDelegate onKeyboardCloseEvent;

		private static bool active = false;


		public static void update() {
			if (active && !TouchScreenKeyboard.visible && onKeyboardCloseEvent != null) {
				onKeyboardCloseEvent();
			}
			active = TouchScreenKeyboard.visible;
		}
	}
}
