/*
 * Provides a first-in, first-out queue of cmPacket objects that several threads can share.
 * cmPacketQueue forwards every call to a cmPacketQueue_ThreadSafe, which guards one Queue with a
 * Mutex. The mutex is taken and released around each single operation, so each call is atomic on
 * its own but a sequence of calls is not.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Castle {
    public class cmPacketQueue : cmPacketQueueInterface {
        public cmPacketQueue() {
            ops = new cmPacketQueue_ThreadSafe();
        }

        public void enqueue( cmPacket packet ) { ops.enqueue( packet ); }
        public cmPacket dequeue() { return ops.dequeue(); }
        public bool has( cmPacket packet ) { return ops.has( packet ); }
        public void clear() { ops.clear(); }
        public int Count { get { return ops.Count; } }

        private cmPacketQueueInterface ops;
    }

    /// <summary>
    /// Each member waits on the mutex, touches the queue and releases the mutex, so only one thread
    /// reads or changes packets at a time.
    /// </summary>
    public class cmPacketQueue_ThreadSafe : cmPacketQueueInterface {
        public cmPacketQueue_ThreadSafe() {
            mutex = new Mutex();
            mutex.WaitOne();
            packets = new Queue<cmPacket>();
            mutex.ReleaseMutex();
        }

        public void enqueue( cmPacket packet )
        {
            mutex.WaitOne();
            packets.Enqueue( packet );
            mutex.ReleaseMutex();
        }

        public cmPacket dequeue()
        {
            cmPacket packet = null;
            mutex.WaitOne();
            // Queue.Dequeue throws InvalidOperationException when the queue is empty; the mutex is
            // released all the same.
            try {
                packet = packets.Dequeue();
            }
            finally {
                mutex.ReleaseMutex();
            }

            return packet;
        }

        public bool has( cmPacket packet )
        {
            bool result = false;
            mutex.WaitOne();
            // Contains uses default equality, and cmPacket overrides none, so this matches only
            // the same object and not a copy with equal fields.
            result = packets.Contains( packet );
            mutex.ReleaseMutex();
            return result;
        }

        public void clear()
        {
            mutex.WaitOne();
            packets.Clear();
            mutex.ReleaseMutex();
        }

        public int Count {
            get
            {
                int count = 0;
                mutex.WaitOne();
                count = packets.Count;
                mutex.ReleaseMutex();
                return count;
            }
        }

        private Mutex mutex;
        private Queue<cmPacket> packets;
    }
}
