/*
 * Text records. dtTextData pairs a uid with a value. dtTextInterface exposes a settable raw value,
 * a value, a DOM value, its TextDOM and its dtManager, and raises OnValueChange.
 */
using Castle.Units;

namespace Castle {
    public struct dtTextData {
        public string _uid;
        public string _value;
    }

    public interface dtTextInterface : Utilities.cURLAddressable, dtAliasable {
        event Defines.SetStringDelegate OnValueChange;

        /// <summary>
        /// Priority defaults to VERBOSE when not given.
        /// </summary>
        void fileEvent( cmEvent.EventPriority prio = cmEvent.EventPriority.VERBOSE );
        void addOnValueChangeDelegate( Defines.SetStringDelegate func );
        string getUID();
        dtTextData getTextData();
        bool isLocal();

        /*****  DOM LOOKUPS   ******/
        string RawValue { get; set; }
        string Value { get; }
        string DomValue { get; }

        TextDOM Dom { get; }
        dtManager Manager { get; }
    }
}
