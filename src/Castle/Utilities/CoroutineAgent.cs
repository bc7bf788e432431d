/*
 * Contract for starting a coroutine through an agent; the process gets the agent and an optional
 * parameter, null by default.
 */
using System.Collections;


namespace Castle.Utilities {
    public interface CoroutineAgentInterface {
        void startCoroutine( CoroutineYieldingProcess process, object param = null );
    }

    public delegate IEnumerator CoroutineYieldingProcess( CoroutineAgentInterface sender, object param = null );
}
