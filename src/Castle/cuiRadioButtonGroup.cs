/*
 * Groups radio buttons that are added as subwindows, tracks which one is selected and mirrors the
 * selected button's message into a shared text value. addSubWindow registers each cuiRadioButton
 * in an ordered list. It also hooks the button's click delegate to handleButtonClick and its state
 * validator to validateClick. That list order gives the index used by getButton and passed to
 * onButtonEvent. The selection mode decides whether pressing one button releases the others and
 * whether a pressed button may be released.
 */
using System;
using System.Collections.Generic;

namespace Castle
{
	public class cuiRadioButtonGroup : cuiWindow, cuiRadioButtonGroupInterface
	{
        protected cuiRadioButton currentSelection;
        protected dtTextInterface currentSelectionMessage;
        protected List<cuiRadioButton> radioButtonWindows = new List<cuiRadioButton>();

        protected cuiRadioButtonGroup(cuiWindow parent, String uid, String name) : base(parent, name) 
        {
            // An empty uid gives a local text with no manager; any other uid, null included,
            // creates the text through the shared dtManager.
            if (uid == String.Empty)
            {
                CurrentSelectionMessage = dtText.makeText(null, String.Empty, String.Empty);
            }
            else
            {
                CurrentSelectionMessage = dtText.makeText(dtManager.getDTManager(), uid, String.Empty);
            }
        }

        public enum SelectionOptions
        {
            MutuallyExclusive,
            MutuallyExclusive_PreventRelease,
            Checkbox
        }
        SelectionOptions selectionOption = SelectionOptions.MutuallyExclusive;
        public event Defines.OnRadioButtonEvent onButtonEvent;

        public static cuiRadioButtonGroup makeRadioButtonGroup(cuiWindow parent, String uid = "", String name = "")
        {
            cuiRadioButtonGroup window = null;

            // Only the CASTLE setting builds this class directly; every other setting is handed to
            // the Unity3D factory.
            if (Defines.UseCastleImpl == Defines.CastleImplementation.CASTLE)
            {
                window = new cuiRadioButtonGroup(parent, uid, name);
            }
            else
            {
                window = cuiRadioButtonGroup_Unity3D.makeRadioButtonGroup_Unity3D(parent, uid, name);
            }

            return window;
        }

        // accessors
        public cuiRadioButtonGroup.SelectionOptions SelectionOption
        {
            set
            {
                if(selectionOption != value)
                {
                    selectionOption = value;
                    // Only a change into MutuallyExclusive releases buttons here: every button
                    // except CurrentSelection is released, or every button if nothing is selected.
                    // Changes into the other modes leave button states alone.
                    if(selectionOption == SelectionOptions.MutuallyExclusive)
                    {
                        // release all non-selected buttons
                        foreach(cuiRadioButton button in radioButtonWindows)
                        {
                            if(CurrentSelection != button)
                            {
                                // release this button
                                button.release();
                            }
                        }
                    }
                }
            }
            get { return selectionOption; }
        }

        public String CurrentMessage
        {
            get
            {
                if(CurrentSelectionMessage != null)
                {
                    return CurrentSelectionMessage.Value;
                }
                return String.Empty;
            }
        }

		public cuiRadioButton CurrentSelection { 
			set 
			{ 
				// A value not in the group's list, null included, is ignored, so the selection and
				// the message stay as they were.
				if(radioButtonWindows.Contains(value))
				{
					// A button that is already Depressed is neither clicked again nor causes the
					// others to be released; only the stored selection and message update.
					if(value.State != cuiButton.ButtonState.Depressed)
					{
						value.click();
						// in the mutually exclusive modes, release the other buttons
						foreach(cuiRadioButton offButton in radioButtonWindows)
						{
							if(offButton != value && SelectionOption != SelectionOptions.Checkbox)
							{
								offButton.release();
							}
						}
					}
					currentSelection = value; 
					if(CurrentSelectionMessage != null && currentSelection != null)
					{
						// Local text is copied by value; otherwise the stored value is an alias
						// made from the button's MessageText.
						if(currentSelection.MessageText.isLocal())
						{
							CurrentSelectionMessage.RawValue = currentSelection.MessageText.Value;
						}
						else
						{
							CurrentSelectionMessage.RawValue = dtTextAlias.makeAlias(currentSelection.MessageText);
						}
					}
				}
			}
			get { return currentSelection; }
		}

        public dtTextInterface CurrentSelectionMessage
        {
            get { return currentSelectionMessage; }
            set 
            { 
                currentSelectionMessage = value;
                // Assigning a new message object fills it at once from the current selection, if
                // there is one, so it reflects a selection made earlier.
                if (currentSelectionMessage != null && currentSelection != null)
                {
                    if (currentSelection.Text.isLocal())
                    {
                        currentSelectionMessage.RawValue = currentSelection.MessageText.Value;
                    }
                    else
                    {
                        currentSelectionMessage.RawValue = dtTextAlias.makeAlias(currentSelection.MessageText);
                    }
                }
            }
        }

