/*
 * An immutable record of one finger's touch: its ID, position and position delta, time delta, tap
 * count and phase, all fixed in the constructor.
 */
using Castle.Units;

namespace Castle {
	public class cuiTouchEvent : cuiInputEvent {
		public readonly int FingerID;

		private Vector2f pos;
		private Vector2f deltaPos;
		public readonly float DeltaTime;
		public readonly int TapCount;

		public enum TouchState {
			BEGAN, MOVED, STATIONARY, ENDED, CANCELED, ERROR
		}

		public readonly TouchState State;

		public cuiTouchEvent(int fingerID, Vector2f pos, Vector2f deltaPos, float deltaTime, int tapCount, TouchState state) {
			this.FingerID = fingerID;
			this.DeltaTime = deltaTime;
			this.TapCount = tapCount;
			this.State = state;
			this.pos = pos;
			this.deltaPos = deltaPos;
		}

		public override InputEventType getInputEventType() {
			return InputEventType.Touch;
		}


		public Vector2f Pos {
			get {
				return pos;
			}
		}
		public Vector2f DeltaPos {
			get {
				return deltaPos;
			}
		}

		/// <summary>
		/// True for BEGAN, MOVED and STATIONARY; false for ENDED, CANCELED and ERROR.
		/// </summary>
		public bool touchDown() {
			return (State == TouchState.BEGAN) || (State == TouchState.MOVED) || (State == TouchState.STATIONARY);
		}
	}
}
