/*
 * Defines the two kinds of font the manager stores under a UID. dtFont holds its own path, size,
 * color, style and alignment strings. dtFontAlias holds only the UID of another font and resolves
 * it through its manager on each access. Both register themselves with the manager in their
 * constructors, so a later font with the same UID replaces the earlier entry. Alias getters fall
 * back to defaults when the target is missing or the alias chain loops, while alias properties
 * write straight through to the target font.
 */
using Castle.Utilities;
using System.Collections.Generic;

namespace Castle
{
    public class dtFont : dtManagedObject, cURLAddressable, dtAliasable, dtFontInterface
    {
        //=== Variables
        protected string fontPath = string.Empty;
        protected float fontSize = 0;
        protected string fontColor = string.Empty;
        /// <summary>
        /// makeFont keeps these defaults when style or alignment is passed as an empty string, and
        /// dtFontAlias returns the same values as its fallbacks.
        /// </summary>
        protected string style = "normal";
        protected string vertAlign = "upper";
        protected string horAlign = "left";
        //=== Variables

        #region 'Constructors'
        protected dtFont(dtManager manager, string uid)
            : base(manager, uid)
        {
            // addFont skips an empty UID, so such a font is never stored. With a null manager the
            // font is not registered, and isLocal reports true.
            if (manager != null)
            {
                manager.addFont(this);
            }
        }

        public static dtFont makeFont(dtManager manager, string uid)
        {
            return new dtFont(manager, uid);
        }

        /// <summary>
        /// An empty string keeps the default for style and alignment. A null argument is not equal
        /// to string.Empty, so it replaces the default with null, which makeFontStyle treats as
        /// Normal and makeTextAnchor as UpperLeft.
        /// </summary>
        public static dtFont makeFont(dtManager manager, string uid, string fontPath, string fontColor, float fontSize,
            string style = "", string vAlign = "", string hAlign = "")
        {
            // The font is registered under uid before its fields are filled. The manager holds
            // this same object, so it sees the assignments below.
            dtFont font = new dtFont(manager, uid);
            font.FontPath = fontPath;
            font.FontColor = fontColor;
            font.FontSize = fontSize;

            if (style != string.Empty)
                font.FontStyle = style;
            if (vAlign != string.Empty)
                font.FontVertAlign = vAlign;
            if (hAlign != string.Empty)
                font.FontHorAlign = hAlign;

            return font;
        }
        #endregion

        #region 'Interface'
        public string getFontPath()
        {
            return this.fontPath;
        }

        public float getSize()
        {
            return this.fontSize;
        }

        public string getFontColor()
        {
            return this.fontColor;
        }

        public string getStyle()
        {
            return this.style;
        }

        public string getVertAlign()
        {
            return this.vertAlign;
        }

        public string getHorAlign()
        {
            return this.horAlign;
        }

        public void setFontPath(string path)
        {
            this.FontPath = path;
        }

        public void setSize(float size)
        {
            this.FontSize = size;
        }

        public void setFontColor(string fcolor)
        {
            this.FontColor = fcolor;
        }

        public void setStyle(string fstyle)
        {
            this.FontStyle = fstyle;
        }

        public void setVertAlign(string valign)
        {
            this.FontVertAlign = valign;
        }

        public void setHorAlign(string halign)
        {
            this.FontHorAlign = halign;
        }

        #endregion

        #region 'Properties' 

        /// <summary>
        /// The font path.
        /// </summary>
        public string FontPath
        {
            get { return fontPath; }
            set { fontPath = value; }
        }
        /// <summary>
        /// The font size.
        /// </summary>
        public float FontSize
        {
            set { fontSize = value; }
            get { return fontSize; }
        }
        /// <summary>
        /// The font color.
        /// </summary>
        public string FontColor
        {
            set { fontColor = value; }
            get { return fontColor; }
        }
        /// <summary>
        /// The font style, e.g., Bold.
        /// </summary>
        public string FontStyle
        {
            set { style = value; }
            get { return style; }
        }
        /// <summary>
        /// Vertical alignment of a caption that uses this font.
        /// </summary>
        public string FontVertAlign
        {
            set { vertAlign = value; }
            get { return vertAlign; }

        }
        /// <summary>
        /// Horizontal alignment of a caption that uses this font.
        /// </summary>
        public string FontHorAlign
        {
            set { horAlign = value; }
            get { return horAlign; }
        }

