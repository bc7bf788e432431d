/*
 * Holds library-wide enums, static settings and delegate types, plus ToUnityKeyCode, which
 * translates the library's own Keycode values into UnityEngine.KeyCode. UseCastleImpl is read by
 * factory methods such as casSound.makeSound to choose between the Unity-backed subclass and the
 * plain base class, so it must be set before such objects are made. The delegate types fix the
 * callback signatures used elsewhere; for example, ContextMenu_Desktop subscribes a
 * MouseEventDelegate to the window manager and hooks OnButtonEvent handlers to button clicks.
 */
using Castle.Units;

namespace Castle
{
	/// <summary>
	/// Defines contain enum, constant variables, structs, and static classes that are used throughout
	/// the library and the programs that use the library. For most projects, including a using Castle;
	/// should be sufficient to access Defines.
	/// </summary>
	public class Defines
	{
        /// <summary>
        /// Both alignment enums start at NONE = 0, so a default-initialized field of either type
        /// means no alignment on that axis; the other members count up from 1.
        /// </summary>
        public enum AlignmentHorizontal { NONE=0, LEFT, CENTER, RIGHT};
        public enum AlignmentVertical {NONE=0, TOP, MIDDLE, BOTTOM};
        /// <summary>
        /// Members have no explicit values, so ANY is 0 and each later member equals its position
        /// in the list; inserting a member in the middle renumbers all the members after it.
        /// </summary>
        public enum ResolutionType { 
            ANY, RATIO_16_10, RATIO_16_9, RATIO_3_2, RATIO_4_3, 
            RATIO_5_4, RATIO_FREE, RATIO_IPHONE1, RATIO_IPHONE4, RATIO_IPHONE5, RATIO_IPAD1, RATIO_IPAD3
        };

        public delegate void AlignmentDelegate(AlignmentHorizontal horz, AlignmentVertical vert);

        /// <summary>
        /// A debug mode to see the overall picture of window borders immediately available to the programmer.
        /// </summary>
		public static bool ShowDebugWindowBorders = false;
		
		/// <summary>
		/// Which implementation of Castle functions to use. Allows the user to make the same code compatible with multiple
		/// graphics API implementations.
		/// </summary>
		public enum CastleImplementation
		{
			/// <summary>
			/// UNITY_GUI is 0 and UNITY3D is 1, and each alias on the next line is assigned
			/// UNITY_GUI's value. So BASE, UNITY, CASTLE, DtFonts and NONE all compare equal to
			/// UNITY_GUI, and only UNITY3D is a distinct choice.
			/// </summary>
			UNITY_GUI,
			UNITY3D,
			BASE = UNITY_GUI, UNITY = UNITY_GUI, CASTLE = UNITY_GUI, DtFonts = UNITY_GUI, NONE = UNITY_GUI
		};
    /// <summary>
    /// The default UNITY_GUI makes casSound.makeSound return a casSound_Unity; any other value
    /// makes it build a plain casSound, whose play, pause and stop only change its stored state.
    /// </summary>
    public static CastleImplementation UseCastleImpl = CastleImplementation.UNITY_GUI;

        /// <summary>
        /// Generic key event
        /// </summary>
        public enum Keycode
        {
            /// <summary>
            /// Letters come first, so A is 0 and NONE sits in the middle of the list; a
            /// default(Keycode) value is therefore A, not NONE.
            /// </summary>
            A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, 
            Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
            NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9, NumPadEnter,
            ENTER, SPACE, DELETE, BACKSPACE, CTRL_RIGHT, CTRL_LEFT, ALT_RIGHT, ALT_LEFT, ESC, LEFT, RIGHT, UP, DOWN, NONE, TAB, SHIFT_LEFT, SHIFT_RIGHT,
            F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,

        };

