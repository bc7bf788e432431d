/*
 * A text field that can mask its text as a password. The static makeTextField overloads choose the
 * Unity or Unity3D subclass from Defines.UseCastleImpl and return null when neither is selected.
 * Mode changes only what DrawValue returns, not Value, and it is saved and loaded by name as the
 * TextFieldMode attribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Castle {
	public class cuiTextField : cuiTextControlDynamic {
		public enum TextFieldMode {
			Normal,
			Password
		}

		protected TextFieldMode mode;

		/// <summary>
		/// This field is separate from the base ownerContextWindow. The property hides the base
		/// one, so the value seen depends on the static type of the reference used.
		/// </summary>
		protected cuiWindow contextWindow = null;
		public virtual cuiWindow ContextWindow {
			get {
				return contextWindow;
			}
			set {
				contextWindow = value;
			}
		}

		protected cuiTextField(cuiWindow parent, string name) : base(parent, name) { }
		protected cuiTextField(cuiWindow parent, string val, string name) : base(parent, val, name) { }
		protected cuiTextField(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name) { }


		/// <summary>
		/// Same as the next overload with an empty initial value and an empty name.
		/// </summary>
		public static cuiTextField makeTextField(cuiWindow parent) {
			return makeTextField(parent, string.Empty, string.Empty);
		}
		public static cuiTextField makeTextField(cuiWindow parent, string val, string name = "") {
			cuiTextField retVal = null;

			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				retVal = cuiTextField_Unity.makeTextField_Unity(parent, val, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				retVal = cuiTextField_Unity3D.makeTextField_Unity3D(parent, val, name);
			}

			return retVal;
		}

		public static cuiTextField makeTextField(cuiWindow parent, dtTextInterface text, string name = "") {
			cuiTextField retVal = null;

			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				retVal = cuiTextField_Unity.makeTextField_Unity(parent, text, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				retVal = cuiTextField_Unity3D.makeTextField_Unity3D(parent, text, name);
			}

			return retVal;
		}
		
		public TextFieldMode Mode {
			get {
				return mode;
            }
            set {
				mode = value;
			}
		}

		/// <summary>
		/// Password mode draws one '*' for each character of Value, so "abc" is drawn as "***";
		/// Normal mode uses the base drawing text.
		/// </summary>
		public override string DrawValue {
			get {
				if (mode == TextFieldMode.Password) {
					string returnValue = Value;
					returnValue = new string('*', returnValue.Length);
					return returnValue;
				} else {
					return base.DrawValue;
				}
			}
		}

		public override List<cuiAttributePair> getWindowDataAttributes() {
			List<cuiAttributePair> attrPairs = base.getWindowDataAttributes();
			attrPairs.Add(cuiFactory.makeAttr("TextFieldMode", Mode.ToString()));
			return attrPairs;
		}
		public override void setWindowDataAttributes(System.Collections.Generic.List<cuiAttributePair> attributes) {
			base.setWindowDataAttributes(attributes);
			foreach (cuiAttributePair pair in attributes) {
				switch (pair.Key) {
					case "TextFieldMode":
						// Enum.Parse is case-sensitive here and throws on any name other than
						// Normal or Password.
						Mode = (TextFieldMode)Enum.Parse(typeof(TextFieldMode), pair.Value);
						break;
				}
			}
		}


	}
}
