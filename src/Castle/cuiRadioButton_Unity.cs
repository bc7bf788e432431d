/*
 * Draws a radio button with Unity's immediate-mode GUI and turns mouse and touch input into state
 * changes. drawTexture draws the current state's graphic, or a text box marking the state, and
 * drawValue puts the value label beside it; both take their style from the font returned for the
 * current state. The two input handlers follow the same rules: a left-button release or a
 * touch-down inside toggles the button through clicked or released and marks the event used, other
 * input inside sets hover, and leaving clears it. A disabled button only swallows presses inside
 * it, and both handlers then pass the event to the base class.
 */
namespace Castle
{
	using UnityEngine;
    public class cuiRadioButton_Unity : cuiRadioButton
    {
        protected cuiRadioButton_Unity(cuiWindow parent, string name)
            : base(parent, name)
        {
        }

        protected cuiRadioButton_Unity(cuiWindow parent, string val, string name)
            : base(parent, val, name)
        {
        }

        protected cuiRadioButton_Unity(cuiWindow parent, dtTextInterface text, string name)
            : base(parent, text, name)
        {
        }

        public static cuiRadioButton_Unity makeRadioButton_Unity(cuiWindow parent, string val = "", string name = "") {
            return new cuiRadioButton_Unity(parent,val,name);
        }
        public static cuiRadioButton_Unity makeRadioButton_Unity(cuiWindow parent, dtTextInterface text, string name = "")
        {
            return new cuiRadioButton_Unity(parent,text,name);
        }

        protected override void drawTexture()
        {
            // When the current state has no graphic, the Normal graphic is used instead; the
            // graphic is shown only for the length of its own draw call and hidden again
            // afterwards.
            cuiGraphicControl curGraphic = graphics[State];
            if (curGraphic == null) { curGraphic = graphics[cuiButton.ButtonState.Normal]; }
            if (curGraphic != null) { curGraphic.Show=true;curGraphic.draw(); curGraphic.Show = false; }

            dtFontInterface drawFont = fontForState();
            Units.Vector2i loc = getScreenPos();
            UnityEngine.Rect r = new UnityEngine.Rect(loc.x, loc.y, size.x, size.y);

            // When the state has a graphic, an empty box is drawn over it, styled from the font if
            // there is one; when it has none, the box itself carries a mark: X when depressed, a
            // dash when disabled, and nothing otherwise.
            if (graphics[State] != null)
            {
                UnityEngine.GUIStyle style = UnityEngine.GUIStyle.none;
                if (drawFont != null)
                {
                    style = dtFactory.makeGUIStyle(drawFont);
                }
                UnityEngine.GUI.Box(r, string.Empty, style);
            }
            else
            {
                string str = string.Empty;
                if (State == ButtonState.Depressed)
                {
                    str = "X";
                }
                else if (State == ButtonState.Disabled)
                {
                    str = "-";
                }
                if (drawFont != null)
                {
                    //Dynamic way....First we replace the cursor color of the GUI skin with the text color we are setting to this label.
                    UnityEngine.Color cocolor = GUI.skin.settings.cursorColor;
                    GUIStyle rendered = dtFactory.makeGUIStyle(drawFont);
                    // The global cursor colour is switched to the text colour for this call only
                    // and restored afterwards.
                    GUI.skin.settings.cursorColor = rendered.normal.textColor;
                    UnityEngine.GUI.Box(r, str, rendered);
                    GUI.skin.settings.cursorColor = cocolor;
                }
                else
                {
                    UnityEngine.GUI.Box(r, str);
                }
            }
        }

