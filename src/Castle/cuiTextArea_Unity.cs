/*
 * Draws a multi-line, word-wrapped text box inside a Unity scroll view and keeps the scroll offset
 * following the text cursor. Text editing is left to the base class; this code draws the value
 * with a cursor mark, maps clicks to string indexes, moves the cursor a line up or down on the
 * arrow keys with key repeat, and scrolls on vertical mouse drags. The offset lives in
 * scrollPosition: the scroll view writes it back on each draw, and calcScrollPosition and
 * scrollByLine adjust it so the cursor's line stays in view.
 */
namespace Castle
{
	using UnityEngine;
    public class cuiTextArea_Unity : cuiTextArea
    {
        /// <summary>
        /// Mouse position at the last press or the last drag-scroll step, used to measure how far a
        /// held button has moved.
        /// </summary>
        private Units.Vector2i startMousePos;

        protected Units.Vector2f scrollPosition = new Units.Vector2f(0,0);
        protected bool drawCursor = true;
        UnityEngine.GUIStyle defaultRenderStyle = GUIStyle.none;

        private System.Guid guid = System.Guid.NewGuid();

        protected cuiTextArea_Unity(cuiWindow parent, string name)
            : base(parent, name)
        {
            multiline = true;
        }
        protected cuiTextArea_Unity(cuiWindow parent, string val, string name)
            : base(parent, val, name)
        {
            multiline = true;
        }
        protected cuiTextArea_Unity(cuiWindow parent, dtTextInterface text, string name)
            : base(parent, text, name)
        {
            multiline = true;
        }
        public event Defines.BasicWindowDelegate OnScrollPosition;

        public static cuiTextArea_Unity makeTextArea_Unity(cuiWindow parent, string name = "") {
            return new cuiTextArea_Unity(parent, name);
        }
        public static cuiTextArea_Unity makeTextArea_Unity(cuiWindow parent, string val, string name) {
            return new cuiTextArea_Unity(parent, val, name);
        }
        public static cuiTextArea_Unity makeTextArea_Unity(cuiWindow parent, dtTextInterface text, string name) {
            return new cuiTextArea_Unity(parent, text, name);
        }

        public override int CursorPosition
        {
            get
            {
                return base.CursorPosition;
            }
            set
            {
                // The scroll is recomputed only on a real change and only while focused, so
                // setting the same position again does no layout work.
                if (base.CursorPosition != value)
                {
                    base.CursorPosition = value;
                    if (Focused)
                    {
                        calcScrollPosition(getRenderStyle());
                    }
                }
            }
        }

        public Units.Vector2f ScrollPosition
        {
            get
            {
                return scrollPosition;
            }
            set
            {
                scrollPosition = value;
                if (OnScrollPosition != null)
                {
                    OnScrollPosition(this);
                }
            }
        }

        public virtual void resetScroll()
        {
            scrollPosition = new Units.Vector2f(0, 0);
        }

        protected override void drawThis()
        {
            // The default style is rebuilt from the skin's text field on every draw, since
            // GUI.skin is usable only inside an OnGUI pass.
            defaultRenderStyle = new GUIStyle(GUI.skin.textField);
            UnityEngine.Rect wr = getDrawRect();
            GUI.BeginGroup(wr);
            UnityEngine.GUIStyle vert = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.verticalScrollbar);
            UnityEngine.GUIStyle horz = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.horizontalScrollbar);
            vert.fixedHeight = 0;
            vert.fixedWidth = 0;
            horz.fixedHeight = 0;
            horz.fixedWidth = 0;
            UnityEngine.GUIStyle gs = getRenderStyle();

            GUIContent con = new GUIContent(getDrawValue());

            GUI.SetNextControlName(guid.ToString());

