/*
 * Contract for turning a window into window data or attribute pairs, merging or setting them back,
 * and naming its Unity type.
 */
using System;
using System.Collections.Generic;

namespace Castle {
    public interface cuiWindowSerializable {
        Type getUnityType();
        cuiWindowDataType getWindowData();
        List<cuiAttributePair> getWindowDataAttributes();
        void mergeWindowData( cuiWindowDataType wdt );
        void setWindowDataAttributes( List<cuiAttributePair> attrList );
    }
}
