/*
 * Static holder for batched debug text; log and timerPrint have empty bodies, so print only clears
 * the batch and count.
 */
using System.Timers;

using Castle.Utilities;

namespace Castle.Utilities
{
    public class DebugLight
    {
        public DebugLight ()
        {
        }

        static string batch;
        static int count;
        static SimpleMainThreadTimer timer = null;
        public static void log (string s)
        {
        }

        protected static void timerPrint ()
        {
        }

        public static void print()
        {
            // Resets only when count is positive; nothing here ever raises count.
            if(count > 0)
            {
                count = 0;
                batch = string.Empty;
            }
        }
    }
}
