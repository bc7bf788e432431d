/*
 * Binds a window to the layout source its data came from and keeps a global registry of those
 * bindings. mergeWDT reloads the XML layout from a Unity resource or a file path, merges the top
 * window data into the target window, and stores the loaded data as WDT. cuiWindowDataDOMManager
 * is a lazily created singleton; its static methods add, remove and look up bindings by target
 * window.
 */
using System.Collections.Generic;

namespace Castle
{
    public class cuiWindowDataDOM
    {
        public cuiWindowDataDOM(string sourcePath, cuiWindowDataType wdt, cuiWindow target, bool isResourcePath)
        {
            this.target = target;
            this.wdt = wdt;
            this.sourcePath = sourcePath;
            this.isResourcePath = isResourcePath;
        }

        /// <summary>
        /// isResourcePath chooses which reader call resolves sourcePath. The data passed to the
        /// constructor is replaced by the freshly loaded top data, and the method returns true once
        /// it completes.
        /// </summary>
        public bool mergeWDT()
        {
            cuiLayoutReader_XML layoutReader = new cuiLayoutReader_XML();
            if (isResourcePath)
            {

                layoutReader.loadFromResource(sourcePath);
            }
            else
            {
                layoutReader.loadFromPath(sourcePath);
            }

            cuiWindowDataType returnedType = layoutReader.getTopWindowDataType();
            target.mergeWindowData(returnedType);
            wdt = returnedType;

            return true;
        }

        public cuiWindow Target
        {
            get { return target; }
        }

        public cuiWindowDataType WDT
        {
            get { return wdt; }
        }

        protected string sourcePath;
        protected cuiWindow target;
        protected cuiWindowDataType wdt;
        protected bool isResourcePath = true;
    }

    public class cuiWindowDataDOMManager
    {
        protected cuiWindowDataDOMManager()
        {

        }

        protected static cuiWindowDataDOMManager inst = null;
        /// <summary>
        /// Creates the single instance on first use; every static member goes through here.
        /// </summary>
        public static cuiWindowDataDOMManager get()
        {
            if (inst == null)
            {
                inst = new cuiWindowDataDOMManager();
            }

            return inst;
        }

        public static void addDOM(cuiWindowDataDOM dom)
        {
            get().list.Add(dom);
        }

        public static void removeDOM(cuiWindowDataDOM dom)
        {
            get().list.Remove(dom);
        }

        public static void clear(cuiWindowDataDOM dom)
        {
            get().list.Clear();
        }

        public static List<cuiWindowDataDOM> List
        {
            get { return get().list; }
        }

        public static bool hasWindowDOM(cuiWindow window)
        {
            cuiWindowDataDOM dummy;
            return tryGetWindowDOM(window, out dummy);
        }

        /// <summary>
        /// Linear search in registration order: the first binding whose Target equals window wins.
        /// windowDOM is null whenever false is returned.
        /// </summary>
        public static bool tryGetWindowDOM(cuiWindow window, out cuiWindowDataDOM windowDOM)
        {
            windowDOM = null;
            foreach (cuiWindowDataDOM dom in get().list)
            {
                if (dom.Target == window)
                {
                    windowDOM = dom;
                    return true;
                }
            }

            return false;
        }

        protected List<cuiWindowDataDOM> list = new List<cuiWindowDataDOM>();
    }
}
