/*
 * Contract for writing texts, fonts and font aliases, each accepted either as objects or as plain
 * data structs.
 */
using System.Collections.Generic;

namespace Castle {
    public interface dtWriterInterface {
        void addText( List<dtTextInterface> texts );
        void addFont( List<dtFont> fonts );
        void addFontAlias( List<dtFontAlias> fontAlia );

        void addText( List<dtTextData> texts );
        void addFont( List<dtFontData> fonts );
        void addFontAlias( List<dtFontAliasData> fontAlia );
    }
}
