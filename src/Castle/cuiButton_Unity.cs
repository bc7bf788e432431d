/*
 * Draws a button with Unity's immediate-mode GUI and drives its hover, depressed and idle states
 * from mouse and touch input. Static factories build instances through the protected constructors.
 * Each GUI pass, drawTexture paints the state background and drawValue paints the label over it.
 * The mouse and touch handlers follow the same rules: a fresh primary press or touch-down inside
 * the bounds marks the event used and calls clicked, other events inside enter hover, leaving the
 * bounds exits hover, and a release while depressed calls released. The Used checks keep one event
 * from both clicking and hovering, and from acting on more than one button that tests them.
 */
using System;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;

namespace Castle
{
    public class cuiButton_Unity : cuiButton
    {
        protected cuiButton_Unity(cuiWindow parent, String name)
            : base(parent, name)
        {
        }

        protected cuiButton_Unity(cuiWindow parent, String val, String name)
            : base(parent, val, name)
        {
        }

        protected cuiButton_Unity(cuiWindow parent, dtTextInterface text, String name)
            : base(parent, text, name)
        {
        }

        public static cuiButton_Unity makeButton_Unity(cuiWindow parent)
        {
            // Passes String.Empty as the name when the caller gives none.
            cuiButton_Unity newUIButton = new cuiButton_Unity(parent, String.Empty);
            return newUIButton;
        }

        public static cuiButton_Unity makeButton_Unity(cuiWindow parent, String name)
        {
            cuiButton_Unity newUIButton = new cuiButton_Unity(parent, name);
            return newUIButton;
        }

        public static cuiButton_Unity makeButton_Unity(cuiWindow parent, String val, String name)
        {
            cuiButton_Unity newUIButton = new cuiButton_Unity(parent, val, name);
            return newUIButton;
        }

        public static cuiButton_Unity makeButton_Unity(cuiWindow parent, dtTextInterface text, String name)
        {
            cuiButton_Unity newUIButton = new cuiButton_Unity(parent, text, name);
            return newUIButton;
        }

        /// <summary>
        /// Draws nothing when no background is set for the current state.
        /// </summary>
        protected override void drawTexture()
        {
            if (currentBackground != null)
            {
                //apply picture to render
                currentBackground.Show = true;
                // Show is set only around this draw call, so the background is shown only while
                // this button draws it.
                currentBackground.draw();

                //but be carefull about buttons which re not drawn any more...render method has to clear unused textures.
                currentBackground.Show = false;
            }
        }

