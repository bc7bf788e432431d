/*
 * Implements a clickable text button as a small state machine over Normal, Hover, Depressed,
 * Disabled and Focused. Input handlers such as clicked and released move between states only from
 * specific source states. Each move plays the exit sound of the old state, sets State, invokes the
 * matching delegate and then plays the enter sound of the new state. Setting State swaps the
 * visible background through updateGraphicByState, which looks up per-state graphic windows that
 * the button parents and hides. Static factories pick a platform subclass from
 * Defines.UseCastleImpl, and the data attribute methods save and restore graphics, state and the
 * message text.
 */
namespace Castle
{
    using Castle.Utilities;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class cuiButton : cuiTextControl
    {
        /// <summary>
        /// Graphic shown for the current state, remembered so the next state change can hide it; it
        /// may be null when no graphic applies.
        /// </summary>
        protected cuiGraphicControl currentBackground;
        /// <summary>
        /// init() adds a null entry for every ButtonState, so getGraphic can index any state
        /// without a missing-key exception; a null entry means the Normal graphic is used instead.
        /// </summary>
        protected Dictionary<ButtonState, cuiGraphicControl> graphics = new Dictionary<ButtonState, cuiGraphicControl>();
        /// <summary>
        /// Not pre-filled: getFont indexes directly and throws for a state never passed to setFont,
        /// while fontForState falls back to Font instead.
        /// </summary>
        protected Dictionary<ButtonState, dtFontInterface> fonts = new Dictionary<ButtonState, dtFontInterface>();
        /// <summary>
        /// Sounds per state and per transition; the inner dictionary for a state is created on the
        /// first setSound for that state.
        /// </summary>
        protected Dictionary<ButtonState, Dictionary<ButtonStateTransition, casSound>> sounds = new Dictionary<ButtonState, Dictionary<ButtonStateTransition, casSound>>();
        private ButtonState state;
        private dtTextInterface messageText;

        public event Defines.SetDtTextDelegate onSetMessageText;

        public event Defines.OnButtonEvent onClickDelegate;
        public event Defines.OnButtonEvent onReleaseDelegate;
        public event Defines.OnButtonEvent onHoverDelegate;
        public event Defines.OnButtonEvent onFocusDelegate;
        public event Defines.OnButtonEvent onExitHoverDelegate;

        protected cuiButton(cuiWindow parent, string name) : base(parent, name)
        {
            this.init();
        }

        protected cuiButton(cuiWindow parent, string val, string name) : base(parent, val, name)
        {
            this.init();
        }

        protected cuiButton(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name)
        {
            this.init();
        }

        #region factory

        public static cuiButton makeButton(cuiWindow parent)
        {
            // Stays null when UseCastleImpl is neither UNITY nor UNITY3D, so no button is returned
            // in that case.
            cuiButton button = null;
            if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY)
            {
                button = cuiButton_Unity.makeButton_Unity(parent, string.Empty);
            }
            else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
            {
                button = cuiButton_Unity3D.makeButton_Unity3D(parent, string.Empty);
            }
            return button;
        }

