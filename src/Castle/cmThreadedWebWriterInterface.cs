/*
 * Contract for a background writer thread that is started, stopped, checked for liveness and fed
 * event strings.
 */
using UnityEngine;

namespace Castle {
    public interface cmThreadedWebWriterInterface {
        void startThread();
        void stopThread();
        bool isAlive();

        void addEvent( string ev );
    }
}
