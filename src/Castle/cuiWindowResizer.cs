/*
 * Lets a textured window be enlarged to a larger size over the top window and shrunk back, using
 * cuiWindowAnimation. makeResizer creates three buttons as children of the target. The enlarge
 * buttons call gotoEnlarge, which re-parents the window to the top window and animates it to
 * fullSize, centred. onLargeDone then shows the reduce button. gotoReduce animates back, and
 * onReduceDone restores size, position and parent. state moves NORMAL, ENLARGE, LARGE, REDUCE,
 * then back to NORMAL.
 */
using Castle.Units;

namespace Castle
{
    public class cuiWindowResizer : cuiObject
    {
        protected enum ResizerState
        {
            NORMAL,
            ENLARGE,
            LARGE,
            REDUCE
        }

        /// <summary>
        /// All three buttons are sized to cover the whole target; makeResizer adds their images and
        /// fonts.
        /// </summary>
        protected cuiWindowResizer(cuiTexturedWindow target)
        {
            targetWindow = target;

            // Create Buttons to act as enlarge and reduce
            if (targetWindow != null)
            {
                enlargeButton = cuiButton.makeButton(targetWindow, string.Empty, string.Empty); // To be used as an enlarge button
                enlargeButton.Size = target.Size;
                enlargeButton.Pos = new Castle.Units.Vector2i(0, 0);
                enlargeButton.onClickDelegate += new Defines.OnButtonEvent(this.onEnlarge);
                enlargeButton.Show = true;

                enlargeFullButton = cuiButton.makeButton(targetWindow, string.Empty, string.Empty);
                enlargeFullButton.Size = target.Size;
                enlargeFullButton.onClickDelegate += new Defines.OnButtonEvent(this.onEnlarge);
                enlargeFullButton.Show = false;

                reduceButton = cuiButton.makeButton(targetWindow, string.Empty, "Button.Reduce"); // To be used as a reduce button
                reduceButton.Size = target.Size;
                reduceButton.Pos = new Castle.Units.Vector2i(0, 0);
                reduceButton.OnClickDelegate = this.onReduce;
                reduceButton.Show = false;
                // The reduce button shows no image unless makeResizer is given a reducePath.
                reduceButton.setTexture(cuiButton.ButtonState.Normal, null);
                reduceButton.setTexture(cuiButton.ButtonState.Hover, null);
            }
        }

        public static cuiWindowResizer makeResizer(cuiTexturedWindow target, string enlargePath, string reducePath, dtManager dtMgr)
        {
            cuiWindowResizer rzr = new cuiWindowResizer(target);

            if (enlargePath != string.Empty)
            {
                rzr.enlargeButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, enlargePath, string.Empty));
                rzr.enlargeButton.getTexture(cuiButton.ButtonState.Normal).Size = new Vector2i(75, 25);
                // Example: target width 400, render width 380 and image width 75 give x = 400 -
                // (10 + 74) = 316, placing the image at the right edge of the rendered area.
                rzr.enlargeButton.getTexture(cuiButton.ButtonState.Normal).Pos = new Vector2i(rzr.targetWindow.Size.x -
                    ((rzr.targetWindow.Size.x - rzr.targetWindow.getRenderSize().x) / 2 + rzr.enlargeButton.getTexture(cuiButton.ButtonState.Normal).Size.x - 1), 1);

