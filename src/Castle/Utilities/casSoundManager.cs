/*
 * Registers sounds under unique string ids and controls them by type string: volume and mute apply
 * to every sound sharing that type, while allocateSource takes the sound itself rather than its
 * id.
 */
using System.Collections.Generic;

namespace Castle.Utilities {
    public interface casSoundManager {
        void addSound( string uid,   casSound sound );
        bool removeSound( string uid );

        casSound getSound( string uid );

        void allocateSource( casSound sound );

        List<casSound> getSoundsByType( string soundType );
        void setTypeVolume(string soundType, float volume);
        void muteType(string soundType, bool muteOn);
    }
}
