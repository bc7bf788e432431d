/*
 * Builds a fixed 400 by 350 message dialog with a label and one or two buttons chosen by
 * DialogType. Button clicks are routed to onButtonA or onButtonB, which turn them into a
 * DialogResponse and pass it to the onDialogClose handlers. The dialog does not hide or remove
 * itself; closing is left to those handlers.
 */
namespace Castle
{
    using UnityEngine;

    public class cuiDialog : cuiWindow
    {
        protected cuiLabel label;
        protected cuiButton aButton;
        protected cuiButton bButton;
        protected DialogType type;

        public event Defines.OnDialogEvent onDialogClose;

        protected cuiDialog(cuiWindow parent, dtTextInterface text, DialogType type, string name) : base(parent, name)
        {
            // Position and size are fixed at construction, so callers reposition the dialog
            // afterwards if needed.
            this.Pos = new Units.Vector2i(400, 350);
            this.Size = new Units.Vector2i(400, 350);
            this.label = cuiLabel.makeLabel(this, text);
            // The label takes the top 300 pixels, leaving a 50-pixel strip for the buttons at y
            // 300.
            this.label.Size = new Units.Vector2i(400, 300);
            createButtons(type);
        }

        public enum DialogType
        {
            YES_NO,
            OK,
            OK_CANCEL
        }

        /// <summary>
        /// YES and OK share 0, and NO and CANCEL share 1, so handlers cannot tell OK from YES or
        /// CANCEL from NO by value.
        /// </summary>
        public enum DialogResponse
        {
            YES,
            OK = 0,
            NO,
            CANCEL = 1
        }

        public static cuiDialog makeDialog(cuiWindow parent, dtTextInterface text, DialogType type, string name = "")
        {
            cuiDialog dialog = new cuiDialog(parent, text, type, name);

            return dialog;
        }

        public static cuiDialog makeDialog(cuiWindow parent, string val, DialogType type, string name = "")
        {
            // The string is placed in the RawValue of a new text rather than in its displayed
            // value.
            dtTextInterface text = dtText.makeText(null, string.Empty, string.Empty);
            text.RawValue = val;

            return makeDialog(parent, text, type, name);
        }

        private void createButtons(DialogType type)
        {
            this.type = type;
            if (type == DialogType.OK)
            {
                // The single OK button is sized but never positioned, so it stays at its default
                // position.
                aButton = cuiButton.makeButton(this, "Ok");
                aButton.Size = new Units.Vector2i(100, 50);
                aButton.OnClickDelegate = this.onButtonA;

            }
            else
            {
                if (type == DialogType.OK_CANCEL)
                {
                    aButton = cuiButton.makeButton(this, "Ok");
                    bButton = cuiButton.makeButton(this, "Cancel");
                    aButton.OnClickDelegate = this.onButtonA;
                    bButton.OnClickDelegate = this.onButtonB;

                }
                else if (type == DialogType.YES_NO)
                {
                    aButton = cuiButton.makeButton(this, "Yes");
                    bButton = cuiButton.makeButton(this, "No");
                    aButton.OnClickDelegate = this.onButtonA;
                    bButton.OnClickDelegate = this.onButtonB;
                }

                // With the 400-pixel dialog width, button B at x 300 and 100 wide ends exactly at
                // the right edge.
                aButton.Size = new Units.Vector2i(100, 50);
                bButton.Size = new Units.Vector2i(100, 50);

                aButton.Pos = new Units.Vector2i(0, 300);
                bButton.Pos = new Units.Vector2i(300, 300);
            }
        }

        private void onButtonA(cuiButton sender)
        {
            // Every branch yields YES, which equals OK, so button A always reports 0.
            DialogResponse response = DialogResponse.YES;
            if (type == DialogType.OK_CANCEL)
            {
                response = DialogResponse.YES;
            }
            else if (type == DialogType.YES_NO)
            {
                response = DialogResponse.YES;
            }
            if (onDialogClose != null)
                onDialogClose.Invoke(this, response);
        }

        private void onButtonB(cuiButton sender)
        {
            // Every branch yields NO, which equals CANCEL, so button B always reports 1.
            DialogResponse response = DialogResponse.NO;
            
            if (type == DialogType.YES_NO)
            {
                response = DialogResponse.NO;
            }

            if (onDialogClose != null)
                onDialogClose.Invoke(this, response);
        }

        public Defines.OnDialogEvent OnDialogClose
        {
            // Adds a handler; earlier ones stay subscribed.
            set
            {
                this.onDialogClose += value;
            }
        }
    }
}
