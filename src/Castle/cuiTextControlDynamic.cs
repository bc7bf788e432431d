/*
 * Edits text for text controls while they have focus. Each key event changes a local copy of Value
 * and the cursor, and the copy is written back once at the end. Backspace, Delete, Left, Right and
 * Enter repeat while held, using one shared keyDownTimer and a threshold per key; any other event
 * that carries text is inserted at the cursor. Cursor moves go through setCursorPosition, which
 * clamps the position and raises onCursorPositionChange. ReadOnly works through the Value setter,
 * so edits are computed and then dropped.
 */
using System.Collections.Generic;

namespace Castle {
	public class cuiTextControlDynamic : cuiTextControl {

		/// <summary>
		/// Seconds Backspace or Delete must stay held between repeats; the two fields below do the
		/// same for Enter and for Left/Right.
		/// </summary>
		protected float keyDownThreshold = 0.2f;
		protected float newLineKeyDownThreshold = 0.1f;
		protected float arrowKeyDownThreshold = 0.05f;
		
		protected bool multiline;
		
		/// <summary>
		/// Held time since the last action, shared by every repeating key; an action runs only
		/// while this is exactly 0.
		/// </summary>
		protected float keyDownTimer = 0;

		protected int cursorPosition;
		
		protected bool readOnly;

		protected cuiTextControlDynamic(cuiWindow parent, string name) : base(parent,name) { }
		protected cuiTextControlDynamic(cuiWindow parent, string val, string name) : base(parent, val, name) { }
		protected cuiTextControlDynamic(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name) { }

		public override event Defines.BasicWindowDelegate onCursorPositionChange;

		public override event Defines.OnWindowShow onCursorShowChange;

		

		public override int CursorPosition {
			get {
				return cursorPosition;
			}
			set {
				setCursorPosition(value, true);
			}
		}

		public override bool ShowCursor {
			get {
				return Focused;
			}
		}
		public override bool Multiline {
			get {
				return multiline;
			}
		}

		public bool ReadOnly {
			get {
				return readOnly;
			}
			set {
				readOnly = value;
			}
		}

		/// <summary>
		/// Only the setter is overridden and the base getter stays. When ReadOnly is true the
		/// assignment is ignored, which discards the edits made in receiveKeyInput.
		/// </summary>
		public override string Value {
			set {
				if (!ReadOnly) {
					base.Value = value;
				}
			}
		}

		protected cuiWindow ownerContextWindow = null;
		public virtual cuiWindow ContextWindow {
			get {
				return ownerContextWindow;
			}
			set {
				ownerContextWindow = value;
			}
		}

		protected override void textControlFocusChange(cuiWindow sender, bool focused) {
			base.textControlFocusChange(sender, focused);
			if (onCursorShowChange != null) {
				onCursorShowChange(this, Focused);
			}
		}

		/// <summary>
		/// Clamps to 0..Value.Length + 1 and does nothing when value equals the current position.
		/// Example: with Value "abc", 9 becomes 4 and -2 becomes 0.
		/// </summary>
		protected void setCursorPosition(int value, bool throwEvent) {
			if (cursorPosition != value) {
				if (value < 0) {
					cursorPosition = 0;
				} else if (value > Value.Length + 1) {
					cursorPosition = Value.Length + 1;
				} else {
					cursorPosition = value;
				}

				if (throwEvent && onCursorPositionChange != null) {
					onCursorPositionChange(this);
				}
			}
		}

