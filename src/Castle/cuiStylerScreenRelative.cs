/*
 * Sizes and places a window as fractions of the viewport resolution of its window manager. apply
 * reads the resolution and scales RelativeSize and RelativePos by it along the axes chosen by
 * SizeOptions and PosOptions. It adds padding to the size, makes the position local to the parent,
 * and writes both to the target. Handlers on the target's size, screen-position and window-manager
 * events, plus the viewport's resolution-change event, trigger reapplication; the setters apply
 * too. Settings round-trip through serial attribute pairs.
 */
using System;
using System.Collections.Generic;
using Castle.Units;

namespace Castle {
    public class cuiStylerScreenRelative : cuiStyler_Base {
        /// <summary>
        /// WIDTHHEIGHT scales each axis separately. WIDTH or HEIGHT uses one resolution dimension
        /// for both components. WIDTHONLY or HEIGHTONLY changes one component. NONE leaves the
        /// value as it is.
        /// </summary>
        public enum RelativeOptions { NONE, WIDTHHEIGHT, WIDTH, HEIGHT, WIDTHONLY, HEIGHTONLY };

        public cuiStylerScreenRelative() {
        }
        public cuiStylerScreenRelative(cuiStylerScreenRelative copy)
            : base(copy) {
            this.size = copy.size;
            this.pos = copy.pos;
            posOptions = copy.posOptions;
            sizeOptions = copy.sizeOptions;
            padding = copy.padding;
        }

        /// <summary>
        /// Sets the mode and factor together and applies once; returning this lets calls chain.
        /// </summary>
        public cuiStylerScreenRelative setSize(RelativeOptions options, Vector2f relative) {
            sizeOptions = options;
            size = relative;
            this.apply();
            return this;
        }

        public cuiStylerScreenRelative setPos(RelativeOptions options, Vector2f relative) {
            posOptions = options;
            pos = relative;
            this.apply();
            return this;
        }

        /// <summary>
        /// This setter and the other option and factor setters skip apply when the new value equals
        /// the old one.
        /// </summary>
        public RelativeOptions SizeOptions {
            get { return sizeOptions; }
            set {
                if (value != sizeOptions) {
                    sizeOptions = value;
                    this.apply();
                }
            }
        }

        public RelativeOptions PosOptions {
            get { return posOptions; }
            set {
                if (value != posOptions) {
                    posOptions = value;
                    this.apply();
                }
            }
        }

        public Vector2f RelativeSize {
            get { return size; }
            set {
                if (value != size) {
                    size = value;
                    this.apply();
                }
            }
        }

        public Vector2f RelativePos {
            get { return pos; }
            set {
                if (value != pos) {
                    pos = value;
                    this.apply();
                }
            }
        }

        /// <summary>
        /// Needs a target attached to a window manager that has a viewport; otherwise nothing
        /// happens. The preventFallacy flag makes nested calls raised while the target is written
        /// return at once.
        /// </summary>
        public override void apply() {
            if (preventFallacy || Target == null || Target.WindowManager == null || Target.WindowManager.getViewport() == null)
                return;
            preventFallacy = true;
            Vector2i wRes = Target.WindowManager.getViewport().Resolution;
            // Padding is removed and re-added, so kept components stay the same and computed ones
            // gain the padding. Example: a 1920x1080 viewport with WIDTHHEIGHT and RelativeSize
            // (0.25,0.5) gives (480,540). HEIGHT with (0.1,0.1) gives a square (108,108).
            Vector2i targetSize = Target.Size - padding;
            //do size
            if (sizeOptions == RelativeOptions.HEIGHT)
                targetSize = new Vector2i(size.x * wRes.y, size.y * wRes.y);
            else if (sizeOptions == RelativeOptions.WIDTH)
                targetSize = new Vector2i(size.x * wRes.x, size.y * wRes.x);
            else if (sizeOptions == RelativeOptions.WIDTHHEIGHT)
                targetSize = new Vector2i(size.x * wRes.x, size.y * wRes.y);
            else if (sizeOptions == RelativeOptions.WIDTHONLY)
                targetSize = new Vector2i(size.x * wRes.x, targetSize.y);
            else if (sizeOptions == RelativeOptions.HEIGHTONLY)
                targetSize = new Vector2i(targetSize.x, size.y * wRes.y);

            if (targetSize + padding != Target.Size)
                Target.Size = targetSize + padding;



            // Positions are computed in screen space from the viewport origin, then made local by
            // subtracting the parent's screen position; with no parent that is (0,0).
            Vector2i parentScreenPos = new Vector2i(0, 0);
            if (Target.Parent != null)
                parentScreenPos = Target.Parent.ScreenPos;
            //do pos
            Vector2i targetPos = Target.Pos;
            // Example: HEIGHTONLY with RelativePos.y 0.5 on a 1080-high viewport, under a parent
            // at screen y 100, gives y = 540 - 100 = 440 and keeps x.
            if (posOptions == RelativeOptions.HEIGHT)
                targetPos = new Vector2i(pos.x * wRes.y, pos.y * wRes.y) - parentScreenPos;
            else if (posOptions == RelativeOptions.WIDTH)
                targetPos = new Vector2i(pos.x * wRes.x, pos.y * wRes.x) - parentScreenPos;
            else if (posOptions == RelativeOptions.WIDTHHEIGHT)
                targetPos = new Vector2i(pos.x * wRes.x, pos.y * wRes.y) - parentScreenPos;
            else if (posOptions == RelativeOptions.WIDTHONLY)
                targetPos = new Vector2i(pos.x * wRes.x - parentScreenPos.x, Target.Pos.y);
            else if (posOptions == RelativeOptions.HEIGHTONLY)
                targetPos = new Vector2i(Target.Pos.x, pos.y * wRes.y - parentScreenPos.y);

            if (Target.Pos != targetPos)
                Target.Pos = targetPos;
            preventFallacy = false;
        }

