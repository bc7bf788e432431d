/*
 * Maps between screen pixels and a logical resolution. Ratio is screenSize divided by resolution
 * on each axis and is recomputed whenever either value is set; until then it stays (1, 1). Only a
 * Resolution that actually changes raises OnResolutionChange.
 */
using Castle.Units;
using UnityEngine;

namespace Castle {
	public class cuiViewport : cuiManagedObject {
		protected Vector2f ratio = new Vector2f(1, 1);
		private bool useUnityDPI = false;
		//CSS standard pixel density: 96 dots per in
		protected float dpi = 96f;//if reporting a wrong DPI, just use this value
		protected Vector2i resolution = new Vector2i(1, 1);
		protected Vector2i screenSize = new Vector2i(UnityEngine.Screen.width, UnityEngine.Screen.height);

		public cuiViewport() {
		}

		/// <summary>
		/// Event is fired when resolution changes
		/// </summary>
		public event Defines.OnPositionDelegate OnResolutionChange;

		public virtual void update() {
		}

		public virtual void preDraw() {
		}

		public Vector2i transformMouseToWindow(Vector2i mousePosition) {
			// Divides by Ratio and flips y against ScreenSize.y. Example: screen 1920x1080 and
			// resolution 960x540 give a ratio of (2, 2); mouse (100, 1000) maps to (50, 40), and
			// transformWindowToMouse maps (50, 40) back to (100, 1000).
			return new Vector2i((int)(mousePosition.x / Ratio.x), (int)((ScreenSize.y - mousePosition.y) / Ratio.y));
		}
		public Vector2f transformWindowToMouse(Vector2i windowPosition) {
			return new Vector2f(windowPosition.x * Ratio.x, ScreenSize.y - windowPosition.y * Ratio.y);
		}

		/// <summary>
		/// On change resolution recalculate ratio
		/// Triggers OnResolutionChange event
		/// </summary>
		public Vector2i Resolution {
			get {
				return resolution;
			}
			set {
				bool isNew = resolution != value;
				resolution = value;
				calculateRatio();
				if (isNew && OnResolutionChange != null) {
					OnResolutionChange(resolution);
				}
			}
		}

		public float DPI {
			get {
				// Unity reports Screen.dpi as 0 when it cannot determine it, so the stored value
				// is used then, or whenever UseUnityDPI is off.
				if (useUnityDPI && UnityEngine.Screen.dpi != 0.0f) {
					return UnityEngine.Screen.dpi;
				}
				return dpi;
			}
			set {
				dpi = value;
			}
		}
		public bool UseUnityDPI {
			get {
				return useUnityDPI;
			}
			set {
				useUnityDPI = value;
			}
		}

		public Vector2f Ratio {
			get {
				return ratio;
			}
		}

		public Vector2i ScreenSize {
			get {
				return screenSize;
			}
			set {
				screenSize = value;
				calculateRatio();
			}
		}

		private void calculateRatio() {
			ratio.x = (float)screenSize.x / (float)resolution.x;
			ratio.y = (float)screenSize.y / (float)resolution.y;
		}
	}
}
