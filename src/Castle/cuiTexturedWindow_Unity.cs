/*
 * Draws a window as a texture with Unity's immediate-mode GUI, or as a "Missing Texture" box when
 * it has none. A texture comes from a constructor, from setTexture, or from applyResourcePath,
 * which loads a material from a pool and takes its main texture; the last two then call
 * distributeOnChangeTexture. The draw rectangle starts at the window's screen position and is
 * sized by getRenderSize, which follows the fit style.
 */
using UnityEngine;
using System;
using System.Security;
using Castle.Units;

namespace Castle
{
	//-----------------------------------------------------------------------
	public class cuiTexturedWindow_Unity : cuiTexturedWindow
	{
		protected Texture texture;
		/// <summary>
		/// Leaves texture null, so drawing shows the placeholder box until one is set.
		/// </summary>
		protected cuiTexturedWindow_Unity(cuiWindow parent, string name) : base(parent, name, string.Empty)
		{
		}
		protected cuiTexturedWindow_Unity(cuiWindow parent, Texture texture, string name, string path = "") : base(parent, name, path)
		{
			this.texture = texture;
			if (texture != null) {
				// Only a non-null texture resizes the window, to its pixel dimensions.
				Size = new Vector2i (texture.width, texture.height);
			}
		}

		public static cuiTexturedWindow_Unity makeTexturedWindow_Unity(cuiWindow parent, string name = "")
		{
			return new cuiTexturedWindow_Unity(parent, name);
		}
		public static cuiTexturedWindow_Unity makeTexturedWindow_Unity(cuiWindow parent, Texture texture, string name = "")
		{
			return new cuiTexturedWindow_Unity(parent, texture, name, string.Empty);
		}

		public static cuiTexturedWindow_Unity makeTexturedWindow_Unity(cuiWindow parent, string texturePath, string name)
		{
			cuiTexturedWindow_Unity window = new cuiTexturedWindow_Unity(parent, name);
			window.TexturePath = texturePath;
			return window;
		}
		
		protected override void drawThis ()
		{
			if (texture != null) {
				GUI.DrawTexture (getRect (), texture);
			} else {
				GUI.Box (getRect(), "Missing Texture");
			}
		}

		protected override void applyResourcePath(string path)
		{
			Material mat = caMaterialPool.load(path);
			texture = mat.mainTexture;
			// A material without a main texture is only logged, and drawing then falls back to the
			// placeholder box.
			if (texture == null) {
				Debug.Log("cuiTexturedWindow.setResourcePath: texture not found. " + path);
			}
			distributeOnChangeTexture();
		}

		public override void setTexture(Texture texture) 
		{ 
			this.texture = texture; 
			if(texture != null) {
				Size = new Vector2i(texture.width, texture.height);
			}
			distributeOnChangeTexture();
		}

		public override Vector2i getNativeSize ()
		{
			if (texture != null) {
				return new Vector2i(texture.width, texture.height);
			}
			return base.getNativeSize();
		}

		public override Vector2i getRenderSize ()
		{
			Vector2i nativeSize = getNativeSize ();
			Vector2i renderSize = size;
			// STRETCH_1to1 keeps the window size as is; the other two styles keep one axis and
			// scale the other to the texture's aspect ratio.
			if (Fit == FitStyle.STRETCH_1to1)
			{
			} else {
				if(Fit == FitStyle.CONSTRAIN_BY_HEIGHT) {
					// With native 200x100 and a height of 50, scale is 0.5 and width becomes 100.
					float scale = (float)size.y / (float)nativeSize.y;
					renderSize.x = (int)((float)nativeSize.x * scale);
				} else if(Fit == FitStyle.CONSTRAIN_BY_WIDTH) {
					float scale = (float)size.x / (float)nativeSize.x;
					renderSize.y = (int)((float)nativeSize.y * scale);
				}
			}
			return renderSize;
		}

		protected Rect getRect()
		{
			Vector2i start = getScreenPos ();
			Vector2i end = getRenderSize();
			// The render size becomes the width and height, not an end corner.
			return new Rect (start.x, start.y, end.x, end.y);
		}

		public Texture getTexture ()
		{
			return texture;
		}
		
		public override Type getUnityType() 
		{
			return typeof(cuiTexturedWindow);
		}

	}
}
