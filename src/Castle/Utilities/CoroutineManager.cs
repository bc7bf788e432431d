/*
 * Lazily created singleton that forwards every coroutine request to one agent, built by
 * CoroutineAgent_Unity.makeAgent the first time get is called.
 */
namespace Castle.Utilities
{
    /**
     * The CoroutineManager manages the creation and then delegation of coroutines
     * so that you don't have to worry about the underlying framework you are
     * writing with.
     */
    public class CoroutineManager : CoroutineAgentInterface
    {
        CoroutineAgentInterface inst;
        private CoroutineManager ()
        {
            inst = CoroutineAgent_Unity.makeAgent ();
        }
        static CoroutineManager self = null;
        /// <summary>
        /// The first call builds the agent, which adds a Unity component, so it belongs on the main
        /// thread.
        /// </summary>
        public static CoroutineManager @get ()
        {
            if (self == null)
            {
                self = new CoroutineManager ();
            }
            return self;
        }

        public void startCoroutine (CoroutineYieldingProcess process, object param = null)
        {
            inst.startCoroutine (process, param);
        }
    }
}