        /// <summary>
        /// Maps each Keycode by name through a chain of equality checks that returns at the first
        /// match. A plain cast would give wrong keys, because the ordinals do not line up:
        /// Keycode.A is 0, while 0 is None in UnityEngine.KeyCode. Keycode.NONE, and any integer
        /// cast to Keycode outside the declared members, fall through to UnityEngine.KeyCode.None.
        /// </summary>
        public static UnityEngine.KeyCode ToUnityKeyCode(Keycode castleKeyCode)
        {
            if (castleKeyCode == Keycode.A) { return UnityEngine.KeyCode.A; }
            if (castleKeyCode == Keycode.B) { return UnityEngine.KeyCode.B; }
            if (castleKeyCode == Keycode.C) { return UnityEngine.KeyCode.C; }
            if (castleKeyCode == Keycode.D) { return UnityEngine.KeyCode.D; }
            if (castleKeyCode == Keycode.E) { return UnityEngine.KeyCode.E; }
            if (castleKeyCode == Keycode.F) { return UnityEngine.KeyCode.F; }
            if (castleKeyCode == Keycode.G) { return UnityEngine.KeyCode.G; }
            if (castleKeyCode == Keycode.H) { return UnityEngine.KeyCode.H; }
            if (castleKeyCode == Keycode.I) { return UnityEngine.KeyCode.I; }
            if (castleKeyCode == Keycode.J) { return UnityEngine.KeyCode.J; }
            if (castleKeyCode == Keycode.K) { return UnityEngine.KeyCode.K; }
            if (castleKeyCode == Keycode.L) { return UnityEngine.KeyCode.L; }
            if (castleKeyCode == Keycode.M) { return UnityEngine.KeyCode.M; }
            if (castleKeyCode == Keycode.N) { return UnityEngine.KeyCode.N; }
            if (castleKeyCode == Keycode.O) { return UnityEngine.KeyCode.O; }
            if (castleKeyCode == Keycode.P) { return UnityEngine.KeyCode.P; }
            if (castleKeyCode == Keycode.Q) { return UnityEngine.KeyCode.Q; }
            if (castleKeyCode == Keycode.R) { return UnityEngine.KeyCode.R; }
            if (castleKeyCode == Keycode.S) { return UnityEngine.KeyCode.S; }
            if (castleKeyCode == Keycode.T) { return UnityEngine.KeyCode.T; }
            if (castleKeyCode == Keycode.U) { return UnityEngine.KeyCode.U; }
            if (castleKeyCode == Keycode.V) { return UnityEngine.KeyCode.V; }
            if (castleKeyCode == Keycode.W) { return UnityEngine.KeyCode.W; }
            if (castleKeyCode == Keycode.X) { return UnityEngine.KeyCode.X; }
            if (castleKeyCode == Keycode.Y) { return UnityEngine.KeyCode.Y; }
            if (castleKeyCode == Keycode.Z) { return UnityEngine.KeyCode.Z; }
            if (castleKeyCode == Keycode.Alpha0) { return UnityEngine.KeyCode.Alpha0; }
            if (castleKeyCode == Keycode.Alpha1) { return UnityEngine.KeyCode.Alpha1; }
            if (castleKeyCode == Keycode.Alpha2) { return UnityEngine.KeyCode.Alpha2; }
            if (castleKeyCode == Keycode.Alpha3) { return UnityEngine.KeyCode.Alpha3; }
            if (castleKeyCode == Keycode.Alpha4) { return UnityEngine.KeyCode.Alpha4; }
            if (castleKeyCode == Keycode.Alpha5) { return UnityEngine.KeyCode.Alpha5; }
            if (castleKeyCode == Keycode.Alpha6) { return UnityEngine.KeyCode.Alpha6; }
            if (castleKeyCode == Keycode.Alpha7) { return UnityEngine.KeyCode.Alpha7; }
            if (castleKeyCode == Keycode.Alpha8) { return UnityEngine.KeyCode.Alpha8; }
            if (castleKeyCode == Keycode.Alpha9) { return UnityEngine.KeyCode.Alpha9; }
            // Keypad digits map to Unity's Keypad names, kept apart from the top row: NumPad5
            // gives Keypad5, while Alpha5 gives Alpha5.
            if (castleKeyCode == Keycode.NumPad0) { return UnityEngine.KeyCode.Keypad0; }
            if (castleKeyCode == Keycode.NumPad1) { return UnityEngine.KeyCode.Keypad1; }
            if (castleKeyCode == Keycode.NumPad2) { return UnityEngine.KeyCode.Keypad2; }
            if (castleKeyCode == Keycode.NumPad3) { return UnityEngine.KeyCode.Keypad3; }
            if (castleKeyCode == Keycode.NumPad4) { return UnityEngine.KeyCode.Keypad4; }
            if (castleKeyCode == Keycode.NumPad5) { return UnityEngine.KeyCode.Keypad5; }
            if (castleKeyCode == Keycode.NumPad6) { return UnityEngine.KeyCode.Keypad6; }
            if (castleKeyCode == Keycode.NumPad7) { return UnityEngine.KeyCode.Keypad7; }
            if (castleKeyCode == Keycode.NumPad8) { return UnityEngine.KeyCode.Keypad8; }
            if (castleKeyCode == Keycode.NumPad9) { return UnityEngine.KeyCode.Keypad9; }
            if (castleKeyCode == Keycode.NumPadEnter) { return UnityEngine.KeyCode.KeypadEnter; }
            // ENTER maps to Return and is kept separate from NumPadEnter, which maps to
            // KeypadEnter; ESC maps to Escape and the arrow keys to the Unity Arrow names.
            if (castleKeyCode == Keycode.ENTER) { return UnityEngine.KeyCode.Return; }
            if (castleKeyCode == Keycode.SPACE) { return UnityEngine.KeyCode.Space; }
            if (castleKeyCode == Keycode.DELETE) { return UnityEngine.KeyCode.Delete; }
            if (castleKeyCode == Keycode.BACKSPACE) { return UnityEngine.KeyCode.Backspace; }
            if (castleKeyCode == Keycode.CTRL_LEFT) { return UnityEngine.KeyCode.LeftControl; }
            if (castleKeyCode == Keycode.CTRL_RIGHT) { return UnityEngine.KeyCode.RightControl; }
            if (castleKeyCode == Keycode.ALT_LEFT) { return UnityEngine.KeyCode.LeftAlt; }
            if (castleKeyCode == Keycode.ALT_RIGHT) { return UnityEngine.KeyCode.RightAlt; }
            if (castleKeyCode == Keycode.ESC) { return UnityEngine.KeyCode.Escape; }
            if (castleKeyCode == Keycode.LEFT) { return UnityEngine.KeyCode.LeftArrow; }
            if (castleKeyCode == Keycode.RIGHT) { return UnityEngine.KeyCode.RightArrow; }
            if (castleKeyCode == Keycode.UP) { return UnityEngine.KeyCode.UpArrow; }
            if (castleKeyCode == Keycode.DOWN) { return UnityEngine.KeyCode.DownArrow; }
            if (castleKeyCode == Keycode.TAB) { return UnityEngine.KeyCode.Tab; }
            if (castleKeyCode == Keycode.SHIFT_LEFT) { return UnityEngine.KeyCode.LeftShift; }
            if (castleKeyCode == Keycode.SHIFT_RIGHT) { return UnityEngine.KeyCode.RightShift; }
            if (castleKeyCode == Keycode.F1) { return UnityEngine.KeyCode.F1; }
            if (castleKeyCode == Keycode.F2) { return UnityEngine.KeyCode.F2; }
            if (castleKeyCode == Keycode.F3) { return UnityEngine.KeyCode.F3; }
            if (castleKeyCode == Keycode.F4) { return UnityEngine.KeyCode.F4; }
            if (castleKeyCode == Keycode.F5) { return UnityEngine.KeyCode.F5; }
            if (castleKeyCode == Keycode.F6) { return UnityEngine.KeyCode.F6; }
            if (castleKeyCode == Keycode.F7) { return UnityEngine.KeyCode.F7; }
            if (castleKeyCode == Keycode.F8) { return UnityEngine.KeyCode.F8; }
            if (castleKeyCode == Keycode.F9) { return UnityEngine.KeyCode.F9; }
            if (castleKeyCode == Keycode.F10) { return UnityEngine.KeyCode.F10; }
            if (castleKeyCode == Keycode.F11) { return UnityEngine.KeyCode.F11; }
            if (castleKeyCode == Keycode.F12) { return UnityEngine.KeyCode.F12; }
            if (castleKeyCode == Keycode.F13) { return UnityEngine.KeyCode.F13; }
            if (castleKeyCode == Keycode.F14) { return UnityEngine.KeyCode.F14; }
            if (castleKeyCode == Keycode.F15) { return UnityEngine.KeyCode.F15; }
            // Reached for NONE and for any value not matched above.
            return UnityEngine.KeyCode.None;
        }



