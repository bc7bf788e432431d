/*
 * Queue contract shared by cmPacketQueue and cmPacketQueue_ThreadSafe for holding packets in
 * order.
 */
namespace Castle {
    public interface cmPacketQueueInterface {
        void enqueue( cmPacket packet );
        cmPacket dequeue();
        bool has( cmPacket packet );
        void clear();
        int Count { get; }
    }
}
