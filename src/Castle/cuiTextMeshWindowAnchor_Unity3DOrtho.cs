#region Header
/**
 * cuiTextMeshWindowAnchor_Unity3DOrtho.cs
 *   Draws the text of a text window as a character mesh in its font
 */
#endregion Header

#region Using Statements
using Castle.Units;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	public class cuiTextMeshWindowAnchor_Unity3DOrtho : cuiWindowAnchor_Unity3DOrtho
	{
		protected cuiAnchoredTextWindow target;
		private MeshFilter meshFilter;
		private AnchoredCharacterMesh characterMesh = null;
		private dtFontInterface materialFont = null;
		private bool rebuildMesh = true;

		// the layout the current mesh was built for, in screen pixels
		private float maxWidth = -1.0f;
		private float availableHeight = -1.0f;
		private float viewportHeight = -1.0f;
		private float textWidth = 0.0f;
		private float textHeight = 0.0f;
		// how far the text is moved down from the window's top for middle or lower alignment
		private float offsetY = 0.0f;

		// a character mesh that can take its font callback back when it is replaced
		private class AnchoredCharacterMesh : CharacterMesh
		{
			private Font font;

			public AnchoredCharacterMesh(GUIStyle style, TextDOM textDom, float maxWidth, float availableHeight, float viewportHeight, bool showCursor, int cursorPosition, bool multiline)
				: base(style, textDom, maxWidth, availableHeight, viewportHeight, showCursor, cursorPosition, multiline)
			{
				font = style.font;
			}

			public void release()
			{
				CharacterMeshFontManager.subDelegate(font, refreshUV);
			}
		}

		#region Window Anchor

		public cuiTextMeshWindowAnchor_Unity3DOrtho(cuiAnchoredTextWindow target)
			: base(target)
		{
			meshFilter = (MeshFilter)windowGeometry.AddComponent(typeof(MeshFilter));

			this.Target = target;
		}

		public cuiAnchoredTextWindow Target
		{
			get { return target; }
			set {
				if (target != null) {
					target.onSetText -= onSetText;
					target.onValueChange -= onValueChange;
					target.onSetFont -= onSetFont;
					target.onCursorPositionChange -= onCursorPositionChange;
					target.onCursorShowChange -= onCursorShowChange;
				}

				target = value;
				base.Target = target;

				if (target != null) {
					target.onSetText += onSetText;
					target.onValueChange += onValueChange;
					target.onSetFont += onSetFont;
					target.onCursorPositionChange += onCursorPositionChange;
					target.onCursorShowChange += onCursorShowChange;
				}

				requestRebuild();
			}
		}

		protected override void _destroyAnchor()
		{
			if (characterMesh != null) {
				characterMesh.release();
				characterMesh = null;
			}
			base._destroyAnchor();
		}

		#endregion

		#region Text Queries

		/// <summary>
		/// Height of the laid out text, in window units.
		/// </summary>
		public int getRequiredHeight()
		{
			refreshMesh();
			if (characterMesh == null || WindowManager == null) {
				return 0;
			}
			return Mathf.CeilToInt(textHeight / WindowManager.getViewport().Ratio.y);
		}

		/// <summary>
		/// Width of the text on one line, in window units.
		/// </summary>
		public int getRequiredWidth()
		{
			refreshMesh();
			if (characterMesh == null || WindowManager == null) {
				return 0;
			}
			return Mathf.CeilToInt(textWidth / WindowManager.getViewport().Ratio.x);
		}

		/// <summary>
		/// Index of the character under a point in window coordinates, or -1 if there is none.
		/// </summary>
		public int returnStringIndex(Vector2i screenPt)
		{
			refreshMesh();
			if (characterMesh == null || WindowManager == null) {
				return -1;
			}
			Vector2f ratio = WindowManager.getViewport().Ratio;
			Vector2i local = screenPt - target.getScreenPos();
			return characterMesh.getCharacterPosByCoord(new Vector3(local.x * ratio.x, -local.y * ratio.y - offsetY, 0));
		}

		#endregion

		#region CallBacks

		protected void onSetText(dtTextInterface text) { requestRebuild(); }
		protected void onValueChange(string val) { requestRebuild(); }
		protected void onSetFont(dtFontInterface font) { requestRebuild(); }

		protected void onCursorPositionChange(cuiWindow sender)
		{
			if (characterMesh != null && !rebuildMesh) {
				characterMesh.CursorPosition = target.CursorPosition;
			}
		}

		protected void onCursorShowChange(cuiWindow sender, bool show)
		{
			if (characterMesh != null && !rebuildMesh) {
				characterMesh.ShowCursor = show;
			}
		}

		protected override void onSizeChange(cuiWindow sender)
		{
			base.onSizeChange(sender);
			requestRebuild();
		}

		protected override void onWindowManagerChange(cuiManagedObject sender)
		{
			rebuildMesh = true;
			base.onWindowManagerChange(sender);
		}

		#endregion

		///
		// Updates
		//

		public override void update()
		{
			base.update();
			refreshMesh();
		}

		protected void requestRebuild()
		{
			rebuildMesh = true;
			sendUpdateRequest();
		}

		/*
		 *  Text is laid out in screen pixels, so the geometry takes one pixel as its unit
		 * */
		protected override void updateSize()
		{
			if (this.target.WindowManager != null) {
				float pixel = 1.0f / this.target.WindowManager.getViewport().ScreenSize.y;
				windowGeometry.transform.localScale = new Vector3(pixel, pixel, 1);
			}
		}

		protected override void updatePosition3D()
		{
			base.updatePosition3D();
			if (this.target.WindowManager != null) {
				Vector3 pos = windowGeometry.transform.localPosition;
				pos.y -= offsetY / this.target.WindowManager.getViewport().ScreenSize.y;
				windowGeometry.transform.localPosition = pos;
			}
		}

		/*
		 *  Builds the mesh again when the text, font or layout changed since it was last built.
		 *  Cursor changes alone are applied to the mesh as they come.
		 * */
		protected void refreshMesh()
		{
			if (target == null || target.WindowManager == null || target.WindowManager.getViewport() == null) {
				return;
			}

			cuiViewport vp = target.WindowManager.getViewport();
			float width = target.Size.x * vp.Ratio.x;
			float height = target.Size.y * vp.Ratio.y;
			if (!rebuildMesh && width == maxWidth && height == availableHeight && vp.ScreenSize.y == viewportHeight) {
				return;
			}
			rebuildMesh = false;
			maxWidth = width;
			availableHeight = height;
			viewportHeight = vp.ScreenSize.y;

			if (characterMesh != null) {
				characterMesh.release();
				characterMesh = null;
			}

			float oldHeight = textHeight;
			textWidth = 0.0f;
			textHeight = 0.0f;
			offsetY = 0.0f;

			if (target.Font != null) {
				GUIStyle style = dtFactory.makeGUIStyle(target.Font);
				if (materialFont != target.Font) {
					materialFont = target.Font;
					windowGeometry.renderer.sharedMaterial = caMaterialPool.loadFont(materialFont.getFontPath());
				}

				TextDOM dom = new TextDOM(target.DrawValue, target.Font);
				characterMesh = new AnchoredCharacterMesh(style, dom, maxWidth, availableHeight, viewportHeight, target.ShowCursor, target.CursorPosition, target.Multiline);
				textWidth = CharacterMesh.calcWidth(style, dom, viewportHeight);
				textHeight = characterMesh.Height;
				offsetY = alignmentOffset(style.alignment, availableHeight - textHeight);
				meshFilter.sharedMesh = characterMesh.mesh;
			} else {
				meshFilter.sharedMesh = null;
			}

			updatePosition3D();

			if (textHeight != oldHeight) {
				target.sendNewRequiredHeight();
			}
		}

		protected static float alignmentOffset(TextAnchor alignment, float freeHeight)
		{
			if (freeHeight <= 0) {
				return 0.0f;
			}
			if (alignment == TextAnchor.MiddleLeft || alignment == TextAnchor.MiddleCenter || alignment == TextAnchor.MiddleRight) {
				return freeHeight / 2.0f;
			}
			if (alignment == TextAnchor.LowerLeft || alignment == TextAnchor.LowerCenter || alignment == TextAnchor.LowerRight) {
				return freeHeight;
			}
			return 0.0f;
		}
	}
}
