/*
 * Base for controls that show text held in a dtTextInterface. It forwards the text's change
 * notifications as onValueChange and batches edits through the valueChanged flag. That flag makes
 * sendEvent file one event when focus is lost, the control is shown or hidden, or the text object
 * is replaced. It also measures required size through a GUIStyle built from Font, saves and loads
 * text or dtText references and fonts, and maps mouse presses to character and anchor pick events
 * through returnStringIndex.
 */
using UnityEngine;

namespace Castle
{
    public class cuiTextControl : cuiWindow
    {
        #region Construction Methods
        /// <summary>
        /// All three constructors end the same way: a text object is present, its changes are
        /// forwarded, and focus and show changes can flush pending edits.
        /// </summary>
        protected cuiTextControl(cuiWindow parent, string name) : base(parent, name)
        {
            textValue = dtText.makeText((dtManager)null, string.Empty);
            textValue.OnValueChange += valueChangedDelegate;
            //call the textControlFocusChange method when onWindowFocus event is called
            onWindowFocus += textControlFocusChange;
            onWindowShowEvent += textControlShowChange;
        }
        protected cuiTextControl(cuiWindow parent, string val, string name) : base(parent, name)
        {
            textValue = dtText.makeText((dtManager)null, string.Empty);
            textValue.RawValue = val;
            textValue.OnValueChange += valueChangedDelegate;
            onWindowFocus += textControlFocusChange;
            onWindowShowEvent += textControlShowChange;
        }
        protected cuiTextControl(cuiWindow parent, dtTextInterface text, string name) : base(parent, name)
        {
            textValue = text;
            // A null text argument is replaced by a new empty text, so textValue is set after
            // every constructor.
            if (textValue == null)
                textValue = dtText.makeText((dtManager)null, string.Empty);
            textValue.OnValueChange += valueChangedDelegate;
            onWindowFocus += textControlFocusChange;
            onWindowShowEvent += textControlShowChange;
        }
        #endregion

        //#################################################

        #region Virtual Methods for size
        public virtual int getRequiredHeight()
        {
            if (getRenderStyle() == null)
                UnityEngine.Debug.Log(ToString() + " cuiTextControl.getRequiredHeight() style==null");
            // Height is measured by the render style wrapped to the control's current width,
            // size.x, so it depends on width being set first.
            return (int)getRenderStyle().CalcHeight(new GUIContent(Value), size.x);
        }
        public virtual int getRequiredWidth()
        {
            if (getRenderStyle() == null)
                UnityEngine.Debug.Log(ToString() + " cuiTextControl.getRequiredWidth() style==null");
            float min, max;
            // Returns the minimum width the style needs for the current value, truncated to an
            // int.
            getRenderStyle().CalcMinMaxWidth(new GUIContent(Value), out min, out max);
            return (int)min;
        }
        public virtual bool Multiline { get { return true; } }

        public event Defines.BasicWindowDelegate onRequiredHeightUpdate;
        /// <summary>
        /// Lets a caller tell listeners that getRequiredHeight may now return something different.
        /// </summary>
        public void sendNewRequiredHeight()
        {
            if (onRequiredHeightUpdate != null)
                onRequiredHeightUpdate(this);
        }
        #endregion
        //#################################################

        #region Text
        //only function writes to this variable, the rest are wrappers
        protected dtTextInterface textValue;

        //set when the text was edited and the change event has not been fired yet
        protected bool valueChanged = true;

        /// <summary>
        /// Setting an equal value does nothing. A change marks the text as pending for sendEvent
        /// and raises onTextEditDelegate at once.
        /// </summary>
        public virtual string Value
        {
            set
            {
                if (textValue.Value != value)
                {
                    valueChanged = true;
                    textValue.RawValue = value;
                    //raw value so we skip the notify
                    //if this function is ever changed, sendEvent() needs to be added to Text(set)
                    textEditEvent();
                }
            }
            get
            {
                // Returns an empty string when no text object is attached.
                if (textValue != null)
                    return textValue.Value;
                return string.Empty;
            }
        }
        public virtual string DrawValue { get { return Text.DomValue; } }
        public virtual string CleanValue { get { return Value; } }
        // textChange event starter
        public event Defines.SetStringDelegate onValueChange;

