/*
 * Contracts for stylers bound to a target cuiWindow and for a latch that holds several stylers.
 * The latch adds and removes stylers and looks them up by name or by type.
 */
using System;
using Castle;
using UnityEngine;
using System.Collections.Generic;


namespace Castle {
    public interface cuiStyler : cuiStylerSerializable {
        cuiWindow Target { get; set; }
        void apply();
        /// <summary>
        /// The calculation takes an ancestor of Target as its argument and returns window data
        /// without that being the target itself.
        /// </summary>
        cuiWindowDataType calcAppliedWindowData( cuiWindow ancestorOfTarget );
        cuiStyler copy();

        string Name { get; set; }
    }

    public interface cuiStylerLatchInterface {
        void addStyler( cuiStyler styler );
        void removeStyler( cuiStyler styler );
        bool hasStyler( cuiStyler styler );

        cuiStyler getStylerByName( string name );
        cuiStyler getStylerByType( Type type );
        T getStylerByType<T>();
        List<T> getStylersByType<T>();
    }
}