        public static cuiButton makeButton(cuiWindow parent, string val, string name = "")
        {
            cuiButton button = null;
            if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY)
            {
                button = cuiButton_Unity.makeButton_Unity(parent, val, name);
            }
            else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
            {
                button = cuiButton_Unity3D.makeButton_Unity3D(parent, val, name);
            }
            return button;
        }

        public static cuiButton makeButton(cuiWindow parent, dtTextInterface text, string name = "")
        {
            cuiButton button = null;
            if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY)
            {
                button = cuiButton_Unity.makeButton_Unity(parent, text, name);
            }
            else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
            {
                button = cuiButton_Unity3D.makeButton_Unity3D(parent, text, name);
            }
            return button;
        }

        #endregion

        /// <summary>
        /// Shared by all constructors. Starts in Normal, registers the show handler and gives the
        /// button an empty local message text through the MessageText setter.
        /// </summary>
        private void init()
        {
            state = ButtonState.Normal;
            foreach (var v in Enum.GetValues(typeof(ButtonState)))
            {
                var vv = (ButtonState) v;
                graphics.Add(vv, null);
            }

            onWindowShowEvent += onWindowShow;
            MessageText = dtText.makeText(null, string.Empty, string.Empty);
        }

        protected override void drawThis()
        {
            drawTexture();
            drawValue();
        }

        protected virtual void drawTexture()
        {
        }

        protected virtual void drawValue()
        { 
        }

        public enum ButtonState
        {
            Normal,
            Hover,
            Depressed,
            Disabled,
            Focused
        }

        public enum ButtonStateTransition
        {
            Enter = 1,
            Exit
        }

        protected virtual void clicked()
        {
            // A second click while already Depressed is ignored, so no duplicate event, sounds or
            // delegate call happen until released() returns the button to Normal.
            if (state != ButtonState.Depressed)
            {
                // The event is queued with the text UID and the current Value before any state
                // change.
                cmManager.get().addEvent(cmEvent.makeEvent(textValue.getUID(), cmEvent.EventClass.USER_ACTION,
                    EventPriority, cmEvent.EventInstance.INSTANCE, "cuiButton.clicked", Value, cmEvent.EventAccess.PUBLIC));


                // The exit sound is taken from the old state before State changes; the enter sound
                // after the delegate uses the new Depressed state. Setting State here also swaps
                // the background graphic.
                playSound(State, ButtonStateTransition.Exit);
                State = ButtonState.Depressed;

                if (onClickDelegate != null)
                    onClickDelegate.Invoke(this);
                playSound(State, ButtonStateTransition.Enter);

                // Focus is requested last, after handlers have run; with no WindowManager the
                // click still completes without it.
                if (WindowManager != null)
                    WindowManager.setWindowFocus(this);
            }
        }

        protected virtual void enterHover()
        {
            // Hover is only entered from Normal, so hovering a depressed, focused or disabled
            // button changes nothing.
            if (State == ButtonState.Normal)
            {
                playSound(State, ButtonStateTransition.Exit);
                State = ButtonState.Hover;

                if(onHoverDelegate != null)
                    onHoverDelegate.Invoke(this);
                playSound(State, ButtonStateTransition.Enter);

            }
        }

        protected virtual void enterFocused()
        {
            // Like hover, focus is only entered from Normal; exitHover and released both ignore a
            // Focused button.
            if (State == ButtonState.Normal)
            {
                playSound(state, ButtonStateTransition.Exit);
                State = ButtonState.Focused;

                if(onFocusDelegate != null)
                    onFocusDelegate.Invoke(this);
                playSound(State, ButtonStateTransition.Enter);
            }
        }

        protected virtual void exitHover()
        {
            if (State == ButtonState.Hover)
            {
                playSound(State, ButtonStateTransition.Exit);
                State = ButtonState.Normal;

                if(onExitHoverDelegate != null)
                    onExitHoverDelegate.Invoke(this);
                playSound(State, ButtonStateTransition.Enter);
            }
        }

        protected virtual void released()
        {
            // Only a depressed button releases, and releasing returns it to Normal, not Hover.
            if (State == ButtonState.Depressed)
            {
                playSound(State, ButtonStateTransition.Exit);
                State = ButtonState.Normal;

                if(onReleaseDelegate != null)
                    onReleaseDelegate.Invoke(this);
                playSound(State, ButtonStateTransition.Enter);
            }
        }

        protected void playSound(ButtonState state, ButtonStateTransition transition)
        {
            casSound sound = getSound(state, transition);
            if (sound != null)
                sound.play();
        }

        public virtual ButtonState State
        {
            get { return state; }
            // Every assignment, even of the same value, reruns updateGraphicByState; unlike the
            // transition methods, it plays no sounds and raises no delegates.
            set
            {
                state = value;
                updateGraphicByState();
            }
        }



        protected virtual void onWindowShow(cuiWindow sender, bool goShow)
        {
            // The && binds tighter than ||, so this resets a Depressed button only when hiding,
            // but resets a Hover button on any show or hide.
            if (!goShow && State == ButtonState.Depressed || State == ButtonState.Hover)
            {
                State = ButtonState.Normal;
            }
        }

        public cuiGraphicControl getTexture(ButtonState state)
        {
            return getGraphic(state);
        }

        public cuiGraphicControl getGraphic(ButtonState state)
        {
            // Never throws, since init() filled every state; returns null for states with no
            // graphic.
            return graphics[state];
        }

        public void setTexture(ButtonState state, cuiGraphicControl graphic)
        {
            setGraphic(state, graphic);
        }

        public void setGraphic(ButtonState state, cuiGraphicControl graphic)
        {
            // The graphic is adopted as a child named after the button and state, e.g. OkHover for
            // a button named Ok, and hidden; updateGraphicByState then shows it only if it belongs
            // to the current state.
            graphics[state] = graphic;
            if (graphic != null)
            {
                graphics[state].Parent = this;
                graphics[state].Name = this.Name + state.ToString();
                graphics[state].Show = false;
            }
            updateGraphicByState();
        }

        protected virtual void updateGraphicByState()
        {
            // Hide the previous background first, so the graphic of the state being left does not
            // stay visible.
            if (currentBackground != null)
            {
                currentBackground.Show = false;
            }

            cuiGraphicControl g = null;
            if (graphics.TryGetValue(State, out g))
            {
                // Falls back to the Normal graphic: with only Normal set, a Depressed button keeps
                // showing the Normal graphic.
                if (g == null)
                {
                    graphics.TryGetValue(ButtonState.Normal, out g);
                }

                if (g != null)
                {
                    // Only anchored-window graphics are shown; other graphic types are recorded as
                    // current but left hidden here.
                    if (g is cuiAnchoredWindow)
                    {
                        g.Show = true;
                    }
                }
                // Recorded even when null, so the next call has nothing to hide.
                currentBackground = g;
            }
        }

        public override bool isBackground(cuiWindow window)
        {
            bool thisIsBackground = false;
            if (window is cuiGraphicControl)
            {
                // Any graphic assigned to some state counts as background, whether or not it is
                // currently visible.
                thisIsBackground = graphics.ContainsValue((cuiGraphicControl) window);
            }
            thisIsBackground |= base.isBackground(window);
            return thisIsBackground;
        }

        protected override List<cuiWindow> getBackgroundWindows()
        {
            List<cuiWindow> r = new List<cuiWindow>();
            r.AddRange(base.getBackgroundWindows());
            foreach (var v in graphics.Values)
            {
                if (v != null)
                {
                    r.Add(v);
                }
            }
            return r;
        }

        public dtFontInterface getFont(ButtonState state)
        {
            return fonts[state];
        }

        public void setFont(ButtonState state, dtFontInterface font)
        {
            fonts[state] = font;
        }

        protected dtFontInterface fontForState()
        {
            dtFontInterface font = null;
            // Uses Font only when no entry exists for the state; a state explicitly set to null
            // returns null.
            if (fonts.TryGetValue(state, out font))
            {
                return font;
            }
            else
            {
                return Font;
            }
        }

        public void sizeAllTexturesRelativeToButton(float percentX = 1.0f, float percentY = 1.0f)
        {
            // Resizes every assigned state graphic, not just the visible one; unset states are
            // skipped.
            foreach (var v in graphics.Values)
            {
                if (v != null)
                {
                    v.sizeRelativeToParent(percentX, percentY);
                }
            }
        }

        public casSound getSound(ButtonState state, ButtonStateTransition transition)
        {
            // Returns null when either the state or the transition has no sound, which playSound
            // treats as silence.
            Dictionary<ButtonStateTransition, casSound> val;
            if (sounds.TryGetValue(state, out val))
            {
                casSound res;
                if (val.TryGetValue(transition, out res))
                {
                    return res;
                }
            }
            return null;

        }

        public void setSound(ButtonState state, ButtonStateTransition transition, casSound sound)
        {
            Dictionary<ButtonStateTransition, casSound> val;
            if (!sounds.TryGetValue(state, out val))
            {
                val = new Dictionary<ButtonStateTransition, casSound>();
                sounds[state] = val;
            }
            val[transition] = sound;
        }

        

        public virtual dtTextInterface MessageText
        {
            get { return messageText; }
            set
            {
                messageText = value;
                if (onSetMessageText != null)
                    onSetMessageText.Invoke(messageText);
            }
        }

        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> list = base.getWindowDataAttributes();
            list.AddRange(cuiFactory.makeButtonTextureList(this));
            list.Add(cuiFactory.makeButtonStateAttr(this.State));
            // A local text is stored by its displayed Value under MessageText; otherwise its
            // RawValue is stored under MessageDtText.
            if (MessageText.isLocal())
            {
                list.Add(cuiFactory.makeAttr("MessageText", MessageText.Value));
            }
            else
            {
                list.Add(cuiFactory.makeAttr("MessageDtText", MessageText.RawValue));
            }
            return list;
        }

        public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            base.setWindowDataAttributes(attributes);
            foreach (cuiAttributePair pair in attributes)
            {

                // Keys named exactly after a ButtonState, such as Hover, carry a graphic resource;
                // the first matching state ends the inner loop.
                foreach (ButtonState state in Enum.GetValues(typeof(ButtonState)))
                {
                    if (state.ToString() == pair.Key)
                    {
                        if (getGraphic(state) == null)
                        {
                            // The value is first tried as a text key in the text manager; an empty
                            // result means it is used directly as the resource path.
                            string dtValue = dtManager.getDTManager().getTextValue(pair.value);
                            if (pair.value == "Autopilot")
                            {
                                Debug.Log(pair.value);
                                Debug.Log(dtValue);
                            }
                            if (dtValue == string.Empty)
                            {
                                dtValue = pair.value;
                            }
                            // New graphics are created without a parent and adopted by setGraphic,
                            // then sized to fill the button.
                            setGraphic(state, cuiGraphicControl.makeGraphicControl(null, dtValue, Name + "_" + state.ToString()));
                            getGraphic(state).sizeRelativeToParent(1.0f, 1.0f);
                        }
                        else
                        {
                            // An existing graphic keeps its window and only changes its resource
                            // path, using the raw value without the text lookup.
                            getGraphic(state).setResourcePath(pair.Value);
                        }
                        break;
                    }
                }
                if (pair.Key == "State")
                {
                    // Enum.Parse is case-sensitive here and throws for a name that is not a
                    // ButtonState.
                    State = (ButtonState)Enum.Parse(typeof(ButtonState), pair.Value);
                }
                if (pair.Key == "MessageDtText")
                {
                    // An empty MessageDtText leaves the current message text unchanged.
                    if(pair.Value != string.Empty)
                    {
                        dtTextInterface txt = dtManager.getDTManager().getText(pair.Value);
                        // A key the manager does not know yet still becomes a managed text built
                        // from that key.
                        if (txt == null)
                        {
                            txt = dtText.makeText(dtManager.getDTManager(), pair.Value, string.Empty);
                        }
                        MessageText = txt;
                    }
                    
                }
                else if (pair.Key == "MessageText")
                {
                    // MessageText values become local texts holding the string as given.
                    MessageText = dtText.makeText(null, string.Empty, pair.Value);
                }
            }
        }



        //following methods are for setting stuff after initial creation
        public Defines.OnButtonEvent OnClickDelegate
        {
            // Setter-only: each assignment adds another handler instead of replacing earlier ones,
            // so assigning twice calls both.
            set
            {
                this.onClickDelegate += value;
            }
        }

        //to be called by derived types
        protected void sendOnClickDelegate()
        {
            // Lets subclasses raise the click delegate without going through clicked(), so no
            // state change, sound or event queueing happens.
            if (this.onClickDelegate != null)
                this.onClickDelegate(this);
        }



        public Defines.OnButtonEvent OnReleaseDelegate
        {
            set
            {
                this.onReleaseDelegate += value;
            }
        }

        protected void sendOnReleaseDelegate()
        {
            if (this.onReleaseDelegate != null)
                this.onReleaseDelegate(this);
        }

        public Defines.OnButtonEvent OnHoverDelegate
        {
            set
            {
                this.onHoverDelegate += value;
            }
        }

        protected void sendOnHoverDelegate()
        {
            if (this.onHoverDelegate != null)
                this.onHoverDelegate(this);
        }

        public Defines.OnButtonEvent OnFocusDelegate
        {
            set
            {
                this.onFocusDelegate += value;
            }
        }

        public Defines.OnButtonEvent OnExitHoverDelegate
        {
            set
            {
                this.onExitHoverDelegate += value;
            }
        }

        protected void sendOnExitHoverDelegate()
        {
            if (this.onExitHoverDelegate != null)
                this.onExitHoverDelegate(this);
        }
    }
}