        /// <summary>
        /// The order matters. The handler is detached from the old text, and pending edits are
        /// filed on the old text by sendEvent before textValue is replaced. Listeners then get the
        /// new text and the handler is attached to it.
        /// </summary>
        public virtual dtTextInterface Text
        {
            set
            {
                //we want to manage manage the event handler
                if (textValue != null)
                    textValue.OnValueChange -= valueChangedDelegate;

                //event fires!
                sendEvent();

                // The new text starts with whatever valueChanged was left at, normally false after
                // the flush above.
                textValue = value;
                if (onSetText != null)
                    onSetText(textValue);

                if (textValue != null)
                    textValue.OnValueChange += valueChangedDelegate;
            }
            get
            {
                return textValue;
            }
        }

        //handles when the text changes
        protected void valueChangedDelegate(string val)
        {
            //event fires!
            if (onValueChange != null)
                onValueChange(val);
        }

        //this alows for the classes that inherit cuiTextControl to share the same dtText instance
        public void setText(dtTextInterface text)
        {
            Text = text;
        }

        public event Defines.SetDtTextDelegate onSetText;
        #endregion
        //#################################################

        #region Font
        protected dtFontInterface font = caMaterialPool.defaultFont();
        /// <summary>
        /// Every set raises onSetFont, even with the same font.
        /// </summary>
        public virtual dtFontInterface Font
        {
            set
            {
                font = value;
                if (onSetFont != null)
                    onSetFont(font);
            }
            get { return font; }
        }
        public event Defines.SetDtFontDelegate onSetFont;

        /// <summary>
        /// Built fresh from Font on each call. A null Font gives GUIStyle.none.
        /// </summary>
        protected virtual GUIStyle getRenderStyle()
        {
            if (Font != null)
                return dtFactory.makeGUIStyle(Font);
            else
                return GUIStyle.none;
        }
        #endregion
        //#################################################

        #region Events
        //SetText Event
        public event Defines.OnTextEdit onTextEditDelegate;

        /// <summary>
        /// Set-only and adds the handler instead of replacing earlier ones.
        /// </summary>
        public Defines.OnTextEdit OnTextEditDelegate { set { onTextEditDelegate += value; } }

        //triggered when text is edited
        protected void textEditEvent()
        {
            // Passes the current Value, so handlers see the text after the edit.
            if (onTextEditDelegate != null)
                onTextEditDelegate(this, Value);
        }

        //Focused Event
        protected virtual void textControlFocusChange(cuiWindow sender, bool focused)
        {
            //send the onChange command when we lose focus
            if (!focused)
                sendEvent();
        }
        //Show Event
        protected void textControlShowChange(cuiWindow sender, bool show)
        {
            //send the onChange command when we lose focus
            sendEvent();
        }

        //fires the text event once after the value was changed
        protected void sendEvent()
        {
            // valueChanged starts true, so the first focus loss or show change files one event
            // even without an edit. After that, only edits made through Value arm it again.
            if (valueChanged)
            {
                // Runs on focus loss and on both showing and hiding, because textControlShowChange
                // ignores the show flag.
                Text.fileEvent(EventPriority);
                valueChanged = false;
            }
        }
        #endregion
        //#################################################

        #region Save methods
        public override System.Collections.Generic.List<cuiAttributePair> getWindowDataAttributes()
        {
            System.Collections.Generic.List<cuiAttributePair> childData = base.getWindowDataAttributes();
            // Local text is saved by value under Text. Shared text is saved as a dtText reference
            // so it can be looked up again on load.
            if (textValue != null)
                if (textValue.isLocal())
                    childData.Add(cuiFactory.makeTextAttr(Value));
                else
                    childData.Add(cuiFactory.makeDTTextAttr(textValue));
            if (Font != null)
                childData.Add(cuiFactory.makeFontAttr(Font));
            return childData;
        }

