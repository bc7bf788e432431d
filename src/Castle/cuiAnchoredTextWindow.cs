/*
 * Anchored window contract for drawing a dtTextInterface in a dtFontInterface. It adds a cursor
 * position and visibility flag, a debug border and a multiline mode. Separate events fire for
 * text, value, font, cursor position and cursor visibility changes.
 */
using Castle.Units;

namespace Castle {
	public interface cuiAnchoredTextWindow : cuiAnchoredWindow {
		event Defines.SetDtTextDelegate onSetText;
		event Defines.SetStringDelegate onValueChange;
		event Defines.SetDtFontDelegate onSetFont;
        event Defines.BasicWindowDelegate onCursorPositionChange;
        event Defines.OnWindowShow onCursorShowChange;

        dtTextInterface Text { get; }

        /*******  DOM LOOKUPS   *******/
        string DrawValue { get; }
        dtFontInterface Font { get; }

        int CursorPosition { get; }
        bool ShowCursor { get; }
        bool DebugBorder { get; }
        bool Multiline { get; }

        void sendNewRequiredHeight();
    }
}
