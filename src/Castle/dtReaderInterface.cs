/*
 * Contract for loading a data file from a resource, a path or an XML string, and reading it out as
 * lists of fonts, font aliases and texts.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Castle {
    public interface dtReaderInterface {
        bool loadFromResource( string filename );
        bool loadFromPath( string path );
        bool loadValue( string xmlString );

        bool read();

        string Path { get; }
        List<dtFontData> getFonts();
        List<dtFontAliasData> getFontAliases();
        List<dtTextData> getTexts();
    }
}
