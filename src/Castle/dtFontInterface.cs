/*
 * Font records. dtFontData holds one font's uid, file, size, color, alignments and style as plain
 * fields. dtFontAliasData pairs a uid with an aliased font. dtFontInterface exposes the same
 * values through getters and settable properties, plus whether the font is local.
 */
using Castle.Utilities;


namespace Castle {
    /// <summary>
    /// Color, alignment and style are kept as strings, not parsed values.
    /// </summary>
    public struct dtFontData {
        public string _uid;
        public string _file;
        public float _size;
        public string _color;
        public string _vAlign;
        public string _hAlign;
        public string _style;
    }

    public struct dtFontAliasData {
        public string _uid;
        public string _aliasedFont;
    }

    public interface dtFontInterface : cURLAddressable, dtAliasable {
        string getFontPath();
        float getSize();
        string getFontColor();
        string getUID();
        string getStyle();
        string getVertAlign();
        string getHorAlign();

        string FontPath { get; set; }
        float FontSize { get; set; }
        string FontColor { get; set; }
        string FontStyle { get; set; }
        string FontVertAlign { get; set; }
        string FontHorAlign { get; set; }

        bool isLocal();
    }
}
