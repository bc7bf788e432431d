#region Header
/**
 * cuiTexturedWindowAnchor_Unity3DOrtho.cs
 *   Shows the texture of a textured window on a quad that covers the window
 */
#endregion Header

#region Using Statements
using Castle.Units;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	public class cuiTexturedWindowAnchor_Unity3DOrtho : cuiWindowAnchor_Unity3DOrtho
	{
		protected cuiAnchoredTexturedWindow target;
		// when set, the quad keeps the texture's width to height ratio and is centred in the window;
		// otherwise the texture is stretched over the whole window
		private bool keepAspect;
		private Texture texture = null;
		private Mesh quadMesh;

		#region Window Anchor

		public cuiTexturedWindowAnchor_Unity3DOrtho(cuiAnchoredTexturedWindow target, bool keepAspect)
			: base(target)
		{
			this.keepAspect = keepAspect;
			quadMesh = ((MeshFilter)windowGeometry.AddComponent(typeof(MeshFilter))).mesh;

			this.Target = target;
		}

		public cuiAnchoredTexturedWindow Target
		{
			get { return target; }
			set {
				if (target != null) {
					target.OnChangeTexture -= onChangeTexture;
				}

				target = value;
				base.Target = target;

				if (target != null) {
					target.OnChangeTexture += onChangeTexture;
					setTexture(target.getTexture());
				}
			}
		}

		#endregion

		public void setTexture(Texture texture)
		{
			this.texture = texture;
			windowGeometry.renderer.sharedMaterial = caMaterialPool.load(texture);
			updateQuad();
		}

		protected void onChangeTexture()
		{
			setTexture(target.getTexture());
		}

		///
		// Updates
		//

		protected override void updateSize()
		{
			base.updateSize();
			updateQuad();
		}

		/*
		 *  The window geometry is scaled to the window, so the quad spans 0..1 to the right and
		 *  0..-1 downwards from the window's upper left corner.
		 * */
		protected void updateQuad()
		{
			float width = 1.0f;
			float height = 1.0f;

			if (keepAspect && texture != null && texture.height > 0 && target != null && target.WindowManager != null && target.Size.x > 0 && target.Size.y > 0) {
				Vector2f ratio = target.WindowManager.getViewport().Ratio;
				float windowAspect = (target.Size.x * ratio.x) / (target.Size.y * ratio.y);
				float textureAspect = (float)texture.width / texture.height;
				if (textureAspect > windowAspect) {
					height = windowAspect / textureAspect;
				} else {
					width = textureAspect / windowAspect;
				}
			}

			float left = (1.0f - width) / 2.0f;
			float top = -(1.0f - height) / 2.0f;

			quadMesh.Clear();
			quadMesh.vertices = new Vector3[] {
				new Vector3(left, top, 0),
				new Vector3(left + width, top, 0),
				new Vector3(left, top - height, 0),
				new Vector3(left + width, top - height, 0)
			};
			quadMesh.uv = new Vector2[] {
				new Vector2(0, 1),
				new Vector2(1, 1),
				new Vector2(0, 0),
				new Vector2(1, 0)
			};
			quadMesh.normals = new Vector3[] {
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1),
				new Vector3(0, 0, 1)
			};
			quadMesh.triangles = new int[] {
				0, 1, 2,
				2, 1, 3
			};
		}
	}
}