        protected override void drawValue()
        {
            //disable button fonts...
            float disabledAlphaValue = 0.3f;
            // GUI.color is global IMGUI state, so the alpha is lowered for this label only and put
            // back at the end; without the restore, every control drawn after this one would also
            // be faded.
            float currentAlphaValue = GUI.color.a;
            Color buttonColor = GUI.color;
            if (State == ButtonState.Disabled)
            {
                buttonColor.a = disabledAlphaValue;
                GUI.color = buttonColor;
            }

            Vector2i screenPos = getScreenPos();

            Rect fontRect = new Rect(screenPos.x, screenPos.y, size.x, size.y);

            dtFontInterface curFont = fontForState();

            // With a state graphic, the label is drawn with the font's style or with
            // GUIStyle.none, which has no box background to cover the graphic.
            if (graphics[State] != null)
            {
                GUIStyle newSkin = GUIStyle.none;
                if (curFont != null)
                {
                    newSkin = dtFactory.makeGUIStyle(curFont);
                }
                GUI.Box(fontRect, Value, newSkin);
            }
            else
            {
                if (curFont != null)
                {
                    //setMainFontColorSettings
                    Color oldCursorColor = GUI.skin.settings.cursorColor;
                    // Without a state graphic the box keeps its style background; the skin's
                    // cursor color takes the font's text color for this one call and is restored
                    // right after.
                    GUIStyle curFontStyle = dtFactory.makeGUIStyle(curFont);
                    GUI.skin.settings.cursorColor = curFontStyle.normal.textColor;

                    GUI.Box(fontRect, Value, curFontStyle);

                    //restoreOldCursorColor
                    GUI.skin.settings.cursorColor = oldCursorColor;
                }
                else
                {
                    // With no font, Unity's default box style is used.
                    GUI.Box(fontRect, Value);
                }
            }

            //enableButtonFontColor again...
            if (State == ButtonState.Disabled)
            {
                // buttonColor still holds the RGB read at the start, so writing back the saved
                // alpha returns GUI.color to its earlier value.
                buttonColor.a = currentAlphaValue;
                GUI.color = buttonColor;
            }
        }

        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            //disable button if disabled
            //pseudo-disabled to prevent register of mouse input interactions
            if (State != ButtonState.Disabled)
            {
                if (containsScreenPos(mouseEvent.Pos))
                {
                    // button(0) is the primary mouse button. A press counts only when the button
                    // is not already depressed and no earlier receiver has used the event.
                    if (State != ButtonState.Depressed && mouseEvent.button(0) == cuiMouseEvent.MouseState.PRESS)
                    {
                        if (!mouseEvent.Used)
                        {
                            mouseEvent.use();
                            clicked();
                        }
                    }
                    else
                    {
                        // Reached for any other event over the button, including a press while
                        // already depressed; hover is entered once and that event is consumed.
                        if (State != ButtonState.Hover && !mouseEvent.Used)
                        {
                            mouseEvent.use();
                            enterHover();
                        }
                    }
                }
                else
                {
                    // Leaving the bounds drops hover but not a depressed state; the check below
                    // releases a depressed button whenever the primary button reads RELEASE or UP,
                    // even outside the bounds.
                    if (State == ButtonState.Hover)
                    {
                        exitHover();
                    }
                }

                if (State == ButtonState.Depressed)
                {
                    if (mouseEvent.button(0) == cuiMouseEvent.MouseState.RELEASE || mouseEvent.button(0) == cuiMouseEvent.MouseState.UP)
                    {
                        released();
                    }
                }
            }
            else
            {
                // A disabled button changes no state but still consumes presses over it, so
                // receivers that check Used ignore them.
                if (containsScreenPos(mouseEvent.Pos))
                {
                    if (mouseEvent.button(0) == cuiMouseEvent.MouseState.PRESS && !mouseEvent.Used)
                    {
                        mouseEvent.use();
                    }
                }
            }

            // The base handler runs in every case, after the state changes above.
            base.receiveMouseInput(mouseEvent);
        }

        protected override void receiveTouchInput(cuiTouchEvent touchEvent)
        {
            if (State != ButtonState.Disabled)
            {
                // Touch positions are floats and are converted to Vector2i for the bounds test.
                if (containsScreenPos(new Vector2i(touchEvent.Pos)))
                {
                    if (State != ButtonState.Depressed && touchEvent.touchDown())
                    {
                        if (!touchEvent.Used)
                        {
                            touchEvent.use();
                            clicked();
                        }
                    }
                    else
                    {
                        if (State != ButtonState.Hover && !touchEvent.Used)
                        {
                            touchEvent.use();
                            enterHover();
                        }
                    }
                }
                else
                {
                    if (State == ButtonState.Hover)
                    {
                        exitHover();
                    }
                }

                if (State == ButtonState.Depressed)
                {
                    // Only the ENDED phase calls released; other phases leave a depressed button
                    // as it is.
                    if (touchEvent.State == cuiTouchEvent.TouchState.ENDED)
                    {
                        released();
                    }
                }
            }
            else
            {
                if (containsScreenPos(new Vector2i(touchEvent.Pos)))
                {
                    if (touchEvent.touchDown() && !touchEvent.Used)
                    {
                        touchEvent.use();
                    }
                }
            }

            base.receiveTouchInput(touchEvent);
        }

        public override Type getUnityType()
        {
            // Returns the base cuiButton type rather than this subclass, so anything keyed on this
            // value sees the generic button type.
            return typeof(cuiButton);
        }
    }
}
