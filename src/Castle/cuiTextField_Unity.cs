/*
 * Draws a single-line text field as a Unity label with a cursor mark and maps mouse presses to
 * cursor positions. Text editing is left to the base class; this code supplies sizing from the
 * render style, the drawing, and click handling that takes focus before other handlers see the
 * press.
 */
namespace Castle
{
	using UnityEngine;
    public class cuiTextField_Unity : cuiTextField
    {
        protected bool drawCursor = true;
        UnityEngine.GUIStyle defaultRenderStyle = GUIStyle.none;

        private System.Guid guid = System.Guid.NewGuid();

        private Vector2 scrollPosition = new Vector2(0,0);

        protected cuiTextField_Unity(cuiWindow parent, string name)
            : base(parent, name)
        {
            multiline = false;
        }
        protected cuiTextField_Unity(cuiWindow parent, string val, string name)
            : base(parent, val, name)
        {
            multiline = false;
        }
        protected cuiTextField_Unity(cuiWindow parent, dtTextInterface text, string name)
            : base(parent, text, name)
        {
            multiline = false;
        }

        public static cuiTextField_Unity makeTextField_Unity(cuiWindow parent, string name = "") {
            return new cuiTextField_Unity(parent,name);
        }
        public static cuiTextField_Unity makeTextField_Unity(cuiWindow parent, string val, string name)
        {
            return new cuiTextField_Unity(parent, val, name);
        }
        public static cuiTextField_Unity makeTextField_Unity(cuiWindow parent, dtTextInterface text, string name)
        {
            return new cuiTextField_Unity(parent, text, name);
        }

        /// <summary>
        /// Height is the style's height for the value wrapped to the current width; the required
        /// width is the minimum width Unity reports for the value.
        /// </summary>
        public override int getRequiredHeight()
        {
            return (int)(getRenderStyle().CalcHeight(new GUIContent(Value), size.x));
        }
        public override int getRequiredWidth()
        {
            float minV;float maxV;
            getRenderStyle().CalcMinMaxWidth(new GUIContent(Value), out minV, out maxV);
            return (int)minV;
        }
        protected override void drawThis()
        {
            defaultRenderStyle = new GUIStyle(GUI.skin.textField);
            UnityEngine.Rect wr = getDrawRect();

            UnityEngine.Color cocolor = GUI.skin.settings.cursorColor;
            GUIStyle g = getRenderStyle();
            // The cursor colour is changed only when a font is set, and it is restored after the
            // draw either way.
            if (Font != null)
            {
                GUI.skin.settings.cursorColor = g.normal.textColor;
            }
            GUI.SetNextControlName(guid.ToString());
            GUI.Label(wr, getDrawValue(), g);
            GUI.skin.settings.cursorColor = cocolor;
        }

        protected virtual string getDrawValue()
        {
            // Same rule as in the text area: the mark appears only when focused, editable and
            // drawCursor is on, with the cursor clamped to the text length.
            if (!Focused || ReadOnly || !drawCursor)
            {
                return DrawValue;
            }
            else
            {
                int cursor = CursorPosition;
                if (cursor > DrawValue.Length)
                {
                    cursor = DrawValue.Length;
                }
                return DrawValue.Insert(cursor, '|'.ToString());
            }
        }
        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            // A left press inside moves the cursor, marks the event used and requests focus; only
            // events that are still unused reach the base class, so a press that set the cursor is
            // not handled twice.
            if (!mouseEvent.Used && containsScreenPos(mouseEvent.Pos) && mouseEvent.button(0) == cuiMouseEvent.MouseState.PRESS)
            {
                CursorPosition = returnStringIndex(mouseEvent.Pos);
                mouseEvent.use();
                if (windowManager != null)
                {
                    windowManager.setWindowFocus(this);
                }
            }
            if (!mouseEvent.Used)
            {
                base.receiveMouseInput(mouseEvent);
            }
        }
        protected override int returnStringIndex(Units.Vector2i pt)
        {
            // Measured over the drawn text; past the cursor, step back over its mark
            string drawn = getDrawValue();
            // With drawn text "abc|" and the cursor at 3, a hit at index 4 returns 3; hits at or
            // before the cursor are returned unchanged.
            int index = getRenderStyle().GetCursorStringIndex(getDrawRect(), new UnityEngine.GUIContent(drawn), new Vector2(pt.x, pt.y));
            return (drawn.Length > DrawValue.Length && index > CursorPosition) ? index - 1 : index;
        }

        protected override UnityEngine.GUIStyle getRenderStyle()
        {
            if (Font == null)
            {
                // Until the first draw this is GUIStyle.none, and afterwards a copy of the skin's
                // text-field style; a font style has wrapping turned off to keep the text on one
                // line.
                return defaultRenderStyle;
            }
            else
            {
                GUIStyle style = dtFactory.makeGUIStyle(Font);
                style.wordWrap = false;
                return style;
            }
        }

        private UnityEngine.Rect getDrawRect()
        {
            Units.Vector2i loc = getScreenPos();
            // The rectangle is trimmed by 4 pixels in width and 2 in height with no offset, so a
            // 100x20 field at (0,0) draws in (0,0,96,18).
            return new UnityEngine.Rect(loc.x, loc.y, size.x-4, size.y-2);
        }

        private void calcScrollPosition(GUIStyle style)
        {
            // Reads Unity's text editor state for the keyboard-focused control; when its graphical
            // cursor is past the field's width, the horizontal offset becomes the overflow, so a
            // cursor at x 130 in a 100-wide field gives 30.
            TextEditor ed = (TextEditor)GUIUtility.GetStateObject(typeof( TextEditor ), GUIUtility.keyboardControl);
            if( ed != null ) {
                if (ed.graphicalCursorPos.x >= Size.x)
                {
                    scrollPosition.x = ed.graphicalCursorPos.x - Size.x;
                }
            }
        }

        /// <summary>
        /// Static way to delay evaluation
        /// </summary>
		public override System.Type getUnityType()
        {
            return typeof(cuiTextField);
        }
    }
}
