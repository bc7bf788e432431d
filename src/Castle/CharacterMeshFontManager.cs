/*
 * Forwards each Font's texture-rebuild notification to every callback registered for that font,
 * using one shared instance created on first use. The first registration for a font installs a
 * forwarding callback as that font's textureRebuildCallback, replacing whatever callback was there
 * before. Removing a callback that was never registered is silently ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Castle
{
	public class CharacterMeshFontManager
	{
		/// <summary>
		/// publishList maps each font to its subscribers, and callbackList marks fonts that already
		/// have a forwarder installed.
		/// </summary>
		Dictionary<Font, List<Font.FontTextureRebuildCallback>> publishList = new Dictionary<Font, List<Font.FontTextureRebuildCallback>>();
		Dictionary<Font, Font.FontTextureRebuildCallback> callbackList = new Dictionary<Font, Font.FontTextureRebuildCallback>();
		protected CharacterMeshFontManager(){ 
			inst = this; 
		}
		protected static CharacterMeshFontManager inst = null;
		protected static CharacterMeshFontManager get()
		{ 
			if (inst == null){ 
				new CharacterMeshFontManager();
			}
			return inst;
		}
		
		public static void addDelegate(Font font, Font.FontTextureRebuildCallback publishTo)
		{
			if (font != null){
				get().createCallback(font);
				get().publishList[font].Add(publishTo);
			}
		}

		public static void subDelegate(Font font, Font.FontTextureRebuildCallback cb)
		{
			try{
				get().publishList[font].Remove(cb);
			}catch(Exception){}
		}
		
		protected void createCallback(Font font)
		{
			if (font != null) { 
				if (!callbackList.ContainsKey(font)) { 
					var callToMe = new Font.FontTextureRebuildCallback(()=>{ 
						get().distribute(font);
					});
					
					callbackList[font] = callToMe;
					font.textureRebuildCallback = callToMe;
					publishList[font] = new List<Font.FontTextureRebuildCallback>();
				}
			}
		}

		/// <summary>
		/// Calls subscribers in registration order. An exception from any one of them stops the
		/// rest and is discarded.
		/// </summary>
		protected void distribute(Font font)
		{
			try{
				var list = publishList[font];
				foreach (var val in list)
				{
					val();
				}
			}catch(Exception){  } //Don't publish them if they're not in the list.
		}

	}
}
