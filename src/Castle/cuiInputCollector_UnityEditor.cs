namespace Castle
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
    public class cuiInputCollector_UnityEditor : cuiInputCollector
	{
        private static Dictionary<KeyCode, Defines.Keycode> keyMap = new Dictionary<KeyCode, Defines.Keycode>();
		
        private cuiKeyEvent keyEvent;
        private cuiMouseEvent mouseEvent;
		
		private List<Event> unityMouseEvent = new List<Event>();
		private List<Event> unityKeyEvent = new List<Event>();
		
        private Dictionary<int,cuiMouseEvent.MouseState> buttons = new Dictionary<int,cuiMouseEvent.MouseState>();
        private List<cuiKeyEvent.KeyState> keys = new List<cuiKeyEvent.KeyState>();
        static Defines.Keycode[] keyCodeValues;

        /// <summary>
        /// Create a new instance of the input collector and initialize all inputs to an UP state.
        /// </summary>
        public cuiInputCollector_UnityEditor() : base()
        {
            buttons[0] = cuiMouseEvent.MouseState.UP;
            buttons[1] = cuiMouseEvent.MouseState.UP;
            buttons[2] = cuiMouseEvent.MouseState.UP;
            buttons[3] = cuiMouseEvent.MouseState.UP;
            buttons[4] = cuiMouseEvent.MouseState.UP;
            buttons[5] = cuiMouseEvent.MouseState.UP;

            Array actualKeyCodeValues = Enum.GetValues(typeof(Defines.Keycode));
            keyCodeValues = new Defines.Keycode[actualKeyCodeValues.Length];
            Array.Copy(actualKeyCodeValues, keyCodeValues, actualKeyCodeValues.Length);

            foreach (Defines.Keycode kc in keyCodeValues)
            {
                keys.Add(cuiKeyEvent.KeyState.UP);
                keyMap[Defines.ToUnityKeyCode(kc)] = kc;
            }
            keyEvent = new cuiKeyEvent(keys, string.Empty);
            mouseEvent = new cuiMouseEvent(buttons, new Units.Vector2i(0, 0));
        }

        /// <summary>
        /// Add a UnityEngine.Event to the collection of inputs
        /// </summary>
        /// <param name="ev">The UnityEngine event to add to the collection for later processing</param>
        public void addUnityEvent(UnityEngine.Event ev)
        {
            if (ev.isKey) { unityKeyEvent.Add(new Event(ev)); }
            if (ev.isMouse) { unityMouseEvent.Add(new Event(ev)); }
        }

        /// <summary>
        /// Grab all inputs off the current Event.
        /// </summary>
        public void collectOnGUIEvent()
        {
            if (Event.current.isKey) { unityKeyEvent.Add(new Event(Event.current)); }
            if (Event.current.isMouse) { unityMouseEvent.Add(new Event(Event.current)); }
        }

        /// <summary>
        /// All input events will be consolidated here at every update for even ammount of time.
        /// </summary>
        public void update()
        {
            keyEvent = makeKeyEvent(unityKeyEvent, keyEvent);
            unityKeyEvent.Clear();
            mouseEvent = makeMouseEvent(unityMouseEvent, mouseEvent);
            unityMouseEvent.Clear();
        }

        /// <summary>
        /// This will clear all events that have been collected.
        /// </summary>
        public void clearUnityEvents()
        {
            unityKeyEvent.Clear();
            unityMouseEvent.Clear();
        }

        /// <summary>
        /// Gets active keys.  Active keys are keys in a PRESS or DOWN state.
        /// </summary>
        /// <returns>Return a list of keys in their DOWN or PRESSED state.</returns>
        public List<cuiKeyEvent.KeyState> getKeyEvents()
        {
            if (keyEvent != null)
            {
                return keyEvent.getKeyStates();
            }
            return keys;
        }

        /// <summary>
        /// This is the raw stroke that was pressed.  Thsi is used for entering text command strings used by text input boxes.
        /// </summary>
        /// <returns>The raw input used for string specific inputs.</returns>
        public string getRawKeyStroke()
        {
            if (keyEvent != null)
            {
                return keyEvent.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets a copy of the current mouse state.
        /// </summary>
        /// <returns>The currente state of the mouse</returns>
        public Dictionary<int, cuiMouseEvent.MouseState> getMouseEvents()
        {
            if (mouseEvent != null)
            {
                return mouseEvent.getButtonState();
            }
            return buttons;
        }

        /// <summary>
        /// Gets current mouse position relative to the supplied viewport.
        /// </summary>
        /// <param name="viewport">The viewport we are trying to find the mouse position on.</param>
        /// <returns>Current position of the mouse on the given viewport.</returns>
        public Castle.Units.Vector2i getMousePos(cuiViewport viewport)
        {
            if (mouseEvent != null)
            {
                return mouseEvent.Pos;
            }
            return new Units.Vector2i(0, 0);
        }
        /// <summary>
        /// Gets the current collection of touch events.
        /// </summary>
        /// <returns></returns>
        public cuiTouchGroupEvent getTouchEvents()
        {
            return new cuiTouchGroupEvent(null);
        }

        /// <summary>
        /// Given a collection of UnityEngine events create a mouse event to track the current state of the mouse.
        /// </summary>
        /// <param name="eves"></param>
        /// <param name="prev"></param>
        /// <returns></returns>
        private cuiMouseEvent makeMouseEvent(List<Event> eves, cuiMouseEvent prev = null)
        {
            Dictionary<int, cuiMouseEvent.MouseState> buttons = new Dictionary<int, cuiMouseEvent.MouseState>();
            for (int i = 0; i < 6; i++)
            {
                if (prev != null)
                {
                    buttons[i] = prev.button(i);
                    //Put into UP non-changing state no matter what.
                    if (prev.isButton(i, cuiMouseEvent.MouseState.RELEASE))
                    {
                        buttons[i] = cuiMouseEvent.MouseState.UP;
                    }
                    //Put into DOWN non-changing state no matter what
                    if (prev.isButton(i, cuiMouseEvent.MouseState.PRESS))
                    {
                        buttons[i] = cuiMouseEvent.MouseState.DOWN;
                    }
                }
                else
                {
                    buttons[i] = cuiMouseEvent.MouseState.UP;
                }
            }
            Castle.Units.Vector2i pt = (prev != null) ? prev.Pos : new Units.Vector2i(0, 0);
            foreach (Event me in eves)
            {
                if (me.isMouse)
                {
                    cuiMouseEvent.MouseState ms = prev.button(me.button);
                    if (me.type == EventType.MouseUp)
                    {
                        if ((prev != null) &&
                             ((ms == cuiMouseEvent.MouseState.DOWN) || (ms == cuiMouseEvent.MouseState.PRESS)))
                        {
                            buttons[me.button] = cuiMouseEvent.MouseState.RELEASE;
                        }
                        else
                        {
                            buttons[me.button] = cuiMouseEvent.MouseState.UP;
                        }
                    }
                    else if (me.type == EventType.MouseDown)
                    {
                        if ((prev != null) &&
                             ((ms == cuiMouseEvent.MouseState.UP) || (ms == cuiMouseEvent.MouseState.RELEASE)))
                        {
                            buttons[me.button] = cuiMouseEvent.MouseState.PRESS;
                        }
                        else
                        {
                            buttons[me.button] = cuiMouseEvent.MouseState.DOWN;
                        }
                    }
                    pt = new Units.Vector2i(me.mousePosition.x, me.mousePosition.y);
                }
            }
            return new cuiMouseEvent(buttons, pt);
        }

        /// <summary>
        /// Given a collection of UnityEngine events create a keyboard event that will track the state of the keyboard.
        /// </summary>
        /// <param name="eves"></param>
        /// <param name="prev"></param>
        /// <returns></returns>
        private cuiKeyEvent makeKeyEvent(List<Event> eves, cuiKeyEvent prev = null)
        {
            //We make the array whenever we have ANY event.
            //Iterate through all keys and change PRESS->DOWN and RELEASE -> UP to keep from setting key events outside current state.
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i] == cuiKeyEvent.KeyState.PRESS)
                {
                    keys[i] = cuiKeyEvent.KeyState.DOWN;
                }
                if (keys[i] == cuiKeyEvent.KeyState.RELEASE)
                {
                    keys[i] = cuiKeyEvent.KeyState.UP;
                }
            }
            string stroke = string.Empty;
            foreach (Event me in eves)
            {
                if (me.isKey)
                {
                    int index = (int)keyMap[me.keyCode];
                    cuiKeyEvent.KeyState ks = cuiKeyEvent.KeyState.UP;//Key released is default event to call KeyUp.

                    if (me.type == EventType.KeyDown)
                    {
                        ks = cuiKeyEvent.KeyState.DOWN;
                    }
                    try
                    {
                        cuiKeyEvent.KeyState cur = keys[index];
                        if (ks == cuiKeyEvent.KeyState.UP)
                        {
                            if (cur == cuiKeyEvent.KeyState.DOWN)
                            {
                                keys[index] = cuiKeyEvent.KeyState.RELEASE;
                            }
                            else if (cur == cuiKeyEvent.KeyState.PRESS)
                            {
                                keys[index] = cuiKeyEvent.KeyState.RELEASE;
                            }
                            else if (cur == cuiKeyEvent.KeyState.RELEASE)
                            {
                                keys[index] = cuiKeyEvent.KeyState.UP;
                            }
                        }
                        else if (ks == cuiKeyEvent.KeyState.DOWN)
                        {
                            //We will never get to down...it is ok since the array is already ready for key down events.
                            if (cur == cuiKeyEvent.KeyState.PRESS)
                            {
                                keys[index] = cuiKeyEvent.KeyState.DOWN;
                            }
                            else if (cur == cuiKeyEvent.KeyState.RELEASE)
                            {
                                keys[index] = cuiKeyEvent.KeyState.PRESS;
                            }
                            else if (cur == cuiKeyEvent.KeyState.UP)
                            {
                                keys[index] = cuiKeyEvent.KeyState.PRESS;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("keys.count: " + keys.Count + " index: " + index + " " + ex.Message);
                    }
                    stroke += me.character.ToString();
                }
            }
            //create an copy of data and encapsulate it in an event.
            return new cuiKeyEvent(keys, stroke);
        }
    }
}
