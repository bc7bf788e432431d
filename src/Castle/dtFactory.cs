/*
 * Turns parsed data records into managed text, font and alias objects, and turns any
 * dtFontInterface into a Unity GUIStyle. The color, style and alignment strings read from XML are
 * mapped to Unity values here by fixed keyword matching. Anything unrecognised falls back to
 * black, Normal or UpperLeft. The make methods for text, font and alias only forward fields; the
 * font and alias constructors register those objects with the given manager.
 */
using UnityEngine;
using Castle.Utilities;

namespace Castle
{
    public class dtFactory
    {
        public static dtTextInterface makeText(dtManager dtm, dtTextData td)
        {
            return dtText.makeText(dtm, td._uid, td._value);
        }

        public static dtFontAlias makeFontAlias(dtManager dtm, dtFontAliasData fad)
        {
            return dtFontAlias.makeFontAlias(dtm, fad._uid, fad._aliasedFont);
        }

        public static dtFont makeFont(dtManager dtm, dtFontData fd)
        {
            return dtFont.makeFont(dtm, fd._uid, fd._file, fd._color, fd._size, fd._style,
                fd._vAlign, fd._hAlign);
        }

        /// <summary>
        /// A new style is built on each call. The font asset is loaded from Resources by the font's
        /// path, and the float size is truncated to int, so 12.9 gives 12. Normal, hover and active
        /// share one text color, so the text keeps its color on interaction. Word wrap is always
        /// on.
        /// </summary>
        public static GUIStyle makeGUIStyle(dtFontInterface font)
        {
            return new GUIStyle()
            {
                name = font.getUID(),
                font = (Font)Resources.Load(font.getFontPath(), typeof(Font)),
                fontStyle = makeFontStyle(font),
                fontSize = (int)font.getSize(),
                normal = { textColor = makeColor(font) },
                hover = { textColor = makeColor(font) },
                active = { textColor = makeColor(font) },
                alignment = makeTextAnchor(font),
                wordWrap = true,
            };
        }

        /// <summary>
        /// The keyword tests are case-sensitive substring checks run in a fixed order. "normal"
        /// wins over everything, so "normal bold" gives Normal. A style holding both "bold" and
        /// "italic" gives BoldAndItalic, and unknown or null styles give Normal. The XML reader
        /// lowercases style, so "Bold" in a file still matches.
        /// </summary>
        public static FontStyle makeFontStyle(dtFontInterface font)
        {
            FontStyle fstyle = FontStyle.Normal;
            if (font.getStyle() != null)
            {
                if (font.getStyle().Contains("normal"))
                {
                    fstyle = FontStyle.Normal;
                }
                else if (font.getStyle().Contains("italic") && font.getStyle().Contains("bold"))
                {
                    fstyle = FontStyle.BoldAndItalic;
                }
                else if (font.getStyle().Contains("italic"))
                {
                    fstyle = FontStyle.Italic;
                }
                else if (font.getStyle().Contains("bold"))
                {
                    fstyle = FontStyle.Bold;
                }
            }
            else
            {
                fstyle = FontStyle.Normal;
            }

            return fstyle;
        }

        public static Color makeColor(dtFontInterface font)
        {
            return makeColor(font.getFontColor());
        }

        /// <summary>
        /// Reuses the string parser; Unity's implicit Color to Color32 conversion scales each
        /// channel to 0–255.
        /// </summary>
        public static Color32 makeColor32(string fontColor)
        {
            return makeColor(fontColor);
        }

        /// <summary>
        /// Names are compared after lowercasing, so "Red" works. Anything not matched, including
        /// null, empty, a short "#fff" or an unknown name, stays black.
        /// </summary>
        public static Color makeColor(string fontColor)
        {
            Color color = Color.black;

            fontColor = fontColor != null ? fontColor.ToLower() : null;

            if (fontColor == null || fontColor == string.Empty)
            {
                color = Color.black;
            }
            else if (fontColor == "black")
            {
                color = Color.black;
            }
            else if (fontColor == "red")
            {
                color = Color.red;
            }
            else if (fontColor == "blue")
            {
                color = Color.blue;
            }
            else if (fontColor == "white")
            {
                color = Color.white;
            }
            else if (fontColor == "green")
            {
                color = Color.green;
            }
            else if (fontColor == "yellow")
            {
                color = Color.yellow;
            }
            else if (fontColor == "cyan")
            {
                color = Color.cyan;
            }
            else if (fontColor == "magenta")
            {
                color = Color.magenta;
            }
            else if (fontColor == "gray")
            {
                color = Color.gray;
            }
            else if (fontColor == "grey")
            {
                color = Color.grey;
            }
            else if (fontColor == "clear")
            {
                color = Color.clear;
            }
            else if (fontColor[0].ToString() == "#" && fontColor.Length >= 7)
            {
                string r = string.Empty;
                string g = string.Empty;
                string b = string.Empty;
                string a = "FF";

                r = fontColor[1].ToString() + fontColor[2].ToString();
                g = fontColor[3].ToString() + fontColor[4].ToString();
                b = fontColor[5].ToString() + fontColor[6].ToString();
                if (fontColor.Length == 9)
                {
                    a = fontColor[7].ToString() + fontColor[8].ToString();
                }

                color.r = int.Parse(r, System.Globalization.NumberStyles.HexNumber) / 255f;
                color.g = int.Parse(g, System.Globalization.NumberStyles.HexNumber) / 255f;
                color.b = int.Parse(b, System.Globalization.NumberStyles.HexNumber) / 255f;
                color.a = int.Parse(a, System.Globalization.NumberStyles.HexNumber) / 255f;
            }

            return color;
        }

        /// <summary>
        /// Requires an exact, case-sensitive match of a vertical value ("upper", "middle", "lower")
        /// and a horizontal value ("left", "center", "right"). The pairs are disjoint, so at most
        /// one branch sets the anchor. Any other pair, such as "top" with "left", falls back to
        /// UpperLeft.
        /// </summary>
        public static TextAnchor makeTextAnchor(dtFontInterface font)
        {
            TextAnchor anchor = TextAnchor.UpperLeft;

            if (font.getVertAlign() == "upper" &&
                font.getHorAlign() == "left")
            {
                anchor = TextAnchor.UpperLeft;
            }
            if (font.getVertAlign() == "upper" &&
                font.getHorAlign() == "center")
            {
                anchor = TextAnchor.UpperCenter;
            }
            if (font.getVertAlign() == "upper" &&
                font.getHorAlign() == "right")
            {
                anchor = TextAnchor.UpperRight;
            }
            if (font.getVertAlign() == "middle" &&
                font.getHorAlign() == "left")
            {
                anchor = TextAnchor.MiddleLeft;
            }
            if (font.getVertAlign() == "middle" &&
                font.getHorAlign() == "center")
            {
                anchor = TextAnchor.MiddleCenter;
            }
            if (font.getVertAlign() == "middle" &&
                font.getHorAlign() == "right")
            {
                anchor = TextAnchor.MiddleRight;
            }
            if (font.getVertAlign() == "lower" &&
                font.getHorAlign() == "left")
            {
                anchor = TextAnchor.LowerLeft;
            }
            if (font.getVertAlign() == "lower" &&
                font.getHorAlign() == "center")
            {
                anchor = TextAnchor.LowerCenter;
            }
            if (font.getVertAlign() == "lower" &&
                font.getHorAlign() == "right")
            {
                anchor = TextAnchor.LowerRight;
            }

            return anchor;
        }
    }
}
