/*
 * Contract for sending a cmPacket, either through sendPacket or at once through sendPacketNow,
 * which takes the packet by ref.
 */
namespace Castle {

    public interface cmHTTPRequest {
        void sendPacket( cmPacket packet );
        void sendPacketNow( ref cmPacket packet );
    }
}
