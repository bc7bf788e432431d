/*
 * A radio-style button that moves between the Normal, Hover and Depressed states, created through
 * static factories that pick a concrete subclass from Defines.UseCastleImpl. User clicks go
 * through clicked and released. These honour ReadOnly, ask the validation delegate before any
 * state change, and wrap the change with exit and enter sounds and the matching delegate. The
 * State setter records the prior state on every real change. exitHover uses that record to restore
 * the state, and isDown uses it to count hovering over a pressed button as down. ReadOnly and
 * ShowValueLabel are saved and loaded through the window data attribute lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Castle {
	/**
	 *	\ingroup dungeontools
	 */
	public class cuiRadioButton : cuiButton {
		#region vars

        /// <summary>
        /// Holds the state before the most recent change; only the State setter writes it, and only
        /// when the new value differs.
        /// </summary>
        private ButtonState previousState;

		/// <summary>
		/// When null, ValidateNextStateSource falls back to autovalidate.
		/// </summary>
		protected Defines.ValidateRadioStateSource validateNextStateSource;

		/// <summary>
		/// When true, clicked and released do nothing and autovalidate rejects every state, but
		/// click and release still change the state.
		/// </summary>
		public bool ReadOnly;

        private bool showValueLabel;

		#endregion

		#region constructors

		protected cuiRadioButton(cuiWindow parent, string name) : base(parent, name) { }
		protected cuiRadioButton(cuiWindow parent, string val, string name) : base(parent, val, name) { }
		protected cuiRadioButton(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name) { }
		/// <summary>
		/// Returns null when UseCastleImpl is neither UNITY nor UNITY3D.
		/// </summary>
		public static cuiRadioButton makeRadioButton(cuiWindow parent, string val = "", string name = "") {

			cuiRadioButton newCheck = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				newCheck = cuiRadioButton_Unity.makeRadioButton_Unity(parent, val, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				newCheck = cuiRadioButton_Unity3D.makeRadioButton_Unity3D(parent, val, name);
			}
			
			return newCheck;
		}
		/// <summary>
		/// Same dispatch as the string overload, so it also returns null for any other
		/// implementation.
		/// </summary>
		public static cuiRadioButton makeRadioButton(cuiWindow parent, dtTextInterface text, string name = "") {
			cuiRadioButton newCheck = null;
			if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
				newCheck = cuiRadioButton_Unity.makeRadioButton_Unity(parent, text, name);
			} else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
				newCheck = cuiRadioButton_Unity3D.makeRadioButton_Unity3D(parent, text, name);
			}
			
			return newCheck;
		}

		#endregion

        #region impl

		/**
		 *	\brief	cause the button to be released
		 */
		public void release() {
			// A Disabled button is left as it is; otherwise the state is set directly, with no
			// validation, sound or delegate.
			if (State != ButtonState.Disabled) {
				gotoNormal();
			}
		}

		/**
		 *	\brief	cause the control to depress
		 */
		public void click() {
			if (State != ButtonState.Disabled) {
                gotoDepressed();
			}
		}

        /**
         *	\brief	depress
         */
        protected override void clicked() {
            if (!ReadOnly) {
                // A click on an already depressed button is ignored, so the event, sounds and
                // click delegate fire once per press.
                if (State != ButtonState.Depressed) {
                    if (ValidateNextStateSource(this, ButtonState.Depressed)) {
                        cmManager.get().addEvent(cmEvent.makeEvent(textValue.getUID(), cmEvent.EventClass.USER_ACTION, cmEvent.EventPriority.VERBOSE, cmEvent.EventInstance.INSTANCE, "cuiRadioButton.clicked", Value, cmEvent.EventAccess.PUBLIC));                        
                        // The exit sound uses the old state and the enter sound uses the new one,
                        // and the click delegate runs in between, when State is already Depressed.
                        playSound(State, ButtonStateTransition.Exit);
                        gotoDepressed();
                        sendOnClickDelegate();
                        playSound(State, ButtonStateTransition.Enter);
                        WindowManager.setWindowFocus(this);
                    }
                }
            }
        }

        /**
         *	\brief	undo the button press
         */
        protected override void released() {
            if (!ReadOnly) {
                // Only a Depressed button can be released; a Hover state whose previous state is
                // Depressed does not qualify.
                if (State == ButtonState.Depressed) {
                    if (ValidateNextStateSource(this, ButtonState.Normal)) {
                        playSound(State, ButtonStateTransition.Exit);
                        gotoNormal();
                        sendOnReleaseDelegate();
                        playSound(State, ButtonStateTransition.Enter);
                        WindowManager.setWindowFocus(this);
                    }
                }
            }
        }

        /**
         *	\brief	goto the depressed state
         */
		protected void gotoDepressed() {
			State = ButtonState.Depressed;
		}

        /**
         *	\brief	goto the normal state
         */
        protected void gotoNormal() {
			State = ButtonState.Normal;
		}

        /// <see cref="cuiButton.updateGraphicByState"/>
        protected override void updateGraphicByState() {
            // A Disabled button skips the background swap and keeps its current graphic.
            if (State != ButtonState.Disabled) {
                if (currentBackground != null) currentBackground.Show = false;

                cuiGraphicControl newg = null;
                // With no entry for State, the old background stays hidden and remains current;
                // with a null entry, the Normal graphic is used instead. Only cuiAnchoredWindow
                // graphics are made visible.
                if (graphics.TryGetValue(State, out newg)) {
                    if (newg == null) graphics.TryGetValue(ButtonState.Normal, out newg);
                    if (newg != null && newg is cuiAnchoredWindow) newg.Show = true;
                    currentBackground = newg;
                }
            }
        }

        #endregion

        #region hover handler

        protected override void enterHover() {
            // Hover is entered only from Normal, so a depressed button stays Depressed under the
            // pointer.
            if (State == ButtonState.Normal) {
                playSound(State, ButtonStateTransition.Exit);
                State = ButtonState.Hover;
                sendOnHoverDelegate();
                playSound(State, ButtonStateTransition.Enter);
            }
        }

        protected override void exitHover() {
            if (State == ButtonState.Hover) {
                playSound(State, ButtonStateTransition.Exit);
                // Goes back to the state held before Hover, for example Normal after enterHover.
                State = PreviousState;
                sendOnExitHoverDelegate();
                playSound(State, ButtonStateTransition.Enter);
            }
        }
        #endregion

        /// <see cref="cuiButton.State"/>
        public override ButtonState State {
            get { return base.State; }
            set {
                // Writing the same value leaves previousState alone, so the sequence Normal,
                // Hover, Hover keeps PreviousState as Normal.
                if (State != value) {
                    previousState = State; // track even if validation fails, other detritus may have already registered
                }
                base.State = value;
            }
        }

        public ButtonState PreviousState {
            get { return previousState; }
        }

        public bool isDown() {
            // For example, State Hover with PreviousState Depressed counts as down.
            return State == ButtonState.Depressed || (PreviousState == ButtonState.Depressed && State == ButtonState.Hover);
        }

        /// <see cref="cuiButton.onWindowShow"/>
        protected override void onWindowShow(cuiWindow sender, bool goShow) {
            // Hiding a hovered button runs exitHover so it does not stay in Hover; showing it
            // changes nothing.
            if (goShow == false) {
                if (State == ButtonState.Hover) {
                    exitHover();
                }
            }
        }

        /// <summary>
        /// Auto-validate that will always permit operations on this radio button when it isn't readonly.
        /// </summary>
        private bool autovalidate(cuiRadioButton sender, ButtonState state) {
		    // Ignores both sender and state, and decides by ReadOnly alone.
		    return !ReadOnly;
		}

        /// <see cref="cuiButton.getWindowDataAttributes"/>
        public override List<cuiAttributePair> getWindowDataAttributes() {
            List<cuiAttributePair> l = base.getWindowDataAttributes();

            // These are appended after the base attributes, and their keys must match the ones
            // parsed in setWindowDataAttributes.
            l.Add(cuiFactory.makeReadOnlyAttr(ReadOnly));
            l.Add(cuiFactory.makeShowValueLabelAttr(ShowValueLabel));

            return l;
        }

        /// <see cref="cuiButton.setWindowDataAttributes"/>
        public override void setWindowDataAttributes(List<cuiAttributePair> attributes) {
            base.setWindowDataAttributes(attributes);
            // The base attributes are applied first. Unknown keys are skipped, and if a key
            // appears twice, the last value wins.
            foreach (cuiAttributePair a in attributes) {
                switch (a.Key) {
                    case "ReadOnly":
                        ReadOnly = cuiFactory.parseBool(a.Value);
                        break;
                    case "ShowValueLabel":
                        ShowValueLabel = cuiFactory.parseBool(a.Value);
                        break;
                }
            }
        }

		/**
		 *	\brief	set the event to use when deciding whether to accept the next state for this box
		 */
		public Defines.ValidateRadioStateSource ValidateNextStateSource {
			get {
				// Returns autovalidate when no delegate is set, so assigning null restores the
				// default check.
				if (validateNextStateSource == null) return autovalidate;
				else return validateNextStateSource;
			}
			set { validateNextStateSource = value; }
		}
        
        /// <summary>
        ///	\brief	whether or not the value label should be displayed
        /// </summary>
        public virtual bool ShowValueLabel {
            get { return showValueLabel; }
            set { showValueLabel = value; }
        }
	}
}
