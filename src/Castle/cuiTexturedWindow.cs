/*
 * A window that shows a texture and keeps its source path in the inherited ResourcePath. The
 * static makeTexturedWindow overloads choose the Unity or Unity3D subclass from
 * Defines.UseCastleImpl and return null when neither is selected. At this level setTexture does
 * nothing and both size queries return Size; subclasses can override these and call
 * distributeOnChangeTexture to raise OnChangeTexture. The fit style and texture path are saved and
 * loaded through the window data attributes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Castle.Units;

namespace Castle {

	public class cuiTexturedWindow : cuiGraphicControl {
		public event Defines.OnWindowUpdate OnChangeTexture;

		/// <summary>
		/// Uses an empty path, and for Unity3D an empty name as well.
		/// </summary>
		public static cuiTexturedWindow makeTexturedWindow(cuiWindow parent) {
			cuiTexturedWindow retVal = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				retVal = cuiTexturedWindow_Unity.makeTexturedWindow_Unity(parent, string.Empty);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				retVal = cuiTexturedWindow_Unity3D.makeTexturedWindow_Unity3D(parent, string.Empty, string.Empty);
			}
			return retVal;
		}

		public static cuiTexturedWindow makeTexturedWindow(cuiWindow parent, string texturePath, string name = "") {
			cuiTexturedWindow retVal = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				retVal = cuiTexturedWindow_Unity.makeTexturedWindow_Unity(parent, texturePath, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				retVal = cuiTexturedWindow_Unity3D.makeTexturedWindow_Unity3D(parent, texturePath, name);
			}
			return retVal;
		}

		public static cuiTexturedWindow makeTexturedWindow(cuiWindow parent, UnityEngine.Texture2D texture, string name = "") {
			cuiTexturedWindow retVal = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				retVal = cuiTexturedWindow_Unity.makeTexturedWindow_Unity(parent, texture, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				retVal = cuiTexturedWindow_Unity3D.makeTexturedWindow_Unity3D(parent, texture, name);
			}
			return retVal;
		}

		public enum FitStyle {
			STRETCH_1to1, CONSTRAIN_BY_WIDTH, CONSTRAIN_BY_HEIGHT
		}
		protected cuiTexturedWindow.FitStyle fit;

		/// <summary>
		/// The path is assigned through ResourcePath, so whatever that setter does also runs during
		/// construction.
		/// </summary>
		protected cuiTexturedWindow(cuiWindow parent, string name, string path = "") : base(parent,name) {
			ResourcePath = path;
		}

		public void setTexturePath(string path) {
			setResourcePath(path);
		}

		public virtual void setTexture(UnityEngine.Texture texture) {
		}

		protected void distributeOnChangeTexture() {
			if (OnChangeTexture != null) {
				OnChangeTexture();
			}
		}
		public virtual Vector2i getNativeSize() {
			return Size;
		}
		public virtual Vector2i getRenderSize() {
			return Size;
		}

		public virtual FitStyle Fit {
			get {
				return fit;
			}
			set {
				fit = value;
			}
		}
		
		/// <summary>
		/// Another name for ResourcePath; setTexturePath reaches the same value through
		/// setResourcePath.
		/// </summary>
		public string TexturePath {
			get {
				return ResourcePath;
			}
			set {
				ResourcePath = value;
			}
		}
		public override List<cuiAttributePair> getWindowDataAttributes() {
			List<cuiAttributePair> attrPairs = base.getWindowDataAttributes();
			// Only the fit style is added at this level.
			attrPairs.Add(cuiFactory.makeFitStyleAttr(Fit.ToString()));
			return attrPairs;
		}
		public override void setWindowDataAttributes(System.Collections.Generic.List<cuiAttributePair> attributes) {
			base.setWindowDataAttributes(attributes);
			foreach (cuiAttributePair pair in attributes) {
				switch (pair.Key) {
					case "TexturePath":
						ResourcePath = pair.Value;
						break;
					case "FitStyle":
						// Parsed without regard to case, so "stretch_1to1" is accepted; an unknown
						// name makes Enum.Parse throw.
						Fit = (cuiTexturedWindow.FitStyle)Enum.Parse(typeof(cuiTexturedWindow.FitStyle), pair.Value, true);
						break;
				}
			}
		}
	}
}