        public override void setWindowDataAttributes(System.Collections.Generic.List<cuiAttributePair> attributes)
        {
            base.setWindowDataAttributes(attributes);

            foreach (cuiAttributePair attr in attributes)
            {
                switch (attr.Key)
                {
                    case "Text":
                        Value = attr.Value;
                        break;
                    case "Font":
                        // A font that fails to parse leaves the current font in place.
                        if (cuiFactory.parseFont(attr.Value) != null)
                            Font = cuiFactory.parseFont(attr.Value);
                        break;

                    case "dtText":
                        // An empty key is skipped. Otherwise the managed text with that key is
                        // reused, or a new one is created under the manager and shared through
                        // setText.
                        if (attr.Value != string.Empty)
                        {
                            dtTextInterface text = dtManager.getDTManager().getText(attr.Value);
                            if (text == null)
                                text = dtText.makeText(dtManager.getDTManager(), attr.Value);
                            setText(text);
                        }
                        break;
                }
            }
        }
        #endregion
        //#################################################

        #region Caret Position
        public virtual int CursorPosition { get { return 0; } set { } }
        /// <summary>
        /// The base control has no caret. Position reads as 0 and ignores writes, and these virtual
        /// members exist for editable subclasses to override.
        /// </summary>
        public virtual event Defines.BasicWindowDelegate onCursorPositionChange;

        public virtual bool ShowCursor { get {return false; } }
        public virtual event Defines.OnWindowShow onCursorShowChange;
        #endregion
        //#################################################

        #region Text Event
        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            // Only an unused left-button press inside the control is handled, and this override
            // does not pass the event on to the base.
            if (!mouseEvent.Used && containsScreenPos(mouseEvent.Pos) && mouseEvent.isButton(0, cuiMouseEvent.MouseState.PRESS))
            {
                // The base returnStringIndex always answers 0, and -1 means the press hit no
                // character.
                int strIndex = returnStringIndex(mouseEvent.Pos);

                // The anchor events fire before the character pick event, and both can fire for
                // one press.
                if (strIndex != -1)
                {
                    //THIS FOR DETECTION OF DOM ANCHORS.
                    string anchorTxt;
                    bool anchorHit = doesHitAnchor(strIndex, out anchorTxt);
                    if (anchorHit)
                    {
                        if (onAnchorPick != null)
                            onAnchorPick(this, strIndex, anchorTxt);
                        if (onAllAnchorPick != null)
                            onAllAnchorPick(this, strIndex, anchorTxt);
                    }

                    try
                    {
                        // Spaces are not reported. An index beyond the string throws inside the
                        // try and is ignored, so no pick fires.
                        if (Value[strIndex] != ' ')
                        {
                            if (onTextPick != null)
                                onTextPick(this, strIndex, Value[strIndex].ToString());
                        }
                    }
                    catch
                    { }

                    //it makes sense to also set the window focus, but perhaps this isn't 
                    //the behavior everyone wants.
                    if (windowManager != null)
                        windowManager.setWindowFocus(this);
                }
            }
        }

        /// <summary>
        /// Returns true only when the DOM node at the index has a non-empty anchor. The anchor text
        /// is returned through the out parameter.
        /// </summary>
        private bool doesHitAnchor(int index, out string anchor)
        {
            anchor = string.Empty;
            if (Text != null && Text.Dom != null)
            {
                TextDOM.TextNode node = Text.Dom.getNodeAtIndex(index);
                if (node != null)
                    anchor = node.anchor;
            }
            return anchor != string.Empty;
        }

        public event Defines.TextPickDelegate onTextPick;

        //these event handlers may contain anchor data
        public event Defines.TextPickDelegate onAnchorPick;
        /// <summary>
        /// Static, so a subscriber hears anchor picks from every text control, not only one
        /// instance.
        /// </summary>
        public static event Defines.TextPickDelegate onAllAnchorPick;
        #endregion //#################################################

        #region Text Index
        //returns the associated string index for the passed in cuiPosition
        protected virtual int returnStringIndex(Castle.Units.Vector2i screenPt)
        {
            // Subclasses that know their layout override this. The base maps every point to the
            // first character.
            return 0;
        }
        #endregion
    }
}