                rzr.enlargeFullButton.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, enlargePath, string.Empty));
                rzr.enlargeFullButton.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(0.98f, 0.98f);
            }

            // The same handler runs on hover enter and exit, toggling the small enlarge button by
            // the full button's state.
            rzr.enlargeFullButton.onExitHoverDelegate += rzr.OnFullButtonHover;
            rzr.enlargeFullButton.onHoverDelegate += rzr.OnFullButtonHover;

            if (reducePath != string.Empty)
            {
                rzr.reduceButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, reducePath, string.Empty));
                rzr.reduceButton.getTexture(cuiButton.ButtonState.Normal).Size = new Vector2i(75, 25);
                rzr.reduceButton.getTexture(cuiButton.ButtonState.Normal).Pos = new Vector2i(rzr.targetWindow.Size.x - rzr.reduceButton.Size.x - 1, 1);
            }

            rzr.enlargeFullButton.Font = dtMgr.getFont("Button.White");
            rzr.enlargeButton.Font = dtMgr.getFont("Button.White");
            rzr.reduceButton.Font = dtMgr.getFont("Button.White");
            return rzr;
        }

        protected void OnFullButtonHover(Castle.cuiButton sender)
        {
            if (enlargeFullButton.State == cuiButton.ButtonState.Hover)
            {
                enlargeButton.Show = false;
            }
            else
            {
                enlargeButton.Show = true;
            }
        }

        public void onLargeDone(cuiWindow animationTarget)
        {
            reduceButton.Show = true;
            reduceButton.Size = animationTarget.Size;
            state = ResizerState.LARGE;
        }

        protected void onEnlarge(cuiButton sender)
        {
            gotoEnlarge();
        }

        public void gotoEnlarge()
        {
            // originalParent is captured on every call, but position and size only from NORMAL, so
            // entering from another state keeps the first recorded rect.
            originalParent = targetWindow.Parent;

            if (state == ResizerState.NORMAL)
            {
                originalPos = targetWindow.Pos;
                originalScreenPos = targetWindow.getScreenPos();
                originalSize = targetWindow.Size;
            }

            if (!useCustomFullsize)
            {
                fullSize = targetWindow.getNativeSize();
            }

            state = ResizerState.ENLARGE;

            cuiWindow topWindow = targetWindow.WindowManager.getTopWindow();
            targetWindow.Parent = topWindow;
            // Converting the saved screen position to top-window coordinates keeps the window
            // visually in place after re-parenting.
            targetWindow.Pos = originalScreenPos - targetWindow.WindowManager.getTopWindow().getScreenPos();
            resizeAnim = new cuiWindowAnimation(targetWindow);
            resizeAnim.addKey(new cuiWindowAnimation.AnimationKey(0, true, originalScreenPos - targetWindow.WindowManager.getTopWindow().getScreenPos(), originalSize));
            // The end key sits at time 1, so at default speed the enlargement takes one unit of
            // elapsed time.
            resizeAnim.addKey(new cuiWindowAnimation.AnimationKey(1.0f, true, cuiSizer.getCenterOnParent(topWindow.Size, fullSize), fullSize));

            resizeAnim.OnAnimationEnd += onLargeDone;

            resizeAnim.play();

            // Lays out the reduce button and its image against the target window's current size.
            reduceButton.sizeRelativeToParent(1.0f, 1.0f);
            if(reduceButton.getTexture(cuiButton.ButtonState.Normal) != null)
                reduceButton.getTexture(cuiButton.ButtonState.Normal).Pos = new Vector2i(targetWindow.Size.x - reduceButton.getTexture(cuiButton.ButtonState.Normal).Size.x - 1, 1);

            enlargeButton.Show = false;
            enlargeFullButton.Show = false;
        }

        protected void onReduce(cuiButton sender)
        {
            gotoReduce();
        }

        public void gotoReduce()
        {
            // Acts only in LARGE, so calls made mid-animation or in normal size are ignored.
            if (state == ResizerState.LARGE)
            {
                state = ResizerState.REDUCE;
                resizeAnim = new cuiWindowAnimation(targetWindow);
                resizeAnim.addKey(new cuiWindowAnimation.AnimationKey(0, true, targetWindow.Pos, fullSize));
                // The end rect uses originalParent's screen position plus originalPos while the
                // window is still under the top window. onReduceDone then restores originalPos
                // under originalParent.
                resizeAnim.addKey(new cuiWindowAnimation.AnimationKey(1, true, originalParent.getScreenPos() + originalPos, originalSize));
                resizeAnim.OnAnimationEnd += onReduceDone;

                resizeAnim.play();
                reduceButton.Show = false;
            }
        }

        /// <summary>
        /// Snaps back at once without the state check. stop() raises no OnAnimationEnd, so
        /// onReduceDone is called directly, and only once an enlargement has recorded
        /// originalParent.
        /// </summary>
        public void jumpToReduce()
        {
            if (resizeAnim != null)
            {
                resizeAnim.stop();
            }

            if (originalParent != null)
                onReduceDone(targetWindow);
        }

        public void onReduceDone(cuiWindow animationTarget)
        {
            enlargeButton.Show = true;
            enlargeFullButton.Show = true;

            targetWindow.Size = originalSize;
            enlargeButton.Size = originalSize;
            targetWindow.Pos = originalPos;
            targetWindow.Parent = originalParent;
            // Re-attaches the full-area button to the target, in case disable() had detached it.
            enlargeFullButton.Parent = targetWindow;

            state = ResizerState.NORMAL;

            reduceButton.Show = false;
        }

        // Setters/Getters
        public Vector2i FullSize
        {
            // Write-only. Once set, every later gotoEnlarge uses this size instead of the window's
            // native size.
            set 
            { 
                fullSize = value; 
                useCustomFullsize = true;
            }
        }

        //> Detach or reattach the resizer buttons
        public void disable(bool makeDisabled)
        {
            // Detaching sets each button's parent to null; re-attaching puts all three back under
            // the target window.
            if (makeDisabled)
            {
                enlargeButton.Parent = null;
                enlargeFullButton.Parent = null;
                reduceButton.Parent = null;
            }
            else
            {
                enlargeButton.Parent = targetWindow;
                enlargeFullButton.Parent = targetWindow;
                reduceButton.Parent = targetWindow;
            }
        }

        // State
        protected ResizerState state;

        protected cuiTexturedWindow targetWindow;

        // Window (start)
        protected cuiWindow originalParent;
        protected Vector2i originalScreenPos;
        protected Vector2i originalPos;
        protected Vector2i originalSize;

        // Window (full size)
        protected bool useCustomFullsize = false;
        protected Vector2i fullSize; // End: custom size or the target's native size

        // Resizer
        protected cuiButton enlargeButton;
        protected cuiButton enlargeFullButton;
        protected cuiButton reduceButton;

        // Animation for enlargement and reduction
        private cuiWindowAnimation resizeAnim;
    }
}
