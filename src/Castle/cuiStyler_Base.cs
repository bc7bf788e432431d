/*
 * Base styler that binds to a target window and keeps itself registered on a latch window. Setting
 * Target moves the OnWindowManagerChange subscription to the new window, reapplies the styler and
 * re-registers it on the latch, which in this class is the target itself. apply is the hook
 * subclasses fill in; here it only logs. The targetEvent handlers compare against cached size and
 * positions and skip apply when nothing changed. Serialization writes the target as a name or as a
 * path relative to the latch, and reads it back by lookup under a given window or under the window
 * manager's top window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;

namespace Castle
{
    public class cuiStyler_Base : cuiStyler, cuiStylerSerializable //Base class is all types of stylers, by target, by source, etc.
    { 
        protected string name = string.Empty;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Set through Target so the event subscription and latch stay in step with it.
        /// </summary>
        protected cuiWindow target;

        //preventing cycles
        protected cuiWindow stylerLatch;

        //caching
        Vector2i sizeTargetCache;
        Vector2i screenPosTargetCache;
        Vector2i posTargetCache;

        //used to keep recursive calls from reoccuring
        //must set up styler->styler intereactions as one way for performance
        //if the derived class has multiple feedback mechanisms there could be cycles.
        protected bool preventFallacy = false;


        protected cuiStyler_Base()
            : base()
        {

        }

        /// <summary>
        /// Copies nothing from the given styler, so a base copy starts with no name, target or
        /// latch.
        /// </summary>
        protected cuiStyler_Base(cuiStyler_Base copy)
        {
            
        }

        public virtual cuiWindow Target
        {
            get
            {
                return target;
            }
            set
            {
                // Assigning the window already set does nothing, so there is no duplicate
                // subscription or extra apply.
                if (value != target)
                {
                    if (target != null)
                    {
                        // The old window is unsubscribed before the new one is hooked, so events
                        // from the previous target no longer reach this styler.
                        removeTargetEvents(target);
                        target = null;
                    }
                    if (value != null)
                    {
                        addTargetEvents(value);
                        target = value;
                        // autoApply runs only when a non-null window is set; clearing the target
                        // skips it but still updates the latch.
                        autoApply();
                    }
                    updateStylerLatch();
                }
            }
        }

        protected virtual void updateStylerLatch()
        {
            // Unregisters from the previous latch before registering on the new one, so the styler
            // does not stay listed on a window it no longer follows.
            if (stylerLatch != null)
            {
                stylerLatch.removeStyler(this);
            }
            stylerLatch = Target;
            if (stylerLatch != null)
            {
                stylerLatch.addStyler(this);
            }
        }

        public virtual void remove()
        {
            // Clearing through the setter also unsubscribes events and unregisters from the latch.
            Target = null;
        }

        protected virtual void removeTargetEvents(cuiWindow win)
        {
            //target size change
            win.OnWindowManagerChange -= HandleWinOnWindowManagerChange;
        }

        protected virtual void addTargetEvents(cuiWindow win)
        {
            //target size change
            win.OnWindowManagerChange += HandleWinOnWindowManagerChange;
        }

        /// <summary>
        /// Any window manager change on the target reapplies the styler.
        /// </summary>
        void HandleWinOnWindowManagerChange(cuiManagedObject sender)
        {
            autoApply();
        }

        /// <summary>
        /// Applies only when the value differs from the last one seen, so repeated notifications
        /// with the same size do not reapply again and again.
        /// </summary>
        protected virtual void targetEventSize(cuiWindow sender)
        {
            //do not change... avoid event overflow
            if (sender.Size == sizeTargetCache)
            {
                return;
            }
            sizeTargetCache = sender.Size;
            apply();
        }

        protected virtual void targetEventScreenPos(cuiWindow sender)
        {
            //do not change... avoid event overflow
            if (sender.ScreenPos == screenPosTargetCache)
            {
                return;
            }
            screenPosTargetCache = sender.ScreenPos;
            apply();
        }

        protected void targetEventPos(cuiWindow sender)
        {
            //do not change... avoid event overflow
            if (sender.Pos == posTargetCache)
            {
                return;
            }
            posTargetCache = sender.Pos;
            if (Target != null)
            {
                DebugLight.log(this.GetType().ToString() + " targetEventPos " + Target.getPathToParent(null));
            }
            apply();
        }

        //makeStyler autoApply uses mechanism
        protected virtual void autoApply()
        {
            apply();
        }

        //let us this for scripts or other stylers
        public virtual void apply()
        {
            if (Target != null)
            {
                DebugLight.log(this.GetType().ToString() + " apply to target " + Target.getPathToParent(null));
            }
        }

        /// <summary>
        /// Throws when there is no target, or when the given window is neither the target nor one
        /// of its ancestors; otherwise this class returns that window's data unchanged.
        /// </summary>
        public virtual cuiWindowDataType calcAppliedWindowData(cuiWindow ancestorOfTarget)
        {
            if (Target != null)
            {
                if (Target.isDescendantOf(ancestorOfTarget) || Target == ancestorOfTarget)
                {
                    return ancestorOfTarget.getWindowData();
                }
                throw new Exception("cuiStyler_Base.calcAppliedWindowData: ancestorOfTarget is NOT ancestor of Target Window");
            }
            throw new Exception("cuiStyler_Base.calcAppliedWindowData: Target == NULL");
        }

        public virtual cuiStyler copy()
        {
            return new cuiStyler_Base(this);
        }

        public virtual System.Type getUnityType()
        {
            return this.GetType();
        }

        public cuiStylerDataType getSerialData()
        {
            cuiStylerDataType data = new cuiStylerDataType();

            data.name = Name;
            // TrimStart removes leading characters found in "Castle.", so
            // Castle.cuiStyler_TextControl is stored as cuiStyler_TextControl.
            data.type = getUnityType().ToString().TrimStart("Castle.".ToCharArray());
            data.attributes = getSerialAttributes();
            return data;
        }

        public void mergeSerialData(cuiStylerDataType wdt)
        {
            // The current Target is passed as relativeTo, so names and paths are looked up under
            // it; with no Target the window manager's top window is used instead.
            setSerialAttributes(wdt.attributes, Target);
        }

        public virtual List<cuiAttributePair> getSerialAttributes()
        {
            List<cuiAttributePair> attrList = new List<cuiAttributePair>();
            String pathToParent = String.Empty;
            // A path is built only when the target is not the latch; when it is the latch, or the
            // path equals the target's name, the plain name is written.
            if (Target != stylerLatch)
            {
                pathToParent = Target.getPathToParent(stylerLatch);
            }
            if (Target != null)
            {
                if ((pathToParent != String.Empty) && (pathToParent != Target.Name))
                {
                    attrList.Add(new cuiAttributePair("TargetPath", pathToParent));
                }
                else
                {
                    attrList.Add(new cuiAttributePair("Target", Target.Name));
                }
            }
            return attrList;
        }

        public virtual void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null)
        {
            //this method has to distribute target and source in the same fashion as getSerialData
            //else switching between relative options may result into failed results
            //getSerialData has to be tested against parsed results
            foreach (cuiAttributePair ap in attrList)
            {
                // Keys are handled in list order and unknown keys are skipped, so subclasses read
                // their own keys in their overrides.
                switch (ap.Key)
                {
                    case "TargetPath":
                        if (relativeTo != null)
                        {
                            Target = relativeTo.getWindowByPath(ap.Value);
                        }
                        else
                        {
                            // Without relativeTo, lookup starts at the window manager's top
                            // window; with no manager or no top window, Target is left unchanged.
                            // Each assignment goes through the Target setter, which hooks events
                            // and applies.
                            if (cuiWindowManager_Unity.get() != null)
                            {
                                if (cuiWindowManager_Unity.get().getTopWindow() != null)
                                {
                                    Target = cuiWindowManager_Unity.get().getTopWindow().getWindowByPath(ap.Value);
                                }
                            }
                        }
                        break;

                    case "Target":
                        if (relativeTo != null)
                        {
                            Target = relativeTo.getWindowByName(ap.Value);
                        }
                        else
                        {
                            if (cuiWindowManager_Unity.get() != null)
                            {
                                if (cuiWindowManager_Unity.get().getTopWindow() != null)
                                {
                                    Target = cuiWindowManager_Unity.get().getTopWindow().getWindowByName(ap.Value);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }
}
