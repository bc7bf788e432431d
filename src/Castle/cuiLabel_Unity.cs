/*
 * Draws a text label through Unity's immediate-mode GUI and decides which style it is drawn with.
 * drawThis refreshes the fallback style from the current skin on every draw, then draws the value
 * with either that fallback or a style built from the label's font.
 */
namespace Castle
{
	using UnityEngine;
    public class cuiLabel_Unity : cuiLabel
    {
        UnityEngine.GUIStyle defaultStyle = GUIStyle.none;
        protected cuiLabel_Unity(cuiWindow parent, string name)
            : base(parent, name)
        {
        }
        protected cuiLabel_Unity(cuiWindow parent, string val, string name)
            : base(parent, val, name)
        {
        }
        protected cuiLabel_Unity(cuiWindow parent, dtTextInterface text, string name)
            : base(parent, text, name)
        {
        }

        public static cuiLabel_Unity makeLabel_Unity(cuiWindow parent) {
            return new cuiLabel_Unity(parent,string.Empty);
        }
        public static cuiLabel_Unity makeLabel_Unity(cuiWindow parent, string name)
        {
            return new cuiLabel_Unity(parent, name);
        }
        public static cuiLabel_Unity makeLabel_Unity(cuiWindow parent, string val, string name)
        {
            return new cuiLabel_Unity(parent,val,name);
        }
        public static cuiLabel_Unity makeLabel_Unity(cuiWindow parent, dtTextInterface text, string name)
        {
            return new cuiLabel_Unity(parent,text,name);
        }

        /// <summary>
        /// GUI.skin is only usable inside an OnGUI pass, so the fallback style is captured here at
        /// draw time rather than at construction.
        /// </summary>
        protected override void drawThis()
        {
            defaultStyle = GUI.skin.label;
            Units.Vector2i loc = getScreenPos();
            UnityEngine.Rect r = new UnityEngine.Rect(loc.x, loc.y, size.x, size.y);
            //Dynamic way....First we replace the cursor color of the GUI skin with the text color we are setting to this label.
            UnityEngine.Color cocolor = GUI.skin.settings.cursorColor;
            GUIStyle rendered = getRenderStyle();
            // The skin's cursor colour is global, so it is set to the text colour only for this
            // one call and restored right after; without the restore, every later control would
            // draw with this label's colour.
            GUI.skin.settings.cursorColor = rendered.normal.textColor;
            GUI.Label(r, Value, rendered);
            GUI.skin.settings.cursorColor = cocolor;
        }

        protected override UnityEngine.GUIStyle getRenderStyle()
        {
            // Until drawThis has run once, defaultStyle is still GUIStyle.none.
            if (Font == null)
            {
                return defaultStyle;
            }
            else
            {
                return dtFactory.makeGUIStyle(Font);
            }
        }
        /// <summary>
        /// Static way to delay evaluation
        /// </summary>
		public override System.Type getUnityType()
        {
            return typeof(cuiLabel);
        }
    }
}