            UnityEngine.Color cocolor = GUI.skin.settings.cursorColor;
            GUI.skin.settings.cursorColor = gs.normal.textColor;
            // Content height is the wrapped text height plus ten percent, but never less than the
            // box: text measuring 80 pixels in a 100-pixel box gives 88, raised to 100, so there
            // is no vertical scrolling; text measuring 200 gives 220.
            float height = gs.CalcHeight(con, Size.x) * 1.1f;
            if (height < Size.y)
            {
                height = Size.y;
            }
            Units.Vector2f sp = scrollPosition;
            UnityEngine.Vector2 coordinates = new UnityEngine.Vector2(sp.x,sp.y);
            // The scroll view returns the offset after any scrollbar dragging, and it is copied
            // straight into the field, so the OnScrollPosition event is not raised.
            coordinates = GUI.BeginScrollView(new UnityEngine.Rect(0, 0, (float)Size.x, (float)Size.y), coordinates, new UnityEngine.Rect(0,0,Size.x,height), horz, vert);
            scrollPosition.x = coordinates.x;
            scrollPosition.y = coordinates.y;
            // The label is laid out ten box-heights tall whatever the content height, which is the
            // same rectangle height that returnStringIndex and lineShiftCursor measure against.
            GUI.Label(new UnityEngine.Rect(0, 0, Size.x, Size.y * 10), con.text, gs);
            GUI.skin.settings.cursorColor = cocolor;
            GUI.EndScrollView();
            GUI.EndGroup();
        }

        protected virtual string getDrawValue()
        {
            // The cursor mark is shown only while focused, editable and drawCursor is on, and its
            // position is clamped to the text, so a cursor at 5 in "abc" draws "abc|".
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

        protected override UnityEngine.GUIStyle getRenderStyle()
        {
            UnityEngine.GUIStyle rendered;
            if (Font == null)
            {
                rendered = defaultRenderStyle;
            }
            else
            {
                rendered = dtFactory.makeGUIStyle(Font);
            }
            rendered.wordWrap = true;
            rendered.clipping = TextClipping.Clip;
            return rendered;
        }

        private UnityEngine.Rect getDrawRect()
        {
            Units.Vector2i loc = getScreenPos();
            return new UnityEngine.Rect(loc.x + 2, loc.y + 2, size.x - 4, size.y - 4);
        }

        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            if (!mouseEvent.Used && containsScreenPos(mouseEvent.Pos))
            {
                if (mouseEvent.isButton(0, cuiMouseEvent.MouseState.PRESS))
                {
                    // A press inside moves the cursor under the pointer, marks the event used,
                    // starts a drag measurement and asks the window manager for focus.
                    CursorPosition = returnStringIndex(mouseEvent.Pos);
                    mouseEvent.use();
                    startMousePos = mouseEvent.Pos;
                    if (windowManager != null)
                    {
                        windowManager.setWindowFocus(this);
                    }
                }
                else if ((!mouseEvent.Used) && mouseEvent.isButton(0, cuiMouseEvent.MouseState.DOWN))
                {
                    // While the button is held, the drag is compared with half a line height: a
                    // 20-pixel line gives 10, so dragging up 12 pixels scrolls one line and
                    // restarts the measurement from there, while smaller moves do nothing.
                    int diff = (startMousePos.y - mouseEvent.Pos.y);
                    float pSize = getRenderStyle().CalcHeight(new GUIContent(" "), 50) / 2.0f;

                    if (diff >= pSize)
                    {
                        scrollByLine(1);
                        startMousePos = mouseEvent.Pos;
                    }
                    else if (diff <= -1.0f * pSize)
                    {
                        scrollByLine(-1);
                        startMousePos = mouseEvent.Pos;
                    }
                }
            }
        }

        protected override int returnStringIndex(Units.Vector2i pt)
        {
            // Measured over the drawn text where it is drawn, scrolled; past the cursor, step back over its mark
            UnityEngine.Rect r = getDrawRect();
            // Shifting the rectangle by the scroll offset maps the point onto the scrolled text;
            // with drawn text "ab|c", cursor 2 and a hit at index 4, the result is 3.
            r.x -= ScrollPosition.x;
            r.y -= ScrollPosition.y;
            r.height = Size.y * 10;
            string drawn = getDrawValue();
            int index = getRenderStyle().GetCursorStringIndex(r, new GUIContent(drawn), new Vector2(pt.x, pt.y));
            return (drawn.Length > DrawValue.Length && index > CursorPosition) ? index - 1 : index;
        }

        protected override void receiveKeyInput(cuiKeyEvent keyEvent)
        {
            // Unfocused areas ignore keys entirely, including the base handling.
            if (!Focused) { return; }
            // Down wins when both arrows are held. A fresh press moves the cursor at once; while
            // the key is held, elapsed time accumulates and the cursor moves again each time it
            // passes keyDownThreshold: with a 0.5 threshold and 0.2-second frames, the timer reads
            // 0.2, 0.4, then 0.6, which resets it to 0 and moves.
            if (keyEvent.keyDown(Defines.Keycode.DOWN))
            {
                if (keyEvent.isKey(Defines.Keycode.DOWN, cuiKeyEvent.KeyState.PRESS))
                {
                    keyDownTimer = 0;
                }
                else
                {
                    keyDownTimer += WindowManager.getElapsedTime();
                    if (keyDownTimer > keyDownThreshold)
                    {
                        keyDownTimer = 0.0f;
                    }
                }
                if (keyDownTimer == 0.0f)
                {
                    lineShiftCursor(1);
                    keyDownTimer = 0.0f;
                }
            }
            else if (keyEvent.keyDown(Defines.Keycode.UP))
            {
                if (keyEvent.isKey(Defines.Keycode.UP, cuiKeyEvent.KeyState.PRESS))
                {
                    keyDownTimer = 0;
                }
                else
                {
                    keyDownTimer += WindowManager.getElapsedTime();
                    if (keyDownTimer > keyDownThreshold)
                    {
                        keyDownTimer = 0.0f;
                    }
                }
                if (keyDownTimer == 0.0f)
                {
                    lineShiftCursor(-1);
                    keyDownTimer = 0.0f;
                }
            }
            base.receiveKeyInput(keyEvent);
        }

        protected void lineShiftCursor(int direction)
        {
            UnityEngine.GUIStyle gs = getRenderStyle();

            // Line height is measured with a single space; the cursor's pixel position is shifted
            // by one line and mapped back to an index in the same ten-box-tall layout the label
            // uses.
            float lineHeight = gs.CalcHeight(new GUIContent(" "), 50);
            UnityEngine.Vector2 pos = (gs.GetCursorPixelPosition(new UnityEngine.Rect(0,0,Size.x,Size.y*10), new GUIContent(DrawValue), CursorPosition));
            pos.y += direction * lineHeight;
            // Moving above the first line lands in the middle of the first line instead: with
            // 20-pixel lines, a cursor at y 10 moving up gives -10, which becomes 10.
            if (pos.y < 0)
            {
                pos.y = lineHeight / 2.0f;
            }
            CursorPosition = gs.GetCursorStringIndex(new UnityEngine.Rect(0,0,Size.x,Size.y*10), new UnityEngine.GUIContent(DrawValue), pos);
        }

        private void calcScrollPosition(GUIStyle style)
        {
            string fullText = DrawValue;
            string subString = string.Empty;
            if ((fullText.Length > 0) && (CursorPosition <= fullText.Length))
            {
                subString = DrawValue.Substring(0, CursorPosition);
            }
            float pSize = style.lineHeight;
            float height = style.CalcHeight(new GUIContent(subString), Size.x);
            if (height > (scrollPosition.y + Size.y))
            {
                scrollPosition.y = height - (Size.y) + pSize;
            }
            else if (height < scrollPosition.y)
            {
                scrollPosition.y = height - pSize;
            }
        }

        private void scrollByLine(int direction)
        {
            string subString = DrawValue.Substring(0,CursorPosition);
            float pSize = getRenderStyle().lineHeight;
            float height = getRenderStyle().CalcHeight(new GUIContent(subString), Size.x);
            // The offset moves one line, then the same clamp as in calcScrollPosition pulls it
            // back if the cursor's line would leave the view, so dragging scrolls only as far as
            // keeps the cursor visible.
            scrollPosition.y += direction * pSize;
            if (height > (scrollPosition.y + Size.y))
            {
                scrollPosition.y = height - (Size.y) + pSize;
            }
            else if (height < scrollPosition.y)
            {
                scrollPosition.y = height - pSize;
            }
        }

        /// <summary>
        /// Static way to delay evaluation
        /// </summary>
		public override System.Type getUnityType()
        {
            return typeof(cuiTextArea);
        }
    }
}
