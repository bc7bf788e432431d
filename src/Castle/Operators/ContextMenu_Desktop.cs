/*
 * Shows the context menu as a window of buttons when mouse button 1 is pressed. One press builds
 * the window with a button for each registered operator whose valid accepts the event; a press
 * while the window is open closes it instead. Clicking a button tears the window down and starts
 * the matching operator through ContextMenu.beginOperator, passing the button's label and the
 * event that opened the menu.
 */
using Castle.Units;
namespace Castle.Operators
{
    public class ContextMenu_Desktop : ContextMenu
    {
        cuiWindow topWindow = null;
        cuiMouseEvent ev;

        public ContextMenu_Desktop()
        {
            cuiWindowManager_Unity.get().OnMouseEvent += new Defines.MouseEventDelegate(onMouse);
        }

        protected void onMouse(cuiMouseEvent ev)
        {
            if (ev.isButton(1, cuiMouseEvent.MouseState.PRESS))
            {
                if (topWindow != null)
                {
                    closeAll();
                    return;
                }

                topWindow = cuiWindow.makeWindow(null);
                topWindow.Name = "Context Window";
                topWindow.Background = cuiTexturedWindow.makeTexturedWindow(topWindow, "CastleResources/Textures/shadeBackground");
                topWindow.Background.sizeRelativeToParent(1.0f, 1.0f);
                // Kept so onOperationSelect can start the operator with the press that opened the
                // menu rather than the later click.
                this.ev = ev;
                int y = 0;
                foreach (Operator op in operatorList)
                {
                    if (op.valid(ev))
                    {
                        cuiButton b = cuiButton.makeButton(topWindow);
                        b.Value = op.Title;
                        // Buttons stack 25 pixels apart in the order the operators were added, and
                        // only valid operators advance y, so the third valid one sits at (0, 50).
                        b.Pos = new Vector2i(0, y*25);
                        b.Size = new Vector2i(200, 25);
                        b.onClickDelegate += new Defines.OnButtonEvent(onOperationSelect);
                        ++y;
                    }
                }
                topWindow.Show = true;
                topWindow.Pos = ev.Pos;
                topWindow.Parent = cuiWindowManager_Unity.get().getTopWindow();
            }
        }

        protected override void _addOperator(Operator oper)
        {
            base._addOperator(oper);
        }

        protected void onOperationSelect(cuiButton sender)
        {
            topWindow.Show = false;
            topWindow.Parent = null;
            topWindow.destroy();
            topWindow = null;
            // The label was set from op.Title, so looking up the title finds the operator that
            // made this button.
            ContextMenu.beginOperator(sender.Value, this.ev);
        }

        protected override void closeAll()
        {
            topWindow.Show = false;
            topWindow.Parent = null;

            topWindow = null;
        }
    }
}
