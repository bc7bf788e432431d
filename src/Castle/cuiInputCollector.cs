/*
 * Contract for gathering input: key states, mouse states keyed by int, a touch group, raw
 * keystrokes, and the mouse position for a given cuiViewport.
 */
using System.Collections.Generic;
using UnityEngine;
using Castle.Units;


namespace Castle {

	public interface cuiInputCollector {
        List<cuiKeyEvent.KeyState> getKeyEvents();
        Dictionary<int, cuiMouseEvent.MouseState> getMouseEvents();
        cuiTouchGroupEvent getTouchEvents();
        string getRawKeyStroke();

        Vector2i getMousePos( cuiViewport viewport );
	}
}
