using Castle;
using Castle.Units;

namespace Castle.Operators
{
    /// <summary>
    /// Operates on a cuiMouseEvent with a .valid that determines if the mouse
    /// is over a cuiTextControl. Then a cuiTextControl will be the target with
    /// .create.
    /// </summary>
    public class EditValueOperator : Operator, WindowOperator
    {
        string originalRawValue;

        protected cuiMouseEvent ev;
        protected cuiTextControl textControl;
        cuiWindow topWindow = null;

        public EditValueOperator()
        {
        }

        /// <summary>
        /// A constructor to be used by .create calls.
        /// </summary>
        public EditValueOperator(cuiMouseEvent ev, cuiTextControl textControl)
        {
            this.ev = ev;
            this.textControl = textControl;
        }

        /// <summary>
        /// Determines if Operator can be applied to a cuiMouseEvent.
        /// </summary>
        public bool valid(cuiInputEvent ev)
        {
            if (ev is cuiMouseEvent)
            {
                cuiMouseEvent mEv = (cuiMouseEvent)ev;
                cuiWindow w = cuiWindowManager_Unity.get().getTopWindow().getWindowByFocus(mEv.Pos);
                return valid(ev, w);
            }
            return false;
        }

        /// <summary>
        /// Determines if Operator can be applied to the given cuiWindow.
        /// </summary>
        public bool valid(cuiInputEvent ev, cuiWindow window)
        {
            if (window is cuiTextControl)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create a new EditValueOperator that handles cuiWindows that have a
        /// cuiTextControl and a cuiMouseEvent.
        /// </summary>
        public Operator create(cuiInputEvent ev)
        {
            if (ev is cuiMouseEvent)
            {
                cuiMouseEvent mEv = (cuiMouseEvent)ev;
                cuiWindow w = cuiWindowManager_Unity.get().getTopWindow().getWindowByFocus(mEv.Pos);
                return create(ev, w);
            }
            return null;
        }

        /// <summary>
        /// A window operator adds a few additional calls to only handle windows that can be operated
        /// upon in a certain way.
        /// </summary>
        public WindowOperator create(cuiInputEvent ev, cuiWindow target)
        {
            if ((ev is cuiMouseEvent) && (target is cuiTextControl))
            {
                return (new EditValueOperator((cuiMouseEvent)ev, (cuiTextControl)target));
            }
            return null;
        }

        /// <summary>
        /// The gui name used for this Operator.
        /// </summary>
        public string Title {
            get
            {
                return ("Edit Value");
            }
        }

        /// <summary>
        /// Begins the operator action when activated by the Context Menu.
        /// </summary>
        public void begin()
        {
            if (topWindow == null)
            {
                topWindow = cuiWindow.makeWindow(null, Title);
                topWindow.Size = new Vector2i(250, 150);
                topWindow.Pos = new Vector2i(ev.Pos);
                topWindow.Background = cuiTexturedWindow.makeTexturedWindow(topWindow, "CastleResources/Textures/shadeBackground");
                topWindow.Background.sizeRelativeToParent(1.0f, 1.0f);

                cuiButton doneButton = cuiButton.makeButton(topWindow, string.Empty, "Done.Button");
                doneButton.Value = "Done";
                doneButton.Font = dtManager.getDTManager().getFont("DefaultFont");
                doneButton.Size = new Vector2i(70, 25);
                doneButton.Pos = topWindow.Size - doneButton.Size;
                doneButton.onClickDelegate += new Defines.OnButtonEvent(onDoneClick);

                cuiTextArea ta = cuiTextArea.makeTextArea(topWindow);
                ta.Size = new Vector2i(topWindow.Size.x, topWindow.Size.y - doneButton.Size.y);
                ta.Pos = topWindow.Size - topWindow.Size;
                ta.Text = textControl.Text;

                originalRawValue = textControl.Text.RawValue;
            }

            topWindow.Show = true;
            topWindow.Parent = cuiWindowManager_Unity.get().getTopWindow();
        }

        protected void onDoneClick(cuiButton sender)
        {
            end();
        }

        /// <summary>
        /// Closes Operator gui window.
        /// </summary>
        public void end()
        {
            if (originalRawValue != textControl.Text.RawValue)
            {
                string description = "WindowName:[" + textControl.Name + "]  dt.UID:[" + textControl.Text.getUID() + "]  OriginalRawValue:[" + originalRawValue + "]";
                cmManager.AddEvent("EditValueOperation",
                                    cmEvent.EventClass.EDIT_COMMENT,
                                    cmEvent.EventPriority.HIGH,
                                    cmEvent.EventInstance.INSTANCE,
                                    description,
                                    textControl.Text.RawValue);
            }

            this.topWindow.Show = false;
            this.topWindow.Parent = null;
            this.topWindow.destroy();
            this.topWindow = null;
        }
    }
}