        protected override void drawValue()
        {
            // Nothing is drawn for an empty value, or when ShowValueLabel is off.
            if ((Value != string.Empty) && ShowValueLabel)
            {
                Units.Vector2i loc = getScreenPos();
                // The label sits to the right of the button with a gap of a tenth of its width and
                // has the same size: a 20-pixel-wide button at x 100 puts its label at x 122.
                UnityEngine.Rect r = new UnityEngine.Rect(loc.x+(int)(size.x*1.1f), loc.y, size.x, size.y);

                dtFontInterface drawFont = fontForState();

                if (drawFont != null)
                {
                    //Dynamic way....First we replace the cursor color of the GUI skin with the text color we are setting to this label.
                    UnityEngine.Color cocolor = GUI.skin.settings.cursorColor;
                    GUIStyle rendered = dtFactory.makeGUIStyle( drawFont );
                    GUI.skin.settings.cursorColor = rendered.normal.textColor;
                    UnityEngine.GUI.Label(r, Value, rendered);
                    GUI.skin.settings.cursorColor = cocolor;
                }
                else
                {
                    UnityEngine.GUI.Label(r, Value);
                }
            }
        }
        
        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            if (State != ButtonState.Disabled)
            {
                if (containsScreenPos(mouseEvent.Pos))
                {
                    // Only a release inside the button acts, so a release outside it never clicks;
                    // any other input inside only moves the button into hover.
                    if (mouseEvent.button(0) == cuiMouseEvent.MouseState.RELEASE)
                    {
                        if (!mouseEvent.Used)
                        {
                            //Are we locked in a hover state from a cuiMouseEvent.MouseState.UP with touch event already coming in?
                            if ((State != ButtonState.Depressed)||((State == ButtonState.Hover)&&(PreviousState == ButtonState.Normal)))
                            {
                                // The second test is reached only when the state is Depressed, so
                                // any other state clicks and Depressed releases, which makes each
                                // release a toggle; marking the event used lets later handlers
                                // that check Used skip it.
                                clicked();
                            }
                            else if((State == ButtonState.Depressed)||((State == ButtonState.Hover)&&(PreviousState == ButtonState.Depressed)))
                            {
                                released();
                            }
                            mouseEvent.use();
                        }
                    }
                    else
                    {
                        if (State != ButtonState.Hover)
                        {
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
            }
            else
            {
                // A disabled button still swallows a left press inside its bounds, so later
                // handlers that check Used skip the press, but the button's state never changes.
                if (containsScreenPos(mouseEvent.Pos) && (mouseEvent.button(0) == cuiMouseEvent.MouseState.PRESS) && !mouseEvent.Used)
                {
                    mouseEvent.use();
                }
            }
            base.receiveMouseInput(mouseEvent);
        }


		protected override void receiveTouchInput(cuiTouchEvent touchEvent)
        {
            if (State != ButtonState.Disabled)
            {
                if (containsScreenPos(new Units.Vector2i(touchEvent.Pos)))
                {
                    // A touch acts on touch-down, whereas the mouse path waits for a release.
                    if (touchEvent.touchDown())
                    {
                        if (!touchEvent.Used)
                        {
                            //Are we locked in a hover state from a cuiMouseEvent.MouseState.UP with touch event already coming in?
                            if ((State != ButtonState.Depressed)||((State == ButtonState.Hover)&&(PreviousState == ButtonState.Normal)))
                            {
                                clicked();
                            }
                            else if((State == ButtonState.Depressed)||((State == ButtonState.Hover)&&(PreviousState == ButtonState.Depressed)))
                            {
                                released();
                            }
                            touchEvent.use();
                        }
                    }
                    else
                    {
                        if (State != ButtonState.Hover)
                        {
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
            }
            else
            {
                // Same swallowing rule as the mouse path, keyed on touch-down.
                if (containsScreenPos(new Units.Vector2i(touchEvent.Pos)) && (touchEvent.touchDown()) && !touchEvent.Used)
                {
                    touchEvent.use();
                }
            }
            base.receiveTouchInput(touchEvent);
        }

        /// <summary>
        /// Static way to delay evaluation
        /// </summary>
        public override System.Type getUnityType() {
            // Reports the base radio-button type rather than this Unity subclass.
            return typeof(cuiRadioButton);
        }
    }
}
