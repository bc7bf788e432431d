/*
 * Shares Unity materials through static caches keyed by resource name and by texture, so every
 * window using the same texture gets one material instance. Textures and fonts are looked up in
 * Resources first and then among scene caResourceProvider objects. Textured materials are copies
 * of a base material with the texture set, and font materials take the font's own material with
 * the font shader switched in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Castle
{
	public class caMaterialPool
	{
		public caMaterialPool ()
		{
		}

		/// <summary>
		/// Name-keyed cache shared by texture and font lookups, so a texture and a font must not
		/// use the same name.
		/// </summary>
		static Dictionary<string, Material> stringDictionary = new Dictionary<string, Material> ();
		static Dictionary<Texture, Material> textureDictionary = new Dictionary<Texture, Material> ();
		/// <summary>
		/// Base materials are loaded once, when the class is first used.
		/// </summary>
		static Material blankMaterial = Resources.Load ("CastleResources/Materials/TexturedWindowMaterial") as Material;
		static Material maskMaterial = Resources.Load ("CastleResources/Materials/MaskMaterial") as Material;
		static Material fontMaterial = Resources.Load ("CastleResources/Materials/TextWindowMaterial") as Material;
		static dtFontInterface _defaultFont = null;

		public static Material load (string textureName)
		{
			// Cache hits are returned only while the stored material is non-null.
			if (stringDictionary.ContainsKey (textureName) && stringDictionary [textureName] != null) {	
				return stringDictionary [textureName];
			}

			Texture tex = Resources.Load (textureName) as Texture;
			if(tex == null) {
				Debug.Log ("caMaterialPool.load [" + textureName + "] not found in Resources.");
				// Falls back to scene resource providers when Resources has no texture by that
				// name.
				tex = caResourceProvider.getResource (textureName) as Texture;
			}

			// A null texture yields the shared blank material, which is then cached under this
			// name.
			Material mat = load (tex);
			stringDictionary.Add (textureName, mat);
			return mat;
		}

		public static Material load (Texture texture)
		{		
			if (texture != null) {
				if (textureDictionary.ContainsKey (texture)) {
					return textureDictionary [texture];
				}

				// Each new texture gets its own copy of the base material, stored so the next
				// request for that texture reuses it.
				Material mat = new Material (blankMaterial);
				mat.mainTexture = texture;
				textureDictionary.Add (texture, mat);
				return mat;
			} else {
				return blankMaterial;
			}
		}

		public static Material loadFont (string fontName)
		{
			if (stringDictionary.ContainsKey (fontName)) {
				return (stringDictionary [fontName]);
			}

			Font font = (Font)Resources.Load (fontName, typeof(Font));
			if(font == null) {
				font = caResourceProvider.getResource (fontName) as Font;
			}
			// The font's own material is changed in place to use the font shader and is registered
			// under both its name and its texture.
			Material mat = font.material;
			mat.shader = fontMaterial.shader;
			
			stringDictionary.Add (fontName, mat);
			textureDictionary.Add (mat.mainTexture, mat);
			
			return mat;
		}

		public static Material loadBlank ()
		{
			return blankMaterial;
		}

		public static Material loadMask ()
		{
			return maskMaterial;
		}

		public static Shader loadFontShader ()
		{
			return fontMaterial.shader;
		}

		public static dtFontInterface defaultFont ()
		{
			if (_defaultFont == null) {
				// Created on first request and reused afterwards.
				_defaultFont = dtFont.makeFont (dtManager.getDTManager (), "DefaultFont", "CastleResources/Fonts/Arial", "white", 16, "normal", "upper", "left");
			}
			return _defaultFont;
		}
	}
}
