/*
 * Scales Unity immediate-mode GUI drawing from the viewport's resolution to its screen size before
 * each draw.
 */
using UnityEngine;

namespace Castle
{
	//-----------------------------------------------------------------------
	public class cuiViewport_Unity : cuiViewport
	{
		public cuiViewport_Unity()
		{
		}
		
		public override void preDraw ()
		{
			Vector3 trans = new Vector3(0,0,0);
			Quaternion ori = Quaternion.identity;
			// Example: a screenSize of 1920x1080 and a resolution of 960x540 give a scale of (2,
			// 2, 1).
			Vector3 scale = new Vector3 ((float)screenSize.x / (float)resolution.x, (float)screenSize.y / (float)resolution.y, 1);
			GUI.matrix = Matrix4x4.TRS(trans, ori, scale);
		}		
	}
}
