/*
 * A MonoBehaviour that follows its GameObject on screen each frame. It projects the object's world
 * position through a camera into pixel coordinates with a top-left origin, stores them, and moves
 * an optional target window there. It also reports the position through onScreenPosEvent. The
 * window can be shifted by either a fixed pixel offset or an offset relative to its own size,
 * whichever was set last.
 */
using UnityEngine;

namespace Castle
{
	public class cauGameObjectTracker_Mono : MonoBehaviour, Castle.Utilities.cauGameObjectTracker
	{
		Castle.Units.Vector2i screenPos;
		public bool useCameraMain;
		public Camera fromCamera; 
		cuiWindow targetWindow;

		/// <summary>
		/// Picks between offset (pixels) and relativeOffset (fractions of the target window size);
		/// set by whichever Offset property was assigned last.
		/// </summary>
		bool useRelativeOffset;
		Castle.Units.Vector2i offset;
		Castle.Units.Vector2f relativeOffset;

		public cauGameObjectTracker_Mono ()
		{

		}

		public event Defines.OnPositionDelegate onScreenPosEvent = null;

		public static Castle.Utilities.cauGameObjectTracker makeTracker (GameObject sourceGameObject, Camera camera = null, cuiWindow targetWindow = null)
		{
			if (sourceGameObject != null) {
				// The tracker is added as a component on the tracked object itself, so it lives
				// and updates with that object.
				cauGameObjectTracker_Mono trackedObject = (cauGameObjectTracker_Mono) sourceGameObject.AddComponent (typeof(cauGameObjectTracker_Mono));
				trackedObject.TargetWindow = targetWindow;
				if(camera != null) {
					trackedObject.FromCamera = camera;
				} else {
					// With no camera given, the tracker follows whatever Camera.main is on each
					// frame.
					trackedObject.useCameraMain = true;
				}
				Debug.Log ("UseCameraMain: " + trackedObject.useCameraMain);
				return trackedObject;
			}
			return null;
		}

		public static Castle.Utilities.cauGameObjectTracker makeTracker (GameObject sourceGameObject, bool useCameraMain, cuiWindow targetWindow = null)
		{
			if (sourceGameObject != null) {
				cauGameObjectTracker_Mono trackedObject = (cauGameObjectTracker_Mono)sourceGameObject.AddComponent (typeof(cauGameObjectTracker_Mono));
				trackedObject.useCameraMain = useCameraMain;
				trackedObject.TargetWindow = targetWindow;
				return trackedObject;
			}
			return null;
		}

		void Update ()
		{
			// With no camera available nothing is updated, and the last screen position stays.
			if (FromCamera != null) {
				// Viewport coordinates run 0 to 1 from the bottom-left corner.
				Vector3 screenPoint = FromCamera.WorldToViewportPoint(this.gameObject.transform.position);
				Castle.Units.Vector2i absScreenPos = new Castle.Units.Vector2i(FromCamera.pixelWidth, FromCamera.pixelHeight);
				absScreenPos.x = (int)(absScreenPos.x * screenPoint.x);
				// Flips y to a top-left origin: with pixelHeight 600 and viewport y 0.25 the
				// result is 600 - 150 = 450.
				absScreenPos.y = absScreenPos.y - (int)(absScreenPos.y * screenPoint.y);
				updateScreenPos(absScreenPos);
			}
		}

		public Castle.Units.Vector2i ScreenPos {
			get { return screenPos; }
		}

		private void updateScreenPos (Castle.Units.Vector2i pos)
		{
			screenPos = pos;
			if (TargetWindow != null) {
				// The window's top-left corner is placed at the tracked point plus the offset.
				TargetWindow.Pos = pos + AppliableOffset;
			}

			if (onScreenPosEvent != null) {
				onScreenPosEvent (screenPos);
			}
		}


		public GameObject SourceGameObject {
			get {
				return this.gameObject;
			}
		}
		public Camera FromCamera {
			get {
				// useCameraMain overrides any camera assigned through the setter.
				if (useCameraMain) {
					return Camera.main;
				}
				return fromCamera;
			}
			set {
				fromCamera = value;
			}
		}
		public cuiWindow TargetWindow {
			get {
				return targetWindow;
			}
			set {
				targetWindow = value;
			}
		}

		public Castle.Units.Vector2i Offset {
			get {
				return offset;
			}
			set {
				offset = value;
				useRelativeOffset = false;
				// Recomputes at once so the window moves without waiting for the next frame.
				this.Update ();
			}
		}
		public Castle.Units.Vector2f RelativeOffset {
			get {
				return relativeOffset;
			}
			set {
				relativeOffset = value;
				useRelativeOffset = true;
				this.Update ();
			}
		}

		protected Castle.Units.Vector2i AppliableOffset {
			get {
				if (useRelativeOffset) {
					if (TargetWindow != null && SourceGameObject != null) {
						// Example: a window of size 200 by 100 with relative offset (-0.5, -1)
						// gets a pixel offset of (-100, -100), centering it horizontally above the
						// point.
						return new Castle.Units.Vector2i (TargetWindow.Size.x * relativeOffset.x, TargetWindow.Size.y * relativeOffset.y);
					} else {
						return new Castle.Units.Vector2i (0, 0);
					}
				} else {
					return offset;
				}
			}
		}
	}
}
