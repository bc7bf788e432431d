/*
 * Runs a CoroutineYieldingProcess through Unity's StartCoroutine and passes itself as the agent.
 * makeAgent attaches a new instance to a host object, looked up first through the window manager,
 * then by name, then from a pool.
 */
using System.Collections;
using System.Xml.Serialization;

using UnityEngine;

using Castle;
using Castle.Utilities;

public class CoroutineAgent_Unity : MonoBehaviour, CoroutineAgentInterface
{
    const string COROUTINE_OBJECT_NAME = "Castle.CoroutineObj";

    public void startCoroutine (CoroutineYieldingProcess process, object param = null)
    {
        StartCoroutine (runProcess(process, param));
    }

    /// <summary>
    /// The process is invoked once during the coroutine's first step; the iterator then ends
    /// without waiting on anything.
    /// </summary>
    IEnumerator runProcess (CoroutineYieldingProcess process, object param)
    {
        process (this, param);
        yield break;
    }

    public static CoroutineAgentInterface makeAgent()
    {
        GameObject obj = cuiWindowManager_Unity.@get ().gameObject;
        if (obj == null)
        {
            obj = GameObject.Find(COROUTINE_OBJECT_NAME);
            if (obj == null)
            {
                obj = cauGameObjectPool.Withdraw (COROUTINE_OBJECT_NAME);
            }
        }
        // Each call adds another component to the host object.
        CoroutineAgent_Unity returnObj = (CoroutineAgent_Unity)obj.AddComponent (typeof(CoroutineAgent_Unity));
        return returnObj;
    }
}