        public override cuiStyler copy() {
            return new cuiStylerScreenRelative(this);
        }

        /// <summary>
        /// Mirrors addTargetEvents, detaching the resolution handler from the current window
        /// manager's viewport before the base class cleanup.
        /// </summary>
        protected override void removeTargetEvents(cuiWindow target) {
            target.OnSizeEvent -= targetEventSize;
            target.OnScreenPosEvent -= targetEventScreenPos;
            target.OnWindowManagerChange -= targetEventWindowManager;
            if (target.WindowManager != null)
                target.WindowManager.getViewport().OnResolutionChange -= targetEvent;
            base.removeTargetEvents(target);
        }


        /// <summary>
        /// Besides the target's own events, the viewport's resolution change is watched so a resize
        /// of the view rescales the target; a window-manager change hooks the new viewport through
        /// targetEventWindowManager.
        /// </summary>
        protected override void addTargetEvents(cuiWindow target) {
            target.OnSizeEvent += targetEventSize;
            target.OnScreenPosEvent += targetEventScreenPos;
            target.OnWindowManagerChange += targetEventWindowManager;
            if (target.WindowManager != null)
                target.WindowManager.getViewport().OnResolutionChange += targetEvent;
            base.addTargetEvents(target);
        }

        /// <summary>
        /// The resolution argument is ignored; apply reads the resolution again from the viewport.
        /// </summary>
        protected void targetEvent(Vector2i resolution) {
            this.apply();
        }

        /// <summary>
        /// Subscribes to the viewport of the manager the sender now belongs to, when that manager
        /// has one.
        /// </summary>
        protected void targetEventWindowManager(cuiManagedObject sender) {
            if (sender.WindowManager.getViewport() != null)
                sender.WindowManager.getViewport().OnResolutionChange += targetEvent;
        }

        /// <summary>
        /// Target events are forwarded to the base class only when the matching mode is active.
        /// </summary>
        protected override void targetEventSize(cuiWindow sender) {
            if (sizeOptions != RelativeOptions.NONE)
                base.targetEventSize(sender);
        }

        protected override void targetEventScreenPos(cuiWindow sender) {
            if (posOptions != RelativeOptions.NONE)
                base.targetEventScreenPos(sender);
        }

        /// <summary>
        /// Writes both modes as enum names, and the factors and padding through
        /// cuiFactory.makeAttr.
        /// </summary>
        public override List<cuiAttributePair> getSerialAttributes() {
            List<cuiAttributePair> list = base.getSerialAttributes();
            list.Add(new cuiAttributePair("PosOptions", posOptions.ToString()));
            list.Add(new cuiAttributePair("SizeOptions", sizeOptions.ToString()));
            list.Add(cuiFactory.makeAttr("RelativePos", pos));
            list.Add(cuiFactory.makeAttr("RelativeSize", size));
            list.Add(cuiFactory.makeAttr("Padding", padding));
            return list;
        }

        /// <summary>
        /// Padding is added to the computed size; setting it always reapplies, even with an equal
        /// value.
        /// </summary>
        public Vector2i Padding {
            get { return padding; }
            set {
                padding = value;
                this.apply();
            }
        }

        /// <summary>
        /// Options accept a name, or an integer when Enum.Parse throws. Each setter applies as it
        /// goes, and the final apply runs once all keys are read.
        /// </summary>
        public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null) {
            base.setSerialAttributes(attrList, relativeTo);
            foreach (cuiAttributePair attr in attrList) {
                switch (attr.Key) {
                    case "PosOptions":
                        try {
                            PosOptions = (RelativeOptions)Enum.Parse(typeof(RelativeOptions), attr.Value);
                        } catch (Exception) {
                            PosOptions = (RelativeOptions)int.Parse(attr.Value);
                        }
                        break;
                    case "SizeOptions":
                        try {
                            SizeOptions = (RelativeOptions)Enum.Parse(typeof(RelativeOptions), attr.Value);
                        } catch (Exception) {
                            SizeOptions = (RelativeOptions)int.Parse(attr.Value);
                        }
                        break;
                    case "RelativePos":
                        RelativePos = cuiFactory.parseVector2f(attr.Value);
                        break;
                    case "RelativeSize":
                        RelativeSize = cuiFactory.parseVector2f(attr.Value);
                        break;
                    case "Padding":
                        Padding = cuiFactory.parseVector2i(attr.value);
                        break;
                }
            }
            apply();
        }

        /// <summary>
        /// Both modes default to NONE, so apply leaves size and position alone until a mode is set.
        /// </summary>
        private RelativeOptions sizeOptions = RelativeOptions.NONE;
        private RelativeOptions posOptions = RelativeOptions.NONE;
        private Vector2f size = new Vector2f(0, 0);
        private Vector2f pos = new Vector2f(0, 0);
        private Vector2i padding = new Vector2i(0, 0);

    }

}
