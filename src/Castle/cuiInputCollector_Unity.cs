/*
 * Polls Unity's Input and turns raw held or not-held readings for keys and mouse buttons 0 to 5
 * into edge states kept between calls: UP, then PRESS on the first held poll, DOWN while held,
 * RELEASE on the first free poll, then UP. The instance's keys list and buttons dictionary hold
 * this state and are returned as they are, so every call advances them and callers see later
 * updates too. Polled once per frame, PRESS and RELEASE last one frame each; a second call in the
 * same frame already turns PRESS into DOWN. Touches keep no state: each call builds fresh events
 * from Input.touches.
 */
using System;
using System.Collections.Generic;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;

namespace Castle
{
    public class cuiInputCollector_Unity : cuiInputCollector
    {
        /// <summary>
        /// Shared by all instances and refilled by each constructor with every Keycode value in
        /// declaration order.
        /// </summary>
        static Defines.Keycode[] keyCodeValues;
        /// <summary>
        /// Tracks buttons 0 to 5, all starting UP.
        /// </summary>
        private Dictionary<int, cuiMouseEvent.MouseState> buttons = new Dictionary<int, cuiMouseEvent.MouseState>();
        private List<cuiKeyEvent.KeyState> keys = new List<cuiKeyEvent.KeyState>();

        public cuiInputCollector_Unity()
        {
            buttons[0] = cuiMouseEvent.MouseState.UP;
            buttons[1] = cuiMouseEvent.MouseState.UP;
            buttons[2] = cuiMouseEvent.MouseState.UP;
            buttons[3] = cuiMouseEvent.MouseState.UP;
            buttons[4] = cuiMouseEvent.MouseState.UP;
            buttons[5] = cuiMouseEvent.MouseState.UP;

            //register keys
            Array enumValues = Enum.GetValues(typeof(Defines.Keycode));
            keyCodeValues = new Defines.Keycode[enumValues.Length];
            Array.Copy(enumValues, keyCodeValues, enumValues.Length);

            // One UP entry per enum value; getKeyEvents indexes this list by (int)code, so the
            // enum values must run from zero without gaps for each key to land on its own entry.
            foreach (Defines.Keycode i in keyCodeValues)
            {
                keys.Add(cuiKeyEvent.KeyState.UP);
            }
        }

        public List<cuiKeyEvent.KeyState> getKeyEvents()
        {
            //setListStates
            foreach (Defines.Keycode code in keyCodeValues)
            {
                int codeInt = (int)code;
                cuiKeyEvent.KeyState state = getKeyButtonState(Defines.ToUnityKeyCode(code));
                cuiKeyEvent.KeyState oldState = keys[codeInt];
                // Example: a key held for three polls and then let go reads PRESS, DOWN, DOWN,
                // then RELEASE, then UP. UP stays UP and DOWN stays DOWN because no branch matches
                // them.
                if (state == cuiKeyEvent.KeyState.UP)
                {
                    if (oldState == cuiKeyEvent.KeyState.DOWN)
                    {
                        keys[codeInt] = cuiKeyEvent.KeyState.RELEASE;
                    }
                    else if (oldState == cuiKeyEvent.KeyState.PRESS)
                    {
                        keys[codeInt] = cuiKeyEvent.KeyState.RELEASE;
                    }
                    else if (oldState == cuiKeyEvent.KeyState.RELEASE)
                    {
                        keys[codeInt] = cuiKeyEvent.KeyState.UP;
                    }
                }
                else if (state == cuiKeyEvent.KeyState.DOWN)
                {
                    if (oldState == cuiKeyEvent.KeyState.PRESS)
                    {
                        keys[codeInt] = cuiKeyEvent.KeyState.DOWN;
                    }
                    else if (oldState == cuiKeyEvent.KeyState.RELEASE)
                    {
                        // A key held again straight after RELEASE goes back to PRESS without
                        // passing through UP.
                        keys[codeInt] = cuiKeyEvent.KeyState.PRESS;
                    }
                    else if (oldState == cuiKeyEvent.KeyState.UP)
                    {
                        keys[codeInt] = cuiKeyEvent.KeyState.PRESS;
                    }
                }
            }

            return keys;
        }

