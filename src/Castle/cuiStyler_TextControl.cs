/*
 * Sourced styler whose source must be a text control. Source is routed through SourceText, so the
 * inherited latch and serialization code see the text control, and setting a text control as
 * target also makes it the source when none is set. It keeps an offset in one of two modes: a
 * fixed Offset, or a RelativeOffset scaled by the target width and the source text's required
 * height. Setting either switches the mode and applies, and only the active mode is serialized and
 * read back.
 */
using System.Collections.Generic;
using Castle.Units;
using UnityEngine;

namespace Castle
{
    public class cuiStyler_TextControl : cuiStyler_Sourced
    {
        /// <summary>
        /// Backs Source; the inherited source field is not set by this class.
        /// </summary>
        cuiTextControl sourceTextControl;

        bool useRelativeOffset = false; //else offset is used
        Vector2i offset;
        Vector2f relativeOffset;

        protected cuiStyler_TextControl()
            : base()
        {
        }

        /// <summary>
        /// Copies the offset mode and values; target and source are not copied.
        /// </summary>
        protected cuiStyler_TextControl(cuiStyler_TextControl copy)
            : base(copy)
        {
            useRelativeOffset = copy.useRelativeOffset;
            offset = copy.offset;
            relativeOffset = copy.relativeOffset;
        }

        public cuiTextControl SourceText
        {
            get
            {
                return sourceTextControl;
            }
            set
            {
                if (value != sourceTextControl)
                {
                    if (sourceTextControl != null)
                    {
                        // Both the window-level and the text-control hooks are called, so
                        // subscriptions that subclasses add at either level are undone here and
                        // added below.
                        base.removeSourceEvents(sourceTextControl);
                        removeSourceEvents(sourceTextControl);
                        sourceTextControl = null;
                    }
                    if (value != null)
                    {
                        base.addSourceEvents(value);
                        addSourceEvents(value);
                        sourceTextControl = value;
                        autoApply();
                    }
                    updateStylerLatch();
                }
            }
        }

        public override cuiWindow Source
        {
            get
            {
                return SourceText;
            }
            set
            {
                // A non-null window that is not a cuiTextControl is ignored and the current source
                // stays.
                if (value == null || value is cuiTextControl)
                {
                    SourceText = (cuiTextControl)value;
                }
            }
        }

        public override cuiWindow Target
        {
            set
            {
                // A text control set as target also becomes the source when none is set, so a
                // styler on a single text control needs only Target.
                if (value is cuiTextControl && SourceText == null)
                {
                    SourceText = (cuiTextControl)value;
                }
                base.Target = value;
            }
        }

        public Vector2i Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
                useRelativeOffset = false;
                apply();
            }
        }

        public Vector2f RelativeOffset
        {
            get
            {
                return relativeOffset;
            }
            set
            {
                relativeOffset = value;
                useRelativeOffset = true;
                apply();
            }
        }

        /// <summary>
        /// offset, when set by relative offset, depends on the target width and the source text height
        /// </summary>
        protected Vector2i AppliableOffset
        {
            get
            {
                if (useRelativeOffset)
                {
                    if ((Target != null) && (SourceText != null))
                    {
                        // Example: target width 200, required text height 20 and relative offset
                        // (0.5, 1.5) give (100, 30). Without a target or source text the offset is
                        // (0, 0).
                        return new Vector2i(Target.Size.x * relativeOffset.x, SourceText.getRequiredHeight() * relativeOffset.y);
                    }
                    Debug.Log("Application Offset is null");
                    return new Vector2i(0, 0);
                }
                else
                {
                    return offset;
                }
            }
        }

        public override cuiStyler copy()
        {
            return new cuiStyler_TextControl(this);
        }

        protected virtual void removeSourceEvents(cuiTextControl source)
        {
            base.removeSourceEvents(source);
        }

        protected virtual void addSourceEvents(cuiTextControl source)
        {
            base.addSourceEvents(source);
        }

        public override List<cuiAttributePair> getSerialAttributes()
        {
            List<cuiAttributePair> apList = base.getSerialAttributes();
            // Only the active mode is written, so reading it back restores the same mode.
            if (!useRelativeOffset)
            {
                apList.Add(cuiFactory.makeAttr("Offset", Offset));
            }
            else
            {
                apList.Add(cuiFactory.makeAttr("RelativeOffset", RelativeOffset));
            }
            return apList;
        }

        public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null)
        {
            // Target and source are set first, so the apply run by the Offset or RelativeOffset
            // setters already sees them; if both keys appear, the later one decides the mode.
            base.setSerialAttributes(attrList, relativeTo);
            foreach (cuiAttributePair ap in attrList)
            {
                switch (ap.Key)
                {
                    case "Offset":
                        Offset = cuiFactory.parseVector2i(ap.Value);
                        break;

                    case "RelativeOffset":
                        RelativeOffset = cuiFactory.parseVector2f(ap.Value);
                        break;
                }
            }
        }
    }
}