		public delegate void BasicDelegate(object sender);

        /// <summary>
        /// Unlike BasicDelegate, the sender is typed as cuiManagedObject, so handlers get it
        /// without a cast.
        /// </summary>
        public delegate void BasicObjectDelegate(cuiManagedObject sender);

		/// <summary>
		/// Returns a bool instead of void; when several handlers are attached, invoking the
		/// delegate yields only the last handler's result.
		/// </summary>
		public delegate bool BasicValidateDelegate(object sender);

		public delegate void ChildWindowDelegate(cuiWindow sender, cuiWindow child);

		public delegate void GameObjectWindowDelegate(cuiWindow sender, UnityEngine.GameObject gameObject);

		/// <summary>
		/// Receives a whole list of input events in one call, unlike the single-event delegates
		/// that follow.
		/// </summary>
		public delegate void InputEventDelegate (System.Collections.Generic.List<cuiInputEvent> ev);

		/// <summary>
		/// ContextMenu_Desktop attaches one of these to cuiWindowManager_Unity's OnMouseEvent in
		/// its constructor.
		/// </summary>
		public delegate void MouseEventDelegate (cuiMouseEvent ev);

		public delegate void KeyEventDelegate(cuiKeyEvent ev);

        public delegate void TouchEventDelegate(cuiTouchEvent ev);
        