        public String getRawKeyStroke()
        {
            return UnityEngine.Input.inputString;
        }

        public Dictionary<int, cuiMouseEvent.MouseState> getMouseEvents()
        {
            //filterCurrentState
            List<int> buttonList = new List<int>(buttons.Keys);
            // Iterates over a copy of the keys, so the loop can write buttons[i] without changing
            // the collection it enumerates.
            foreach (int i in buttonList)
            {
                // Mouse buttons follow the same transitions as keys.
                cuiMouseEvent.MouseState state = getMouseButtonState(i);
                cuiMouseEvent.MouseState oldState = buttons[i];
                if (state == cuiMouseEvent.MouseState.UP)
                {
                    if (oldState == cuiMouseEvent.MouseState.DOWN)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.RELEASE;
                    }
                    else if (oldState == cuiMouseEvent.MouseState.PRESS)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.RELEASE;
                    }
                    else if (oldState == cuiMouseEvent.MouseState.RELEASE)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.UP;
                    }
                }
                else if (state == cuiMouseEvent.MouseState.DOWN)
                {
                    if (oldState == cuiMouseEvent.MouseState.PRESS)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.DOWN;
                    }
                    else if (oldState == cuiMouseEvent.MouseState.RELEASE)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.PRESS;
                    }
                    else if (oldState == cuiMouseEvent.MouseState.UP)
                    {
                        buttons[i] = cuiMouseEvent.MouseState.PRESS;
                    }
                }
            }

            return buttons;
        }

        public static Vector2i GetMousePos(cuiViewport viewport)
        {
            // Unity reports the mouse in screen pixels from the bottom-left corner; the viewport
            // maps that position into window coordinates.
            return viewport.transformMouseToWindow(new Vector2i(Input.mousePosition.x, Input.mousePosition.y));
        }

        public Vector2i getMousePos(cuiViewport viewport)
        {
            return GetMousePos(viewport);
        }

        public cuiTouchGroupEvent getTouchEvents()
        {
            //transform to engine specifique elements
            Dictionary<int, cuiTouchEvent> touchEvents = new Dictionary<int, cuiTouchEvent>();
            foreach (Touch touch in Input.touches)
            {
                // Keyed by fingerId, so a later touch with the same id in one poll replaces the
                // earlier one.
                touchEvents[touch.fingerId] = new cuiTouchEvent(touch.fingerId, new Vector2f(touch.position.x, touch.position.y), new Vector2f(touch.deltaPosition.x, touch.deltaPosition.y), touch.deltaTime, touch.tapCount, ToCuiTouchState(touch.phase));
            }
            return new cuiTouchGroupEvent(touchEvents);
        }

        private static cuiTouchEvent.TouchState ToCuiTouchState(TouchPhase phase)
        {
            switch (phase)
            {
                case TouchPhase.Began:
                    return cuiTouchEvent.TouchState.BEGAN;
                case TouchPhase.Stationary:
                    return cuiTouchEvent.TouchState.STATIONARY;
                case TouchPhase.Moved:
                    return cuiTouchEvent.TouchState.MOVED;
                case TouchPhase.Canceled:
                    return cuiTouchEvent.TouchState.CANCELED;
                case TouchPhase.Ended:
                    return cuiTouchEvent.TouchState.ENDED;

                // Any phase not listed above maps to ERROR.
                default:
                    return cuiTouchEvent.TouchState.ERROR;
            }
        }
        private cuiKeyEvent.KeyState getKeyButtonState(KeyCode code)
        {
            if (Input.GetKey(code))
            {
                return cuiKeyEvent.KeyState.DOWN;
            }
            return cuiKeyEvent.KeyState.UP;
        }

        private cuiMouseEvent.MouseState getMouseButtonState(int buttonNum)
        {
            if (Input.GetMouseButton(buttonNum))
            {
                return cuiMouseEvent.MouseState.DOWN;
            }
            return cuiMouseEvent.MouseState.UP;
        }
    }
}
