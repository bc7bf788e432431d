/*
 * Holds a set of simultaneous touches keyed by finger ID and filters them by region, by phase or
 * by both. Each filter builds a new dictionary inside a new group, so the source group is not
 * changed, although the touch objects themselves are shared. The per-finger queries return false
 * when the finger is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using Castle.Units;

namespace Castle {
	public class cuiTouchGroupEvent : cuiInputEvent {
		public readonly Dictionary<int, cuiTouchEvent> touches = new Dictionary<int, cuiTouchEvent>();

		/// <summary>
		/// A null argument keeps the empty dictionary from the initializer. Otherwise the given
		/// dictionary reference is stored as it is, so later changes to it show through.
		/// </summary>
		public cuiTouchGroupEvent(Dictionary<int, cuiTouchEvent> touches) {
			if (touches != null) {
				this.touches = touches;
			}
		}

		public override InputEventType getInputEventType() {
			return InputEventType.TouchGroup;
		}

		public int touchCount() {
			return touches.Count;
		}

		/// <summary>
		/// Takes an integer region, while getTouchesByStateIn takes a float one; both test each
		/// touch's Pos.
		/// </summary>
		public cuiTouchGroupEvent getTouchesIn(Regioni region) {
			Dictionary<int, cuiTouchEvent> retVal = new Dictionary<int, cuiTouchEvent>();
			foreach (var touch in touches) {
				if (region.contains(touch.Value.Pos)) {
					retVal.Add(touch.Key, touch.Value);
				}
			}

			return new cuiTouchGroupEvent(retVal);
		}

		public cuiTouchGroupEvent getTouchesByStateIn(Regionf region, cuiTouchEvent.TouchState state) {
			Dictionary<int, cuiTouchEvent> retVal = new Dictionary<int, cuiTouchEvent>();
			foreach (var touch in touches) {
				if (touch.Value.State == state && region.contains(touch.Value.Pos)) {
					retVal.Add(touch.Key, touch.Value);
				}
			}

			return new cuiTouchGroupEvent(retVal);
		}

		public cuiTouchGroupEvent getTouchesByState(cuiTouchEvent.TouchState state) {
			Dictionary<int, cuiTouchEvent> retVal = new Dictionary<int, cuiTouchEvent>();
			foreach (var touch in touches) {
				if (touch.Value.State == state) {
					retVal.Add(touch.Key, touch.Value);
				}
			}

			return new cuiTouchGroupEvent(retVal);
		}


		public bool touchDown(int fingerID) {
			cuiTouchEvent tevent = null;
			if (touches.TryGetValue(fingerID, out tevent)) {
				return tevent.touchDown();
			}
			return false;
		}


		public bool isTouch(int fingerID, cuiTouchEvent.TouchState state) {
			cuiTouchEvent tevent = null;
			if(touches.TryGetValue(fingerID, out tevent)) {
				return tevent.State == state;
			}
			return false;
		}
	}

}