		protected override void receiveKeyInput(cuiKeyEvent keyEvent) {
			// Unfocused controls skip everything below, including use().
			if (!Focused) return;
			
			base.receiveKeyInput(keyEvent);
			string contents = Value;

			int nextCursorPosition = CursorPosition;
			// A first press resets the timer, so the action runs at once; while the key is held
			// the timer adds elapsed time and resets each time it passes the threshold. Example
			// with 0.05 s frames: the press deletes one character, then the timer reads 0.05,
			// 0.10, 0.15 and 0.20, and on the fifth held frame 0.25 > 0.2 resets it and deletes
			// again.
			if (keyEvent.keyDown(Defines.Keycode.BACKSPACE)) {
				if (keyEvent.isKey(Defines.Keycode.BACKSPACE, cuiKeyEvent.KeyState.PRESS)) {
					keyDownTimer = 0;
				} else {
					keyDownTimer += WindowManager.getElapsedTime();
					if (keyDownTimer > keyDownThreshold) {
						keyDownTimer = 0;
					}
				}

				if (keyDownTimer == 0) {
					// The cursor may sit at Value.Length + 1, so it is pulled back to the end of
					// the text before the character to its left is removed.
					if (nextCursorPosition > contents.Length) {
						nextCursorPosition = contents.Length;
					}
					if (nextCursorPosition > 0 && contents.Length > 0) {
						contents = contents.Remove(nextCursorPosition - 1, 1);
						nextCursorPosition--;
					}
					keyDownTimer = 0;
				}
				setCursorPosition(nextCursorPosition, true);
			} else if (keyEvent.keyDown(Defines.Keycode.DELETE)) {
				if (keyEvent.isKey(Defines.Keycode.DELETE, cuiKeyEvent.KeyState.PRESS)) {
					keyDownTimer = 0;
				} else {
					keyDownTimer += WindowManager.getElapsedTime();
					if (keyDownTimer > keyDownThreshold) {
						keyDownTimer = 0;
					}
				}

				if (keyDownTimer == 0) {
					if (nextCursorPosition < contents.Length) {
						contents = contents.Remove(nextCursorPosition, 1);
					}
					keyDownTimer = 0;
				}
			} else if (keyEvent.keyDown(Defines.Keycode.LEFT)) {
				if (keyEvent.isKey(Defines.Keycode.LEFT, cuiKeyEvent.KeyState.PRESS)) {
					keyDownTimer = 0;
				} else {
					keyDownTimer += WindowManager.getElapsedTime();
					if (keyDownTimer > arrowKeyDownThreshold) {
						keyDownTimer = 0;
					}
				}

				if (keyDownTimer == 0) {
					if (nextCursorPosition > 0) {
						nextCursorPosition--;
					}
					keyDownTimer = 0;
				}
				setCursorPosition(nextCursorPosition, true);
			} else if (keyEvent.keyDown(Defines.Keycode.RIGHT)) {
				if (keyEvent.isKey(Defines.Keycode.RIGHT, cuiKeyEvent.KeyState.PRESS)) {
					keyDownTimer = 0;
				} else {
					keyDownTimer += WindowManager.getElapsedTime();
					if (keyDownTimer > arrowKeyDownThreshold) {
						keyDownTimer = 0;
					}
				}

				if (keyDownTimer == 0) {
					if (nextCursorPosition < Value.Length) {
						nextCursorPosition++;
					}
					keyDownTimer = 0;
				}

				setCursorPosition(nextCursorPosition, true);
			} else if (keyEvent.keyDown(Defines.Keycode.DOWN)) {
			} else if (keyEvent.keyDown(Defines.Keycode.UP)) {
			} else if (keyEvent.keyDown(Defines.Keycode.ENTER)) {
				// In a single-line control, Enter changes nothing and only reapplies the current
				// cursor position.
				if (multiline) {
					if (keyEvent.isKey(Defines.Keycode.ENTER, cuiKeyEvent.KeyState.PRESS)) {
						keyDownTimer = 0;
					} else {
						keyDownTimer += WindowManager.getElapsedTime();
						if (keyDownTimer > newLineKeyDownThreshold) {
							keyDownTimer = 0;
						}
					}

					if (keyDownTimer == 0) {
						if (nextCursorPosition > contents.Length) {
							nextCursorPosition = contents.Length;
						}
						contents = contents.Insert(nextCursorPosition, '\n'.ToString());
						nextCursorPosition++;
					}
				}
				setCursorPosition(nextCursorPosition, true);
			} else if (keyEvent.ToString() != string.Empty) {
				if ((keyEvent.keyDown(Defines.Keycode.ENTER) || keyEvent.keyDown(Defines.Keycode.NumPadEnter)) && !multiline) {
					//skip it (if you don't do this then the enter key will be entered in the contents)
				} else {
					int nextEntryPosition = nextCursorPosition;

					if (nextEntryPosition > Value.Length) {
						nextEntryPosition = Value.Length;
					}
					contents = contents.Insert(nextEntryPosition, keyEvent.ToString());
					nextCursorPosition = nextEntryPosition + keyEvent.ToString().Length;
					setCursorPosition(nextCursorPosition, false);
				}
			}

			if (Value != contents) {
				Value = contents;
			}
			// Runs for every key event received while focused, whether or not it changed anything.
			keyEvent.use();
		}

		public override System.Collections.Generic.List<cuiAttributePair> getWindowDataAttributes() {
			System.Collections.Generic.List<cuiAttributePair> attrPairs = base.getWindowDataAttributes();
			attrPairs.Add(cuiFactory.makeReadOnlyAttr(ReadOnly));
			return attrPairs;
		}
		public override void setWindowDataAttributes(System.Collections.Generic.List<cuiAttributePair> attributes) {
			base.setWindowDataAttributes(attributes);
			// VirtualKeyboardType is accepted here and ignored; all other keys are left to the
			// base class.
			foreach (cuiAttributePair pair in attributes) {
				switch (pair.Key) {
					case "ReadOnly":
						ReadOnly = cuiFactory.parseBool(pair.Value);
						break;
					case "VirtualKeyboardType":
						break;
				}
			}
		}

	}
}