        public delegate void TouchGroupEventDelegate(cuiTouchGroupEvent ev);
            
		public delegate void OnAnimationStateChangedDelegate (cuiAnimatedTexturedWindow sender, cuiAnimatedTexturedWindow.AnimationState state);

		public delegate void OnLineSelected();

		public delegate void OnLoopStateChangeDelegate (cuiWindow sender, bool loop);

		/// <summary>
		/// Takes Vector2i from Castle.Units, which is why this file imports that namespace.
		/// </summary>
		public delegate void OnPositionDelegate(Vector2i pos);

		public delegate void OnWindowUpdate();

		public delegate void OnWindowFocus(cuiWindow sender, bool focused);

		public delegate void OnWindowShow(cuiWindow sender, bool show);

		public delegate void OnTextEdit(cuiTextControl sender, string newValue);

		public delegate void SetDtFontDelegate(dtFontInterface font);

		public delegate void SetDtTextDelegate(dtTextInterface text);

		public delegate void SetObjectDelegate(object obj);

		public delegate void SetStringDelegate(string str);

		/// <summary>
		/// The one getter delegate here: it takes nothing and returns a string, the reverse of
		/// SetStringDelegate.
		/// </summary>
		public delegate string GetStringDelegate();

		public delegate void VectorDelegate(object sender, Vector2i vec);

		/// <summary>
		/// The sender defaults to null, so the delegate can be invoked with no argument.
		/// </summary>
		public delegate void BasicWindowDelegate(cuiWindow sender=null);

		/// <summary>
		/// ContextMenu_Desktop and EditValueOperator add handlers of this type to
		/// cuiButton.onClickDelegate for clicks.
		/// </summary>
		public delegate void OnButtonEvent(cuiButton sender);

		/// <summary>
		/// Passes the group, the button and its number together, so handlers need not look the
		/// button up.
		/// </summary>
		public delegate void OnRadioButtonEvent(cuiRadioButtonGroupInterface sender, cuiRadioButton button, int buttonNum);

		public delegate bool ValidateRadioStateSource(cuiRadioButton sender, cuiButton.ButtonState state);

		public delegate void TextPickDelegate(cuiTextControl sender, int index, string phrase);

        public delegate void OnDialogEvent(cuiDialog sender, cuiDialog.DialogResponse response);
	};
}
