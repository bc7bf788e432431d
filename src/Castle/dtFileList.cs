/*
 * Holds the list of text-source resource names that dtAutoLoader reads, and reads or writes that
 * list through cauSerializer.
 */
using System.Collections.Generic;
using Castle.Utilities;

namespace Castle
{
    public class dtFileList
    {
        /// <summary>
        /// Each entry is a resource name passed unchanged to dtManager.loadSourceFromResource.
        /// </summary>
        public List<string> Files = new List<string>();

        public void addSample()
        {
            Files.Add("defaultDt");
        }

        /// <summary>
        /// Writes a starter list holding the single entry "defaultDt" to the given path.
        /// </summary>
        public static void createConfiguration(string path)
        {
            dtFileList list = new dtFileList();
            list.addSample();
            
            writeConfiguration(path, list);
        }

        public static dtFileList readConfiguration(string path)
        {
            return cauSerializer.deserializeFromResources<dtFileList>(path, null);
        }

        public static void writeConfiguration(string path, dtFileList list)
        {
            cauSerializer.serializeToFile<dtFileList>(list, path, null);
        }
    }

}
