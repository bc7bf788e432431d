/*
 * Contract for a sink that receives each cmEvent through onNewEvent and is told on shutdown.
 */
namespace Castle {

    public interface cmWriter {
        void onNewEvent( cmEvent ev );
        void onShutdown();
    }
}
