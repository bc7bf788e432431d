/*
 * Reads the list of text sources from the "defaultDtList.txt" resource and loads each listed
 * resource into the shared dtManager.
 */
using UnityEngine;

namespace Castle
{
    public class dtAutoLoader
    {
        public static void Load()
        {
            dtFileList list = dtFileList.readConfiguration("defaultDtList.txt");
            if (list != null)
            {
                foreach (string f in list.Files)
                {
                    Debug.Log("read: " + f);
                    // getDTManager stores its instance before it calls Load, so this call returns
                    // that same instance and does not start another load.
                    dtManager.getDTManager().loadSourceFromResource(f);
                }
            }
        }
    }
}