        public List<cuiRadioButton> RadioButtonWindows
        {
            get
            {
                return radioButtonWindows;
            }
        }
        // end accessors

        // callbacks
        private void handleButtonClick(cuiButton buttonSender)
        {
            cuiRadioButton button = (cuiRadioButton)buttonSender;

            // Position in radioButtonWindows, which is the addSubWindow insertion order; -1 if the
            // sender is not in the list.
            int buttonNumber = radioButtonWindows.IndexOf(button);
            if ((SelectionOption == SelectionOptions.MutuallyExclusive) || (SelectionOption == SelectionOptions.MutuallyExclusive_PreventRelease))
            {
                // Others are released only when the clicked button ended up Depressed, so a click
                // that leaves it Normal does not touch the rest.
                if (button.State == cuiButton.ButtonState.Depressed)
                {
                    // release other buttons
                    foreach (cuiRadioButton offButton in radioButtonWindows)
                    {
                        if (button != offButton)
                        {
                            // release this button
                            offButton.release();
                        }
                    }
                }
            }
            // Going through the property updates CurrentSelectionMessage from the clicked button
            // before listeners are told.
            CurrentSelection = button;
            if(onButtonEvent != null)
            {
                onButtonEvent(this, button, buttonNumber);
            }
        }

        private bool validateClick(cuiRadioButton sender, cuiButton.ButtonState state)
        {
            // Vetoes only a move to Normal, and only in MutuallyExclusive_PreventRelease. For
            // example, a request to return to Normal in that mode gives false, while the same
            // request in Checkbox mode gives true.
            return state != cuiButton.ButtonState.Normal || (SelectionOption != SelectionOptions.MutuallyExclusive_PreventRelease);
        }
        // end callbacks

        // button handling
        public override bool addSubWindow(cuiWindow window)
        {
            // Tracking and hooking happen only after the base class accepts the window; subwindows
            // that are not radio buttons are added without either.
            if (base.addSubWindow(window))
            {
                if (window is cuiRadioButton)
                {
                    cuiRadioButton thisButton = (cuiRadioButton)window;
                    radioButtonWindows.Add(thisButton);
                    thisButton.onClickDelegate += new Defines.OnButtonEvent(handleButtonClick);
                    thisButton.ValidateNextStateSource = new Defines.ValidateRadioStateSource(validateClick);
                }

                return true;
            }
            return false;
        }

        public override bool removeSubWindow(cuiWindow window)
        {
            if (base.removeSubWindow(window))
            {
                if (window is cuiRadioButton)
                {
                    cuiRadioButton thisButton = (cuiRadioButton)window;
                    radioButtonWindows.Remove(thisButton);
                    // Removal with a freshly made delegate works because delegates compare equal
                    // by target and method.
                    thisButton.onClickDelegate -= new Defines.OnButtonEvent(handleButtonClick);
                    thisButton.ValidateNextStateSource -= new Defines.ValidateRadioStateSource(validateClick);
                }
                return true;
            }
            return false;
        }

        public cuiRadioButton getButton(int button)
        {
            // The index follows addSubWindow order; an out-of-range index throws instead of
            // returning null.
            return radioButtonWindows[button];
        }
        // end button handling

        // Persistence
        public override Type getUnityType()
        {
            return this.GetType();
        }

        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> attributeList = base.getWindowDataAttributes();
            // Local text is saved as its plain value, and shared text through its dtText
            // reference.
            if (CurrentSelectionMessage != null)
            {
                if (CurrentSelectionMessage.isLocal())
                {
                    attributeList.Add(cuiFactory.makeTextAttr(CurrentSelectionMessage.Value));
                }
                else
                {
                    attributeList.Add(cuiFactory.makeDTTextAttr(CurrentSelectionMessage));
                }
            }
            // selection option
            attributeList.Add(new cuiAttributePair("SelectionOptions", SelectionOption.ToString()));
            return attributeList;
        }

        public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            base.setWindowDataAttributes(attributes);
            foreach (cuiAttributePair attr in attributes)
            {
                if (attr.Key == "SelectionOptions")
                {
                    // The saved enum name is parsed back, and an unknown name makes Enum.Parse
                    // throw. Assignment goes through the property, so a change into
                    // MutuallyExclusive releases any buttons already in the group.
                    SelectionOption = (SelectionOptions)Enum.Parse(typeof(SelectionOptions), attr.Value);
                }
                else if (attr.Key == "dtText" && attr.Value != String.Empty)
                {
                    // make a dtText
                    dtTextInterface uidValue = dtManager.getDTManager().getText(attr.Value);
                    // An existing text with this uid is reused; a new one is created only when the
                    // manager has none.
                    if (uidValue == null)
                    {
                        uidValue = dtText.makeText(dtManager.getDTManager(), attr.Value);
                    }
                    CurrentSelectionMessage = uidValue;
                }
            }
        }
        // end Persistence
	}
}
