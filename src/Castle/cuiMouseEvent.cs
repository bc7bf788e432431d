/*
 * Holds one mouse snapshot: the state of each button, keyed by button number, and the pointer
 * position, reported as a Mouse input event. Queries read only the button map. A button missing
 * from the map counts as UP for button() but matches no state in isButton(). isDoubleClick pairs
 * two snapshots and needs the same button in PRESS on both, with timestamps closer together than a
 * shared threshold.
 */
using System;
using System.Collections.Generic;

using Castle.Units;

namespace Castle
{
	public class cuiMouseEvent : cuiInputEvent
	{
        public enum MouseState
        {
            UP,
            DOWN,
            PRESS,
            RELEASE,
            ERROR
        }

        /// <summary>
        /// Shared by every event; the two timestamps must differ by strictly less than this, in
        /// either order.
        /// </summary>
        public static int DoubleClickThresholdMilliseconds = 500;

        protected Dictionary<int, MouseState> buttonState = new Dictionary<int, MouseState>();
        protected Vector2i posValue = new Vector2i(0, 0);

        public cuiMouseEvent(Dictionary<int, MouseState> buttons, Vector2i pos)
        {
            if (buttons != null)
            {
                // The caller's dictionary is kept by reference, not copied; a null argument leaves
                // the empty map in place.
                buttonState = buttons;
            }
            posValue = pos;
        }

        public override cuiInputEvent.InputEventType getInputEventType()
        {
            return cuiInputEvent.InputEventType.Mouse;
        }

        public override String ToString()
        {
            return posValue.ToString();
        }

        public bool isDoubleClick(int buttonNum, cuiMouseEvent compare)
        {
            if (this == compare)
            {
                return false;
            }
            // Whenever this event holds PRESS, compare's isButton is called, so compare must not
            // be null in that case.
            if (!isButton(buttonNum, MouseState.PRESS) || !compare.isButton(buttonNum, MouseState.PRESS))
            {
                return false;
            }
            // Example: stamps 300 ms apart give 300 after the sign flip, in either order, so the
            // result is true; stamps exactly 500 ms apart give false because the test is strict.
            TimeSpan elapsed = TimeStamp.Subtract(compare.TimeStamp);
            double milliseconds = elapsed.TotalMilliseconds;
            if (milliseconds < 0)
            {
                milliseconds *= -1;
            }
            return milliseconds < DoubleClickThresholdMilliseconds;
        }

        public bool buttonDown(int buttonNum)
        {
            // PRESS counts as held as well as DOWN; RELEASE does not.
            return isButton(buttonNum, MouseState.DOWN) || isButton(buttonNum, MouseState.PRESS);
        }

        public bool isButton(int buttonNum, MouseState state)
        {
            MouseState current;
            if (buttonState.TryGetValue(buttonNum, out current))
            {
                return current == state;
            }
            return false;
        }

        public MouseState button(int buttonNum)
        {
            MouseState current;
            if (buttonState.TryGetValue(buttonNum, out current))
            {
                return current;
            }
            return MouseState.UP;
        }

        public Dictionary<int, MouseState> getButtonState()
        {
            // Returns a copy, so callers cannot change this event's map through it.
            return new Dictionary<int, MouseState>(buttonState);
        }

        public Vector2i Pos
        {
            get { return posValue; }
        }
	}
}
