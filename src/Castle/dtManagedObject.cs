/*
 * Base types for the objects a dtManager stores by UID. Each keeps its UID and the manager it was
 * built with, and the manager cannot be changed afterwards.
 */
using UnityEngine;

namespace Castle
{
    public class dtObject
    {
        protected dtObject()
        {
            
        }
    }

    public class dtManagedObject : dtObject
    {
        //=== Variables
        public string UID;

        private dtManager manager;
        //=== Variables

        #region 'Constructors'
        protected dtManagedObject(dtManager manager, string uid)
        {
            this.manager = manager;
            this.UID = uid;
        }
        #endregion

        #region 'Properties'
        /// <summary>
        /// The manager instance.
        /// </summary>
        public dtManager Manager
        {
            get { return manager; }
        }
        #endregion

        public string getUID()
        {
            return UID;
        }

        /// <summary>
        /// Changes only the field. The manager's dictionary stays keyed by the old UID unless the
        /// object is removed and re-added, as dtManager.changeFontUID does.
        /// </summary>
        public void setUID(string newUID)
        {
            UID = newUID;
        }
    }
}
