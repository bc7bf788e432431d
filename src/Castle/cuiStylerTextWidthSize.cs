/*
 * Sizes a target window's width from the width a text control needs. It has the same structure as
 * the height styler: apply takes the required width and either uses it directly, clamps it to a
 * pixel range, or sets it and then clamps the target's relative width. Handlers on the source's
 * size, edit, show and required-height events rerun apply, and the range setters apply
 * immediately. Only the active range kind is serialized.
 */
using System.Collections.Generic;
using Castle.Units;

namespace Castle {
    public class cuiStylerTextWidthSize : cuiStyler_TextControl {
        public cuiStylerTextWidthSize() {
        }

        public cuiStylerTextWidthSize(cuiStylerTextWidthSize copy)
            : base(copy) {
            useRelativeRange = copy.useRelativeRange;
            range = copy.range;
            relativeRange = copy.relativeRange;
        }

        /// <summary>
        /// The Range and RelativeRange setters also choose the mode, pixels for Range and fractions
        /// for RelativeRange; both always reapply.
        /// </summary>
        public Vector2i Range {
            get { return range; }
            set {
                range = value;
                useRelativeRange = false;
                this.apply();
            }
        }

        public Vector2f RelativeRange {
            get { return relativeRange; }
            set {
                relativeRange = value;
                useRelativeRange = true;
                this.apply();
            }
        }

        /// <summary>
        /// Needs a target and a source text; the preventFallacy flag keeps nested calls out while
        /// the target is written.
        /// </summary>
        public override void apply() {
            if (preventFallacy || Target == null || SourceText == null)
                return;
            preventFallacy = true;
            cuiWindowManager windowMgr = Target.WindowManager;
            // Without a window manager nothing is resized, but the flag is still cleared below.
            if (windowMgr != null) {
                // Zero min and max in the active mode means no clamp: the width follows the text
                // exactly plus AppliableOffset, and the height stays.
                if (useRelativeRange == false && range.min == 0 && range.max == 0 ||
                  useRelativeRange == true && relativeRange.min == 0.0f && relativeRange.max == 0.0f) {
                    // Saved and restored around the Size assignment, so the target's relative-size
                    // flag comes out as it went in.
                    bool useRel = Target.UseRelativeSize;
                    Vector2i finalSize = new Vector2i(
                        SourceText.getRequiredWidth(), Target.Size.y) + AppliableOffset;
                    if (finalSize != Target.Size) {
                        Target.Size = finalSize;
                        Target.UseRelativeSize = useRel;
                    }
                } else {
                    if (useRelativeRange == false) {
                        int reqWidth = SourceText.getRequiredWidth();
                        // Min wins when it exceeds max. Example: a required width of 300 with
                        // Range (50,200) gives 200; a required width of 30 gives 50.
                        if (range.min > reqWidth)
                            reqWidth = range.min;
                        else if (range.max < reqWidth)
                            reqWidth = range.max;

                        Vector2i finalSize = new Vector2i(
                            reqWidth, Target.Size.y) + AppliableOffset;

                        if (finalSize != Target.Size)
                            Target.Size = finalSize;
                    } else {
                        Target.RelativeSize = Target.RelativeSize;
                        Vector2i finalSize = new Vector2i(
                          SourceText.getRequiredWidth(), Target.Size.y) + AppliableOffset;

                        if (finalSize != Target.Size)
                            Target.Size = finalSize;

                        // Switches the target to relative sizing, then clamps its relative width;
                        // with RelativeRange (0.2,0.4), a relative width of 0.1 becomes 0.2.
                        Target.UseRelativeSize = true;
                        if (relativeRange.min > Target.RelativeSize.x) {
                            Target.RelativeSize = new Vector2f(relativeRange.min, Target.RelativeSize.y);
                        } else if (relativeRange.max < Target.RelativeSize.x)
                            Target.RelativeSize = new Vector2f(relativeRange.max, Target.RelativeSize.y);
                    }
                }
            }
            preventFallacy = false;
        }

        public override cuiStyler copy() {
            return new cuiStylerTextWidthSize(this);
        }

        protected override void removeSourceEvents(cuiTextControl source) {
            source.OnSizeEvent -= onSizeEvent;
            source.onTextEditDelegate -= onTextEdit;
            source.onWindowShowEvent -= onShowEvent;
            source.onRequiredHeightUpdate -= onReqHeithEvent;
            base.removeSourceEvents(source);
        }

        /// <summary>
        /// The required-height update event also triggers a reapply, through onReqHeithEvent.
        /// </summary>
        protected override void addSourceEvents(cuiTextControl source) {
            source.OnSizeEvent += onSizeEvent;
            source.onTextEditDelegate += onTextEdit;
            source.onWindowShowEvent += onShowEvent;
            source.onRequiredHeightUpdate += onReqHeithEvent;
            base.addSourceEvents(source);
        }

        protected override void removeTargetEvents(cuiWindow target) {
            base.removeTargetEvents(target);
        }

        protected override void addTargetEvents(cuiWindow target) {
            base.addTargetEvents(target);
        }

        protected void onSizeEvent(cuiWindow sender) {
            this.apply();
        }

        protected void onReqHeithEvent(cuiWindow sender) {
            this.apply();
        }

        /// <summary>
        /// Only showing the window reapplies; hiding it leaves the width unchanged.
        /// </summary>
        protected void onShowEvent(cuiWindow sender, bool show) {
            if (show)
                this.apply();
        }

        protected void onSetText(dtTextInterface text) {
            this.apply();
        }

        protected void onSetText(string val) {
            this.apply();
        }

        protected void onSetFont(dtFontInterface font) {
            this.apply();
        }

        protected void onTextEdit(cuiTextControl sender, string newValue) {
            this.apply();
        }

        /// <summary>
        /// Writes only the active range kind, so reading it back restores that mode.
        /// </summary>
        public override List<cuiAttributePair> getSerialAttributes() {
            List<cuiAttributePair> list = base.getSerialAttributes();
            if (!useRelativeRange)
                list.Add(cuiFactory.makeAttr("Range", Range));
            else
                list.Add(cuiFactory.makeAttr("RelativeRange", RelativeRange));
            return list;
        }

        /// <summary>
        /// Setters apply each value as it is read; there is no final apply.
        /// </summary>
        public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null) {
            base.setSerialAttributes(attrList, relativeTo);
            foreach (cuiAttributePair attr in attrList) {
                switch (attr.Key) {
                    case "Range":
                        Range = cuiFactory.parseVector2i(attr.Value);
                        break;
                    case "RelativeRange":
                        RelativeRange = cuiFactory.parseVector2f(attr.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Selects whether Range or RelativeRange bounds the width.
        /// </summary>
        private bool useRelativeRange = false;
        private Vector2i range = new Vector2i(0, 0);
        private Vector2f relativeRange = new Vector2f(0.0f, 0.0f);
    }
}
