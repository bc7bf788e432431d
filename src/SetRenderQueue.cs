/*
 * Sets every material on this object's renderer to render queue 3000 plus hideQueueDepth, at Awake
 * and whenever HideQueueDepth is assigned. The applied value is kept in queueDepth.
 */
using UnityEngine;


[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    public int hideQueueDepth;
    public int queueDepth;

    protected void Awake()
    {
        // 3000 is Unity's Transparent queue, so a depth of 5 gives 3005.
        setRenderQueue (3000 + hideQueueDepth);
    }

    public int HideQueueDepth
    {
        set {
            hideQueueDepth = value;
            setRenderQueue (3000 + hideQueueDepth);
        }
    }


    public void refreshRenderQueue()
    {
        // Reapplies the stored queueDepth to the renderer's current materials.
        setRenderQueue (queueDepth);
    }

    void setRenderQueue (int depth)
    {
        queueDepth = depth;
        if (renderer != null)
        {
            // renderer.materials hands out instances owned by this renderer, so other objects
            // sharing the material keep their queue.
            Material[] materials = renderer.materials;
            for (int i = 0;i < materials.Length; i++)
            {
                materials [i].renderQueue = depth;
            }
        }
    }
}
