/*
 * Extends the base styler with a second window, the source, and registers the styler on a window
 * shared by target and source. Setting Source mirrors the Target setter: swap the source hooks,
 * reapply, then recompute the latch. updateStylerLatch unregisters from target and source, moves
 * to the shared window found by findSharedParent, then registers again on target and source
 * wherever they differ from that latch, so no involved window lists the styler twice.
 * Serialization adds the source as a name or a latch-relative path, and reading it back recomputes
 * the latch after each source key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Castle
{
    public class cuiStyler_Sourced : cuiStyler_Base
    {
        cuiWindow source;

        protected cuiStyler_Sourced()
            : base()
        {

        }

        protected cuiStyler_Sourced(cuiStyler_Sourced copy)
            : base(copy)
        {

        }

        public virtual cuiWindow Source
        {
            get
            {
                return source;
            }
            set
            {
                if (value != source)
                {
                    if (Source != null)
                    {
                        removeSourceEvents(source);
                        source = null;
                    }
                    if (value != null)
                    {
                        addSourceEvents(value);
                        source = value;
                        autoApply();
                    }
                    updateStylerLatch(); 
                }
            }
        }

        protected override void updateStylerLatch()
        {
            // Computed before anything is removed; it is null unless target and source are both
            // set and have a window in common.
            cuiWindow newParent = findSharedParent();

            //remove to avoid dead links
            if (Target != null)
            {
                Target.removeStyler(this);
            }
            if (Source != null)
            {
                Source.removeStyler(this);
            }

            //will add new one bevor
            if (stylerLatch != newParent)
            {

                if (stylerLatch != null)
                {
                    stylerLatch.removeStyler(this);
                }

                stylerLatch = newParent;
            }

            // hasStyler keeps the styler from being registered twice when the latch did not
            // change.
            if ((stylerLatch != null) && (!stylerLatch.hasStyler(this)))
            {
                stylerLatch.addStyler(this);
            }

            //readd for interactions
            if ((Target != null) && (Target != stylerLatch))
            {
                Target.addStyler(this);
            }
            if ((Source != null) && (Source != stylerLatch) && (Source != Target))
            {
                Source.addStyler(this);
            }
        }

        /// <summary>
        /// Both hierarchies are reversed and compared pairwise; the first target-side window that
        /// also appears on the source side is returned. With Target or Source missing, or no common
        /// window, the result is null and updateStylerLatch clears the latch.
        /// </summary>
        protected cuiWindow findSharedParent()
        {
            if ((Target != null) && (Source != null))
            {
                List<cuiWindow> targetHierarchy = Target.getHierarchy();
                List<cuiWindow> sourceHierarchy = Source.getHierarchy();

                targetHierarchy.Reverse();
                sourceHierarchy.Reverse();

                //newest elements in list so we don't overshoot.. inefficient but doable for now.
                foreach (cuiWindow tParent in targetHierarchy)
                {
                    foreach (cuiWindow sParent in sourceHierarchy)
                    {
                        if (sParent == tParent)
                        {
                            return tParent;
                        }
                    }
                }
            }
            return null;
        }

        public override void remove()
        {
            // Clears only Source; Target and its subscription stay as they are.
            Source = null;
        }

        /// <summary>
        /// Empty here, so setting Source adds no subscriptions in this class; subclasses override
        /// these hooks.
        /// </summary>
        protected virtual void removeSourceEvents(cuiWindow win)
        {
            
        }

        protected virtual void addSourceEvents(cuiWindow win)
        {
            
        }

        public override cuiStyler copy()
        {
            return new cuiStyler_Sourced(this);
        }

        public override List<cuiAttributePair> getSerialAttributes()
        {
            List<cuiAttributePair> attrList = base.getSerialAttributes();
            String pathToParent = String.Empty;
            if (Source != stylerLatch)
            {
                pathToParent = Source.getPathToParent(stylerLatch);
            }
            // The source is written as a path relative to the latch when that path differs from
            // its name, otherwise by name.
            if ((pathToParent != String.Empty) && (pathToParent != Source.Name))
            {
                attrList.Add(new cuiAttributePair("SourcePath", pathToParent));
            }
            else if (Source != null)
            {
                attrList.Add(new cuiAttributePair("Source", Source.Name));
            }
            return attrList;
        }

        public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null)
        {
            //recall base class to see if I have a target attribute to set
            //still needed because of source.
            base.setSerialAttributes(attrList, relativeTo);
            // The base call sets the target first, then source keys are read, so the latch is
            // computed with both windows once the source is found.
            foreach (cuiAttributePair ap in attrList)
            {
                switch (ap.Key)
                {
                    case "SourcePath":
                        if (relativeTo != null)
                        {
                            Source = relativeTo.getWindowByPath(ap.Value);
                        }
                        else
                        {
                            if (cuiWindowManager_Unity.get() != null)
                            {
                                if (cuiWindowManager_Unity.get().getTopWindow() != null)
                                {
                                    Source = cuiWindowManager_Unity.get().getTopWindow().getWindowByPath(ap.Value);
                                }
                            }
                        }
                        updateStylerLatch(); //otherwise will never update as getSerialData writesout source before target
                        break;

                    case "Source":
                        if (relativeTo != null)
                        {
                            Source = relativeTo.getWindowByName(ap.Value);
                        }
                        else
                        {
                            if (cuiWindowManager_Unity.get() != null)
                            {
                                if (cuiWindowManager_Unity.get().getTopWindow() != null)
                                {
                                    Source = cuiWindowManager_Unity.get().getTopWindow().getWindowByName(ap.Value);
                                }
                            }
                        }
                        updateStylerLatch(); //otherwise will never update as getSerialData writesout source before target
                        break;
                }
            }
        }
    }
}
