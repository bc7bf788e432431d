/*
 * Contract for turning a styler into serial data or attribute pairs and back; setting attributes
 * takes an optional window, null by default.
 */
using System;
using System.Collections.Generic;

namespace Castle {
    public interface cuiStylerSerializable {
        Type getUnityType();
        cuiStylerDataType getSerialData();
        List<cuiAttributePair> getSerialAttributes();
        void mergeSerialData( cuiStylerDataType wdt );
        void setSerialAttributes( List<cuiAttributePair> attrList, cuiWindow relativeTo = null );
    }
}