        /// <summary>
        /// Always true, so a concrete font ends the validity chain that dtFontAlias.isValid walks.
        /// </summary>
        public bool isValid()
        {
            return true;
        }

        /// <summary>
        /// Takes a snapshot of the current fields in the shape the reader produces, so
        /// dtManager.getFontData can gather every concrete font.
        /// </summary>
        public virtual dtFontData getFontData()
        {
            return new dtFontData()
            {
                _uid = this.UID,
                _file = this.FontPath,
                _size = this.FontSize,
                _color = this.FontColor,
                _style = this.FontStyle,
                _vAlign = this.FontVertAlign,
                _hAlign = this.FontHorAlign,
            };
        }
        #endregion

        #region 'Interface cURLAddressable'
        /// <summary>
        /// A font made without a manager counts as local.
        /// </summary>
        public bool isLocal()
        {
            return (this.Manager == null);
        }

        /// <summary>
        /// Fonts have no parent in the address tree, and assigning one throws.
        /// </summary>
        public cURLAddressable Parent
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.Exception("dtText.Parent cannot be set.");
            }
        }

        /// <summary>
        /// Returns a new empty list on each call, because fonts have no children.
        /// </summary>
        public List<cURLAddressable> getChildren()
        {
            return new List<cURLAddressable>();
        }

        public cURL getURL()
        {
            return new cURL(this);
        }

        public string getURLElement()
        {
            return this.UID;
        }

        public event cURLAddressableEvent OnParentEvent;
        #endregion

        #region 'Interface dtFontInterface'
        /// <summary>
        /// Explicit implementation that forwards to dtManagedObject.getUID, the same value addFont
        /// uses as its key.
        /// </summary>
        string dtFontInterface.getUID()
        {
            return this.getUID();
        }
        #endregion
    }


    public class dtFontAlias : dtManagedObject, cURLAddressable, dtAliasable, dtFontInterface
    {
        //=== Variables
        protected string aliasedFont = string.Empty;
        /// <summary>
        /// Set only while isValid runs on this alias. A nested isValid that reaches this alias
        /// again sees the flag and returns false, which breaks alias cycles.
        /// </summary>
        private bool recursedAlias = false;
        //=== Variables

        //=== Constructors
        #region 'Constructors'
        protected dtFontAlias(dtManager manager, string uid)
            : base(manager, uid)
        {
            if (manager != null)
            {
                manager.addFont(this);
            }
        }

        /// <summary>
        /// Stores the target's UID, not the object, so the alias follows whatever font is
        /// registered under that UID at lookup time.
        /// </summary>
        public static dtFontAlias makeFontAlias(dtManager manager, string uid, dtFontInterface aliasedFont)
        {
            dtFontAlias fAlias = new dtFontAlias(manager, uid);
            fAlias.aliasedFont = aliasedFont.getUID();
            return fAlias;
        }

        public static dtFontAlias makeFontAlias(dtManager manager, string uid, string aliasedFont)
        {
            dtFontAlias fAlias = new dtFontAlias(manager, uid);
            fAlias.aliasedFont = aliasedFont;
            return fAlias;
        }
        #endregion
        //=== Constructors

        //=== Methods
        #region 'Interface dtFontInterface'
        public string getFontPath()
        {
            // Each getter checks isValid and then resolves AliasedFont again, so the target is
            // looked up twice. When the chain is broken or loops, the fallback value below is
            // returned instead.
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getFontPath();
                }
            }

            // The fallbacks match an empty dtFont: empty path and color, size 0, and "normal",
            // "upper" and "left" for style and alignment.
            return string.Empty;
        }

        public float getSize()
        {
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getSize();
                }
            }

            return 0;
        }

        public string getFontColor()
        {
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getFontColor();
                }
            }

            return string.Empty;
        }

        public string getStyle()
        {
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getStyle();
                }
            }

            return "normal";
        }

        public string getVertAlign()
        {
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getVertAlign();
                }
            }

            return "upper";
        }

        public string getHorAlign()
        {
            if (isValid())
            {
                if (this.AliasedFont != null)
                {
                    return this.AliasedFont.getHorAlign();
                }
            }

            return "left";
        }
        #endregion

        #region 'Interface dtAliasable'
        /// <summary>
        /// Is this aliasable valid?
        /// Defines base reqs of validity, and stops recursion.
        /// </summary>
        /// <returns></returns>
        public bool isValid()
        {
            // Example: alias A targets B and B targets A. A sets its flag and asks B, and B sets
            // its flag and asks A. A sees its flag and returns false, so B and then A return false
            // and both flags are cleared. A target UID unknown to this manager and to its linked
            // managers also gives false.
            if (recursedAlias)
            {//triggered by a recursive alias relation.
                return false;
            }

            recursedAlias = true;

            bool valid = false;

            // An alias without a manager has nothing to resolve against, so it is never valid.
            if (this.Manager != null)
            {
                dtFontInterface f = this.Manager.getFont(aliasedFont);
                if (f != null && f.isValid())
                {
                    valid = true;
                }
            }

            // Cleared before returning, so the next call starts fresh.
            recursedAlias = false;

            return valid;
        }

        /// <summary>
        /// Changes only the target UID; the alias stays registered under its own UID.
        /// </summary>
        public void setFontAlias(string alias)
        {
            aliasedFont = alias;
        }
        #endregion

        //=== Methods

        //=== Properties
        #region 'Properties'
        /// <summary>
        /// The font path.
        /// </summary>
        public string FontPath
        {
            // Unlike the getters, these properties do not check validity. A write changes the
            // target font itself, so every alias of that font sees the change. With no manager or
            // an unknown target, AliasedFont is null and the access throws.
            set { AliasedFont.FontPath = value; }
            get { return AliasedFont.FontPath; }
        }
        /// <summary>
        /// The font size.
        /// </summary>
        public float FontSize
        {
            set { AliasedFont.FontSize = value; }
            get { return AliasedFont.FontSize; }
        }
        /// <summary>
        /// The font color.
        /// </summary>
        public string FontColor
        {
            set { AliasedFont.FontColor = value; }
            get { return AliasedFont.FontColor; }
        }
        /// <summary>
        /// The font style, e.g., Bold.
        /// </summary>
        public string FontStyle
        {
            set { AliasedFont.FontStyle = value; }
            get { return AliasedFont.FontStyle; }
        }
        /// <summary>
        /// Vertical alignment of a caption that uses this font.
        /// </summary>
        public string FontVertAlign
        {
            set { AliasedFont.FontVertAlign = value; }
            get { return AliasedFont.FontVertAlign; }

        }
        /// <summary>
        /// Horizontal alignment of a caption that uses this font.
        /// </summary>
        public string FontHorAlign
        {
            set { AliasedFont.FontHorAlign = value; }
            get { return AliasedFont.FontHorAlign; }
        }
        /// <summary>
        /// The dtFont that this alias represents. Null if there is no manager.
        /// </summary>
        public dtFontInterface AliasedFont
        {
            // Looked up by UID on each access, first in this manager and then in its linked
            // managers, so it reflects later replacements or removals.
            get
            {
                if (this.Manager != null)
                {
                    return this.Manager.getFont(aliasedFont);
                }

                return null;
            }
            // Stores only the given font's UID; a null value throws.
            set { aliasedFont = value.getUID(); }
        }

        /// <summary>
        /// Keeps the raw target UID even when it does not resolve, so saved data round-trips
        /// unchanged.
        /// </summary>
        public virtual dtFontAliasData getFontAliasData()
        {
            return new dtFontAliasData()
            {
                _uid = this.UID,
                _aliasedFont = this.aliasedFont,
            };
        }

        #endregion
        //=== Properties

        #region 'Interface cURLAddressable'
        public bool isLocal()
        {
            return (this.Manager == null);
        }

        public cURLAddressable Parent
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.Exception("dtText.Parent cannot be set.");
            }
        }

        public List<cURLAddressable> getChildren()
        {
            return new List<cURLAddressable>();
        }

        public cURL getURL()
        {
            return new cURL(this);
        }

        public string getURLElement()
        {
            return this.UID;
        }

        public event cURLAddressableEvent OnParentEvent;
        #endregion

        #region 'Interface dtFontInterface'
        string dtFontInterface.getUID()
        {
            return this.getUID();
        }
        #endregion
    }
}
