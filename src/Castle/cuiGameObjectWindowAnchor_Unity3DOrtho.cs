/*
 * Attaches a window's Unity GameObject under the anchor's windowGeometry object so it follows the
 * window in an orthographic scene. The Target setter subscribes to the target's object, alignment
 * and Z-compression events, then adopts the target's current object. onObjectChange reparents the
 * object and uses SyncTransform to restore its local scales afterwards. Alignment changes only set
 * a flag; the position is applied on the next update() call. updateSize scales windowGeometry from
 * the window size relative to the viewport, and can squeeze depth to fit one depth increment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;

namespace Castle
{
	//-----------------------------------------------------------------------
	public class cuiGameObjectWindowAnchor_Unity3DOrtho : cuiWindowAnchor_Unity3DOrtho
	{
		protected GameObject currentGameObject;
		protected cuiAnchoredGameObjectWindow target;
		/// <summary>
		/// Starts true so the first update() positions the object.
		/// </summary>
		private bool runAlignmentChange = true;
		
		// internal use only
		private class SyncTransformChildren
		{
			protected Transform mine;
			protected bool syncScale;
			protected bool syncOri;
			protected bool syncPosition;
			protected List<SyncTransform> children = new List<SyncTransform>();
			/// <summary>
			/// Snapshots only the children of the transform, not the transform itself.
			/// </summary>
			public SyncTransformChildren(Transform transform, bool syncScale,
			                             bool syncOri, bool syncPosition)
			{
				mine = transform;
				this.syncOri = syncOri;
				this.syncPosition = syncPosition;
				this.syncScale = syncScale;
				preserve ();
			}
			
			public void preserve()
			{
				children.Clear ();
				for (int i = 0; i < mine.childCount; ++i) {
					children.Add(new SyncTransform(mine.GetChild(i), syncScale, syncOri, syncPosition));
				}
			}
			
			public void sync ()
			{
				foreach (SyncTransform st in children) {
					st.sync ();
				}
			}
		}

		/// <summary>
		/// Records selected local values of a transform and, recursively, of every descendant
		/// present when preserve runs; sync writes them back. Children added later are not
		/// restored.
		/// </summary>
		private class SyncTransform
		{
			protected Transform mine;
			protected Vector3 scale;
			protected Quaternion ori;
			protected Vector3 pos;
			protected bool syncScale;
			protected bool syncOri;
			protected bool syncPosition;
			protected List<SyncTransform> children = new List<SyncTransform>();
			public SyncTransform (Transform transform, bool syncScale,
			                     bool syncOri, bool syncPosition)
			{
				mine = transform;
				this.syncOri = syncOri;
				this.syncPosition = syncPosition;
				this.syncScale = syncScale;
				preserve ();
			}

			public void preserve()
			{
				if (syncScale) {
					scale = mine.localScale;
				}
				if (syncOri) {
					ori = mine.localRotation;
				}
				if (syncPosition) {
					pos = mine.localPosition;
				}
				children.Clear ();
				for (int i = 0; i < mine.childCount; ++i) {
					children.Add(new SyncTransform(mine.GetChild(i), syncScale, syncOri, syncPosition));
				}
			}

			public void sync ()
			{
				if (syncOri) {
					mine.localRotation = ori;
				}
				if (syncScale) {
					mine.localScale = scale;
				}
				if (syncPosition) {
					mine.localPosition = pos;
				}
				foreach (SyncTransform st in children) {
					st.sync ();
				}
			}
		}
		
		// must be a cuiAnchoredGameObjectWindow
		public cuiGameObjectWindowAnchor_Unity3DOrtho(cuiAnchoredGameObjectWindow target) :
			base(target)
		{
			Target = target;
		}
		
		/// <summary>
		/// Returns early when the same object is passed again.
		/// </summary>
		protected void onObjectChange(cuiWindow sender, GameObject gameObject)
		{
			if (currentGameObject == gameObject) {
				return;
			}
			
			// ~IMPORTANT~
			// only remove this if it is a child of my windowGeometry GameObject
			// any other implementation will screw up the scene graph
			if (currentGameObject != null && currentGameObject.transform.parent == windowGeometry.transform) {
				// The old object is detached to the scene root, not destroyed.
				currentGameObject.transform.parent = null;
			}
			currentGameObject = gameObject;
			if (currentGameObject != null) {
				// Assigning transform.parent keeps the world transform, so Unity rewrites
				// localScale to cancel out the geometry's scale. The snapshot taken here and
				// set.sync() below restore the original local scales so the object inherits the
				// window's scale. Rotation and position are not restored.
				SyncTransform set = new SyncTransform(currentGameObject.transform, true, false, false);
				currentGameObject.transform.parent = windowGeometry.transform;
				// Makes the new object's renderers match the geometry's current visibility.
				setAnchorActive(windowGeometry.renderer.enabled);
				if (WindowManager != null) {
					setToCastleLayer(currentGameObject, WindowManager.CASTLE_LAYER);
				}
				updateSize();
				onAlignmentChange(target.AlignHorz, target.AlignVert);
				set.sync ();
			}
		}
		
		protected override void _destroyAnchor()
		{
			base._destroyAnchor ();
			// The object is handed to the pool before the reference is cleared.
			cauGameObjectPool.DestroyThis(currentGameObject);
			currentGameObject = null;
		}
		
		protected void onAlignmentChange(Defines.AlignmentHorizontal horz, Defines.AlignmentVertical vert)
		{
			// The alignment arguments are ignored; update() reads them from the target.
			runAlignmentChange = true;
			sendUpdateRequest ();
		}
		protected void onCompressZChange(cuiWindow sender)
		{
			// Only Z-compression changes on its own target trigger a resize.
			if (sender == Target) {
				sendUpdateRequest ();
			}
		}
		
		protected override void updateSize ()
		{
			if (target.WindowManager != null) {
				cuiViewport viewport = target.WindowManager.getViewport();
				// X is scaled by the screen aspect ratio. For example, size 200x100 at resolution
				// 800x600 on a 1600x900 screen gives scaleX = 0.25 * 1600 / 900 ≈ 0.444 and scaleY
				// ≈ 0.167.
				float scaleX = ((float)target.Size.x / (float)viewport.Resolution.x) * ((float)viewport.ScreenSize.x) / ((float)viewport.ScreenSize.y);
				float scaleY = ((float)target.Size.y / (float)viewport.Resolution.y);
				float scaleZ = scaleY;
				
				// Needs a renderer on the root object. The bounds grow to include every child
				// renderer.
				if (Target.CompressZAxis && currentGameObject != null && currentGameObject.renderer != null) {
					Bounds bounds = currentGameObject.renderer.bounds;
					foreach(Renderer r in currentGameObject.GetComponentsInChildren<Renderer>()) {
						if (currentGameObject.renderer != r) {
							bounds.Encapsulate (r.bounds);
						}
					}
					float mag = Mathf.Abs(bounds.max.z);
					if (mag > target.WindowManager.CastleDepthIncrement) {
						// For example, a depth increment of 10 and a bounds max z of 40 give
						// scaleZ = 0.25. Otherwise scaleZ stays equal to scaleY.
						scaleZ = target.WindowManager.CastleDepthIncrement / mag;
					}
				}
				windowGeometry.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
			}
		}
		
		public override void update()
		{
			base.update ();
			// The flag is cleared even when there is no object, so the pending alignment is then
			// lost.
			if (runAlignmentChange) {
				runAlignmentChange = false;
				if (currentGameObject != null) {
					Vector3 v = new Vector3(0, 0, 0);
					// x is 0, 0.5 or 1 for left, center or right; y is 0, -0.5 or -1 for top,
					// middle or bottom. Any other value leaves the axis at 0.
					if (target.AlignHorz == Defines.AlignmentHorizontal.LEFT) {
						v.x = 0;
					} if (target.AlignHorz == Defines.AlignmentHorizontal.CENTER) {
						v.x = 0.5f;
					} if (target.AlignHorz == Defines.AlignmentHorizontal.RIGHT) {
						v.x = 1;
					}
					if (target.AlignVert == Defines.AlignmentVertical.TOP) {
						v.y = 0;
					} if (target.AlignVert == Defines.AlignmentVertical.MIDDLE) {
						v.y = -0.5f;
					} if (target.AlignVert == Defines.AlignmentVertical.BOTTOM) {
						v.y = -1;
					}
					currentGameObject.transform.localPosition = v;
				}
			}
		}
		
		protected override void setAnchorActive(bool enabled)
		{
			if (currentGameObject != null) {
				if (currentGameObject.renderer != null) {
					currentGameObject.renderer.enabled = enabled;
				}
				// GetComponentsInChildren skips inactive GameObjects, so renderers on those are
				// left unchanged.
				Renderer[] rs = currentGameObject.GetComponentsInChildren<Renderer>();
				for (int i = 0; i < rs.Length; ++i) {
					rs[i].enabled = enabled;
				}
			}
			base.setAnchorActive (enabled);
		}
		
		protected override bool isAnchorActive()
		{
			// Reports inactive whenever there is no object or no root renderer, whatever the base
			// reports.
			if (currentGameObject != null && currentGameObject.renderer != null) {
				return currentGameObject.renderer.enabled && base.isAnchorActive();
			} else {
				return false;
			}
		}
		
		public cuiAnchoredGameObjectWindow Target 
		{ 
			get { return target; }
			set {
				// Unsubscribes from the old target first so handlers are never attached twice.
				if (target != null) {
					target.OnObjectChange -= onObjectChange;
					target.OnAlignmentChange -= onAlignmentChange;
					target.OnCompressZChange -= onCompressZChange;
				}
				target = value;
				base.Target = value;
				if (target != null) {
					target.OnObjectChange += onObjectChange;
					target.OnAlignmentChange += onAlignmentChange;
					target.OnCompressZChange += onCompressZChange;
					if (target.Parent != null) {
						Parent = target.Parent.Anchor;
					}
					// Adopts the new target's current object right away instead of waiting for an
					// event.
					onObjectChange(target.getWindow(), target.UnityGameObject);
				}
			}
		}
	}
}
