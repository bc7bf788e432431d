/*
 * Mirrors the text-control styler on the target side: Target is routed through TargetText and
 * accepts only text controls, while setting a text control as source also makes it the target when
 * none is set. TargetText swaps both window-level and text-control target hooks, reapplies, and
 * recomputes the latch through the sourced base class. Serialization adds nothing beyond the
 * inherited target and source keys.
 */
using System.Collections.Generic;

namespace Castle
{
    public class cuiStyler_TextControlTarget : cuiStyler_Sourced
    {
        cuiTextControl targetTextControl;

        protected cuiStyler_TextControlTarget()
            : base()
        {

        }

        protected cuiStyler_TextControlTarget(cuiStyler_TextControlTarget copy)
            : base(copy)
        {

        }

        public cuiTextControl TargetText
        {
            get
            {
                return targetTextControl;
            }
            set
            {
                if (value != targetTextControl)
                {
                    if (targetTextControl != null)
                    {
                        // The base hooks carry the OnWindowManagerChange subscription, so it moves
                        // along with the target text control.
                        base.removeTargetEvents(targetTextControl);
                        removeTargetEvents(targetTextControl);
                        targetTextControl = null;
                    }
                    if (value != null)
                    {
                        base.addTargetEvents(value);
                        addTargetEvents(value);
                        targetTextControl = value;
                        autoApply();
                    }
                    updateStylerLatch();
                }
            }
        }

        public override cuiWindow Target
        {
            get
            {
                return TargetText;
            }
            set
            {
                // null is not a cuiTextControl either, so assigning null here changes nothing; the
                // target is cleared through TargetText.
                if (value is cuiTextControl)
                {
                    TargetText = (cuiTextControl)value;
                }
            }
        }

        public override cuiWindow Source
        {
            set
            {
                // A text control given as source also becomes the target when there is none, then
                // the source is set as usual.
                if (value is cuiTextControl && TargetText == null)
                {
                    TargetText = (cuiTextControl)value;
                }
                base.Source = value;
            }
        }

        protected virtual void removeTargetEvents(cuiTextControl target)
        {
            base.removeTargetEvents(target);
        }

        protected virtual void addTargetEvents(cuiTextControl target)
        {
            base.addTargetEvents(target);
        }

        public override System.Collections.Generic.List<cuiAttributePair> getSerialAttributes()
        {
            return base.getSerialAttributes();
        }

        public override void setSerialAttributes(System.Collections.Generic.List<cuiAttributePair> attrList, cuiWindow relativeTo = null)
        {

            base.setSerialAttributes(attrList, relativeTo);
            // No keys of its own are read; only the inherited target and source keys take effect.
            foreach (cuiAttributePair ap in attrList)
            {
                switch (ap.Key)
                {
                    default:
                        break;
                }
            }
        }
    }
}
