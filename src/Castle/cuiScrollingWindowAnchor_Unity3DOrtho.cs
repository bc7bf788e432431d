#region Header
/**
 * cuiScrollingWindowAnchor_Unity3DOrtho.cs
 *   Creates an anchor that masks out its sub windows
 */
#endregion Header

#region Using Statements
using Castle.Units;
using System;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	/// <summary>
	/// Builds a mask for a scrolling window: a mesh that covers the whole viewport except the
	/// window's own rectangle, drawn with a clear mask material on the base geometry. The
	/// constructor adds the mesh and a render-queue component to that geometry and creates a child
	/// container, windowScroll, where non-background sub anchors are parented. Position, size and
	/// window-manager changes rebuild the mask through updateMask. Position changes also run
	/// updateGameObjectDepth, which offsets the mask from the container in z and sets render-queue
	/// depths one apart on the mask and on everything under the container. Queue components this
	/// class adds are recorded in renderQueueList, so removeQueue and destroyQueue touch only
	/// those.
	/// </summary>
	public class cuiScrollingWindowAnchor_Unity3DOrtho : cuiWindowAnchor_Unity3DOrtho
	{
		/// <summary>
		/// The scrolling window this anchor serves; both the mask hole and the background test in
		/// addSubAnchor read it.
		/// </summary>
		protected cuiAnchoredScrollingWindow target;
		/// <summary>
		/// Queue component on the mask geometry; updateGameObjectDepth sets its HideQueueDepth to
		/// -Depth.
		/// </summary>
		private SetRenderQueue renderQueueSelf;
		protected GameObject windowScroll;
		/// <summary>
		/// The constructor replaces this with the mesh of the MeshFilter it adds, so updateMask
		/// edits the mesh that is actually rendered.
		/// </summary>
		private Mesh maskMesh = new Mesh();
		/// <summary>
		/// Reused buffer for the 12 points of the mask outline.
		/// </summary>
		private Vector3[] verts = new Vector3[12];
		/// <summary>
		/// Read only in updateGameObjectDepth, where it allows one window-order notification and is
		/// then cleared.
		/// </summary>
		private bool first_updateGameObjectDepth;
		/// <summary>
		/// Only components that applyQueue created itself; components it finds already present are
		/// updated but not recorded.
		/// </summary>
		private LinkedList<SetRenderQueue> renderQueueList = new LinkedList<SetRenderQueue>();

		#region Window Anchor

		/// <summary>
		/// Order matters: the MeshFilter, renderQueueSelf and windowScroll must exist before the
		/// Target setter runs updateMask.
		/// </summary>
		public cuiScrollingWindowAnchor_Unity3DOrtho(cuiAnchoredScrollingWindow target)
			: base(target)
		{
			windowGeometry.renderer.sharedMaterial = caMaterialPool.loadMask ();
			windowGeometry.renderer.material.color = Color.clear;

			maskMesh = ((MeshFilter)windowGeometry.AddComponent(typeof(MeshFilter))).mesh;
			renderQueueSelf = windowGeometry.AddComponent<SetRenderQueue>();

			// Named after the window with a .SubWindows suffix; zero local rotation gives it the
			// same orientation as windowObject.
			this.windowScroll = cauGameObjectPool.Withdraw (target.Name + ".SubWindows");
			this.windowScroll.transform.parent = this.windowObject.transform;
			this.windowScroll.transform.localEulerAngles = new Vector3 (0, 0, 0);

			this.Target = target;
		}

		/// <summary>
		/// Extends the layer change to windowScroll and whatever setToCastleLayer reaches under it.
		/// </summary>
		protected override void setLocalToCastleLayer(int layer) {
			base.setLocalToCastleLayer (layer);
			setToCastleLayer (windowScroll, layer);
		}

		public cuiAnchoredScrollingWindow Target
		{
			get { return target; }
			set {
				if(target != null) { 
				}

				target = value;
				base.Target = target;

				if (target != null) {
				}

				// updateMask reads Target's screen position and size, so the setter needs a
				// non-null window.
				updateMask ();
			}
		}

		#endregion

		/// <summary>
		/// Detaches the anchor from its old parent first, so it is never parented twice.
		/// </summary>
		public override void addSubAnchor(cuiWindowAnchor anchor) {
			if (anchor != null) {
				anchor.removeFromParentAnchor ();
				// Windows the target treats as background go under the mask geometry itself and so
				// get no contents queue depth from the call below.
				if (!target.isBackground (anchor.Target.getWindow ())) {
					anchor.setParentTransform (windowScroll.transform);
				} else {
					anchor.setParentTransform (windowGeometry.transform);
				}
				subAnchor.AddLast (anchor);
                // The whole windowScroll subtree is re-queued, not just the new anchor; with Depth
                // 3 this is (int)(-1 * 4) = -4.
                applyQueue(windowScroll, (int)(-1.0f * (Depth + 1.0f)));
            }
		}

		/// <summary>
		/// Tracked queue components on the anchor's object are reset before the base removes the
		/// anchor; a null anchor skips the reset but still reaches the base.
		/// </summary>
		public override void removeSubAnchor(cuiWindowAnchor anchor) {
			if (anchor != null) {
				removeQueue(anchor.WindowObject);
			}
			
			base.removeSubAnchor (anchor);
		}

		///
		// Updates
		//

		protected override void updatePosition3D() {
			updateMask ();
			updateGameObjectDepth ();
		}

		/// <summary>
		/// Size affects only the mask hole, not z or queue order.
		/// </summary>
		protected override void updateSize() {
			updateMask ();
		}

		protected override void onWindowManagerChange(cuiManagedObject sender) {
			base.onWindowManagerChange (sender);
			// The mask spans the window manager's viewport, so a new manager needs a rebuilt mask.
			updateMask ();
		}

		/// <summary>
		/// p0 and p1 are the viewport's corners (origin and Resolution), and p2 and p3 are the
		/// window's corners (getScreenPos and getScreenPos + Size); all of them pass through
		/// PointTo3D.
		/// </summary>
		protected virtual void updateMask() {
			// Clearing first lets the vertices and triangles be assigned again without the old
			// triangle list being checked against the new vertices.
			maskMesh.Clear();

			// Create regular mesh points
			Vector2f p0 = PointTo3D(new Vector2f(0, 0));
			Vector2f p1 = PointTo3D(new Vector2f(cuiWindowManager_Unity.get().getViewport().Resolution));


			Vector2f p2 = PointTo3D(new Vector2f(Target.getScreenPos()));
			Vector2f p3 = PointTo3D(new Vector2f(Target.getScreenPos() + Target.Size));

			float ptp2x = p2.x;
			float ptp2y = p2.y;
			float ptp3x = p3.x;
			float ptp3y = p3.y;

			// Update
			verts [0] = new Vector3 (p0.x, p0.y, 0);
			verts [1] = new Vector3 (ptp2x, p0.y, 0);
			verts [2] = new Vector3 (ptp3x, p0.y, 0);
			verts [3] = new Vector3 (p1.x, p0.y, 0);
			verts [4] = new Vector3 (p1.x, ptp2y, 0);
			verts [5] = new Vector3 (p1.x, ptp3y, 0);
			verts [6] = new Vector3 (p1.x, p1.y, 0);
			verts [7] = new Vector3 (ptp3x, p1.y, 0);
			verts [8] = new Vector3 (ptp2x, p1.y, 0);
			verts [9] = new Vector3 (p0.x, p1.y, 0);
			verts [10] = new Vector3 (p0.x, ptp3y, 0);
			verts [11] = new Vector3 (p0.x, ptp2y, 0);

			maskMesh.vertices = verts;

			// Build triangles
			int[] triangles;
			// Four two-triangle bands cover everything outside the hole and overlap at the
			// corners. Example: for an 800x600 viewport and a window at (100,50) with size
			// 200x100, before conversion they cover x 0–100 and x 300–800 at full height, and y
			// 0–50 and y 150–600 at full width.
			triangles = new int[] {
					0, 1, 8, // Mesh 0
					0, 8, 9,
					10, 5, 9, //mesh 2
					9, 5, 6,
					7, 2, 6, //mesh 3
					6, 2, 3,
					4, 11, 3, // mesh 4
					3, 11, 0
				};

			maskMesh.triangles = triangles;

			// Apply normals
			Vector3[] normals = new Vector3[verts.Length];
			// The mesh lies flat at z 0, so every normal is +Z.
			for (int i = 0; i < verts.Length; i++) {
				normals[i] = new Vector3(0.0f, 0.0f, 1.0f);
			}
			
			maskMesh.normals = normals;
		}

		/*
		 *  Make sure that all elements in the target are on a render queue one less than this geometry
		 * 
		 * */

		protected void applyQueue(GameObject applyTo, int setDepth) {
			SetRenderQueue applyTarget = applyTo.GetComponent<SetRenderQueue> ();
			if (applyTarget == null) {
				applyTarget = applyTo.AddComponent<SetRenderQueue>();
				renderQueueList.AddLast(applyTarget);
			}
			applyTarget.HideQueueDepth = setDepth;

			for (int i = 0; i < applyTo.transform.childCount; i++) {
				GameObject childObject = applyTo.transform.GetChild (i).gameObject;
				applyQueue (childObject, setDepth);
			}
		}

		/// <summary>
		/// Only tracked components get -500 and leave the list; untracked ones keep their value.
		/// The Contains check stops a component from being handled twice.
		/// </summary>
		protected void removeQueue(GameObject removeFrom) {
			SetRenderQueue[] renderQueues = removeFrom.GetComponents<SetRenderQueue> ();
			foreach ( SetRenderQueue removeTarget in renderQueues) {
				if(renderQueueList.Contains(removeTarget)) {
					removeTarget.HideQueueDepth = -500;
					renderQueueList.Remove(removeTarget);
				}
			}
		
			// GetComponentsInChildren also returns the object's own components, and without
			// includeInactive it skips inactive children.
			renderQueues = removeFrom.GetComponentsInChildren<SetRenderQueue>();
			foreach ( SetRenderQueue removeTarget in renderQueues) {
					if(renderQueueList.Contains(removeTarget)) {
						removeTarget.HideQueueDepth = -500;
						renderQueueList.Remove(removeTarget);
					}
			}
		}

		/// <summary>
		/// Object.Destroy takes effect at the end of the frame, but the list is emptied at once.
		/// </summary>
		protected void destroyQueue() {
            while (renderQueueList.Count > 0) {
                SetRenderQueue destroyTarget = renderQueueList.First.Value;
                UnityEngine.Object.Destroy(destroyTarget);
                renderQueueList.RemoveFirst();
            }
		}

		protected override void updateGameObjectDepth() {
			if (first_updateGameObjectDepth && Target != null && Target.WindowManager != null) {
				Target.WindowManager.notifyWindowOrderChange();				
				first_updateGameObjectDepth = false;	
			}

			Vector3 loc = windowGeometry.transform.localPosition;
			// The mask sits 0.005 from GeoLocalZ, the z given to windowScroll below, so the mask
			// and the contents are not coplanar.
			loc.z = GeoLocalZ - 0.005f; 
			windowGeometry.transform.localPosition = loc;

			if(windowScroll != null && windowScroll.transform != null)
				windowScroll.transform.localPosition = new Vector3(windowScroll.transform.localPosition.x, windowScroll.transform.localPosition.y, GeoLocalZ);
			
			if (renderQueueSelf != null) {
				// The mask and the contents get queue depths one apart: with Depth 4 the mask gets
				// -4 and the windowScroll subtree gets -3.
				renderQueueSelf.HideQueueDepth = -1 * (int)Depth;
			}
			
			if (Target != null){
				applyQueue(windowScroll, ((int)(-1.0f * Depth)) + 1);
			}

			foreach (cuiWindowAnchor it in subAnchor) {
				runChildUpdateDepth(it);
			}
		}

		/// <summary>
		/// Assigning each anchor's Depth its own value matters only through the Depth setter; the
		/// recursion repeats it for every descendant anchor.
		/// </summary>
		protected void runChildUpdateDepth(cuiWindowAnchor anchor) {
			anchor.Depth = anchor.Depth;

			foreach (cuiWindowAnchor it in anchor.getSubAnchor()) {
				runChildUpdateDepth(it);
			}
		}
	}
}
