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
    /// The process's own iterator is the coroutine that runs.
    /// </summary>
    IEnumerator runProcess (CoroutineYieldingProcess process, object param)
    {
        return process (this, param);
    }

    public static CoroutineAgentInterface makeAgent()
    {
        GameObject obj = cuiWindowManager_Unity.@get () != null ? cuiWindowManager_Unity.@get ().gameObject : null;
        if (obj == null)
        {
            obj = GameObject.Find(COROUTINE_OBJECT_NAME);
            if (obj == null)
            {
                obj = cauGameObjectPool.Withdraw (COROUTINE_OBJECT_NAME);
            }
        }
        // Each call adds another component to the host object.
        return (CoroutineAgent_Unity)obj.AddComponent (typeof(CoroutineAgent_Unity));
    }
}
