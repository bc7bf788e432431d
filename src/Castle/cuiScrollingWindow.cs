/*
 * Turns a child area larger than the window into a draggable, scrollable view, and
 * platform-specific subclasses do the drawing. Scrolling is stored as the negated
 * ChildScreenOffset. ScrollPos clamps every request against ScrollSize and Size. ScrollSize either
 * comes from the bounding box of the children, refreshed through size and position handlers
 * attached in addSubWindow, or is set directly. It is never below the window's own Size after the
 * window resizes. Mouse and touch input share one state machine. A released drag can hand off to
 * per-frame momentum scrolling that hooks OnUpdateEvent only while it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Castle.Units;

//yes I used regions, the horror!
namespace Castle
{
    //THIS IS THE BASE CLASS 
    //
    //this is the cross-platform class for scrolling windows. This
    //class shouldn't actually draw anything, it is an implementation of a 
    //scolling window, and draws a child window that can 'scroll'

    public class cuiScrollingWindow : cuiWindow
    {
        //#################################################

        #region Event handlers
        public event Defines.BasicWindowDelegate onAutoScrollSizeChange;
        public event Defines.BasicWindowDelegate onScrollSizeChange;
        public event Defines.BasicWindowDelegate onEnableScrollingMomentumChange;
        public event Defines.BasicWindowDelegate onScrollPosChange;
        #endregion
        //#################################################

        #region Construction Methods
        private bool autoScrollSize = true;
        private bool enableScrollingMomentum = true;
        /// <summary>
        /// When true, onChildResize measures every descendant instead of only the direct children.
        /// </summary>
        private bool autoScrollSizeRecursive = false;

        //used to represent a 2d section of the screen that the user may
        //wish to view.  This is a 'virutal' viewport
        protected Vector2i scrollSize;

        /// <summary>
        /// Protected, so outside code obtains instances through makeScrollingWindow. The resize
        /// handler keeps ScrollSize at least as large as the window itself.
        /// </summary>
        protected cuiScrollingWindow(cuiWindow parent, string name = "")
            : base(parent, name)
        {
            OnSizeEvent += checkMinimumScrollSize;
            DecendantPriorityOverride = true;
        }

        /// <summary>
        /// Picks the implementation from Defines.UseCastleImpl. NONE builds this base class
        /// directly and UNITY3D defers to the Unity3D subclass factory. Any other value returns
        /// null.
        /// </summary>
        public static cuiScrollingWindow makeScrollingWindow(cuiWindow parent, string name = "")
        {
            cuiScrollingWindow rval = null;
            switch(Defines.UseCastleImpl)
            {
                case Defines.CastleImplementation.NONE: rval = new cuiScrollingWindow(parent, name); break;
                case Defines.CastleImplementation.UNITY3D: rval = cuiScrollingWindow_Unity3D.makeScrollingWindow_Unity3D(parent, name); break;
            }
            
            return rval;
        }

        //scrolls the window, takes a directional vector in pixels, use directional vectors 0-1 to
        //determine which direction (x or y) is activly scrolled
        public void scroll(Vector2i direction)
        {
            // Clamping happens in the ScrollPos setter, so an oversized direction simply stops at
            // the nearest edge.
            ScrollPos = ScrollPos + direction;
        }
        //scrolls the window based on percentage of a pane (eg. 0 equals current scroll, 0.5f equals 1/2 the pane down, 1.0f equals a pane down)
        public void scrollPercent(Vector2f direction)
        {
            // The fraction scales the window's visible Size, not ScrollSize. With Size (400,300)
            // and direction (0,0.5f), the step is (0,150) pixels.
            ScrollPos = ScrollPos + new Vector2i(new Vector2f(Size) * direction);
        }

        //scrolling window can automatically size themselves based on the sub window positions
        public bool AutoScrollSize
        {
            // Unlike the other setters, this one raises its event even when the value does not
            // change. Switching it on recomputes ScrollSize immediately from the current children.
            set
            {
                autoScrollSize = value;
                if(autoScrollSize)
                    onChildResize(null);

                if(onAutoScrollSizeChange != null)
                    onAutoScrollSizeChange(this);
            }
            get { return autoScrollSize; }
        }

        //this version of autoscrollsize will include all grandchilden of the scrolling window recursivly
        public bool AutoScrollSizeRecursive
        {
            // The right-hand assignment runs first, so the recursive flag is already set when the
            // AutoScrollSize setter calls onChildResize. That makes the recursive path the one
            // taken.
            set { AutoScrollSize = autoScrollSizeRecursive = value; }
            get { return autoScrollSizeRecursive; }
        }
        
        //the scrolling window has a 2d size for scrolling
        public Vector2i ScrollSize
        {
            // Raises the change event only on a real change. ScrollPos is not re-clamped here, so
            // a shrinking ScrollSize takes effect on the next scroll.
            set
            {
                if (scrollSize != value)
                {
                    scrollSize = value;
                    if (onScrollSizeChange != null)
                        onScrollSizeChange(this);
                }
            }
            get { return scrollSize; }
        }
        
        //flicking enabled or not
        public bool EnableScrollingMomentum
        {
            set
            {
                if (enableScrollingMomentum != value)
                {
                    enableScrollingMomentum = value;
                    if (onEnableScrollingMomentumChange != null)
                        onEnableScrollingMomentumChange(this);
                }
            }
            get { return enableScrollingMomentum; }
        }

        //if the childs are to be autoscalled based on the sizes/positions of the elements 
        //this function will determine the size of the scrollbar
        private void onChildResize(cuiWindow sender)
        {
            // The sender is not used, and every call rescans all children. With no children or
            // auto sizing off, ScrollSize keeps its last value.
            if (AutoScrollSize && SubWindows.Count > 0)
            {
                if (AutoScrollSizeRecursive)
                {
                    onChildResizeRecursive(sender);
                    return;
                }

                // Seeds both corners from the first child so the loop only needs to widen them.
                Vector2i pos = SubWindows[0].Pos;
                Vector2i size = SubWindows[0].Pos + SubWindows[0].Size;

                foreach (cuiWindow window in SubWindows)
                {
                    if (pos.x > window.Pos.x)
                        pos.x = window.Pos.x;
                    if (pos.y > window.Pos.y)
                        pos.y = window.Pos.y;

                    if (size.x < (window.Pos.x + window.Size.x))
                        size.x = (window.Pos.x + window.Size.x);
                    if (size.y < (window.Pos.y + window.Size.y))
                        size.y = (window.Pos.y + window.Size.y);
                }
                // The result is the bounding box size, max corner minus min corner. Take children
                // at (10,20) size (100,50) and (-5,200) size (30,30). The min is (-5,20), the max
                // is (110,230), and ScrollSize becomes (115,210).
                ScrollSize = size + (-1 * pos);
            }
        }
        //this version of the method above, when we are using recusion mode
        private void onChildResizeRecursive(cuiWindow sender)
        {
            // Same bounding box as onChildResize, but each child's own subtree is folded into the
            // corners as well.
            if (AutoScrollSize && SubWindows.Count > 0)
            {
                Vector2i upperLeft = SubWindows[0].Pos;
                Vector2i lowerRight = SubWindows[0].Pos + SubWindows[0].Size;

                foreach (cuiWindow window in SubWindows)
                {
                    //top window
                    if (upperLeft.x > window.Pos.x)
                        upperLeft.x = window.Pos.x;
                    if (upperLeft.y > window.Pos.y)
                        upperLeft.y = window.Pos.y;

                    if (lowerRight.x < (window.Pos.x + window.Size.x))
                        lowerRight.x = (window.Pos.x + window.Size.x);
                    if (lowerRight.y < (window.Pos.y + window.Size.y))
                        lowerRight.y = (window.Pos.y + window.Size.y);

                    //sub windows
                    onChildResizeRecursiveHelper(window, ref upperLeft, ref lowerRight);
                }
                // The corners now span every descendant that was visited.
                ScrollSize = lowerRight + (-1 * upperLeft);
            }
        }
        //helper function to find the edges of the horizontal and vectical for recurisive mode
        private void onChildResizeRecursiveHelper(cuiWindow child, ref Vector2i upperLeft, ref Vector2i lowerRight)
        {
            // Walks depth first and widens the shared corners through ref. Grandchild Pos values
            // are compared as they are, without adding the parent's Pos.
            if (child.SubWindows.Count > 0)
            {
                foreach (cuiWindow window in child.SubWindows)
                {
                    //sub windows
                    if (upperLeft.x > window.Pos.x)
                        upperLeft.x = window.Pos.x;
                    if (upperLeft.y > window.Pos.y)
                        upperLeft.y = window.Pos.y;

                    if (lowerRight.x < (window.Pos.x + window.Size.x))
                        lowerRight.x = (window.Pos.x + window.Size.x);
                    if (lowerRight.y < (window.Pos.y + window.Size.y))
                        lowerRight.y = (window.Pos.y + window.Size.y);

                    onChildResizeRecursiveHelper(window, ref upperLeft, ref lowerRight);
                }
            }
        }

        //This function is overriding the scrollsize setting so that it 
        //can't be set to any value less then the current size.
        private void checkMinimumScrollSize(cuiWindow sender)
        {
            // Runs on this window's own size events. For example, ScrollSize (300,800) with Size
            // (400,300) becomes (400,800), so the content area is never narrower or shorter than
            // the view.
            Vector2i minScrollSize = new Vector2i(ScrollSize);
            if (Size.x > minScrollSize.x)
                minScrollSize.x = Size.x;
            if (Size.y > minScrollSize.y)
                minScrollSize.y = Size.y;
            ScrollSize = minScrollSize;
        }
        #endregion
        //#################################################

        #region Scrolling Implementation
        //scoll pos as a property
        public Vector2i ScrollPos
        {
            set
            {
                // An unchanged request returns early. Otherwise each axis is clamped to 0 through
                // ScrollSize minus Size. For example, ScrollSize (1000,500), Size (400,300) and a
                // request of (700,-20) give (600,0).
                if (ScrollPos != value)
                {
                    //CLAMP THE SCROLLPOS
                    if (value.x < 0)
                        value.x = 0;
                    if (value.x > ScrollSize.x - Size.x)
                        value.x = ScrollSize.x - Size.x;
                    // When the content fits within the window on an axis, that axis is forced back
                    // to 0. This overrides the upper clamp, which would otherwise be negative.
                    if (ScrollSize.x <= Size.x)
                        value.x = 0;

                    if (value.y < 0)
                        value.y = 0;
                    if (value.y > ScrollSize.y - Size.y)
                        value.y = ScrollSize.y - Size.y;
                    if (ScrollSize.y <= Size.y)
                        value.y = 0;

                    if (ScrollPos != value)
                    {
                        // The offset is written only when the clamped value still differs, so
                        // repeated pushes against an edge fire no events.
                        ChildScreenOffset = -1 * value;

                        if (onScrollPosChange != null)
                            onScrollPosChange(this);
                    }
                }
            }
            get
            {
                // There is no separate backing field. The position is the negated offset applied
                // to the children.
                return -1 * ChildScreenOffset;
            }
        }

        /// <summary>
        /// Empty and does not call the base, so key events do nothing in a scrolling window.
        /// </summary>
        protected override void receiveKeyInput(cuiKeyEvent keyEvent)
        {
            
        }

        /// <summary>
        /// A single state is shared by mouse and touch handling, and momentum scrolling checks it
        /// every frame.
        /// </summary>
        protected enum STATE
        {
            IDLE,
            ACTIVE_SCROLLING,
            MOMENTUM_SCROLLING
        };

        //this is different from dragging because we can still scroll if 
        //the window isn't focused
        protected STATE state = STATE.IDLE;

        /// <summary>
        /// A press or held button inside the window during IDLE or MOMENTUM_SCROLLING starts a
        /// drag. A press during momentum switches the state, which makes the momentum updater
        /// detach itself on its next frame.
        /// </summary>
        protected override void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
            //STATE MACHINE
            if (state == STATE.IDLE || state == STATE.MOMENTUM_SCROLLING)
            {
                if (containsScreenPos(mouseEvent.Pos))
                {
                    if (mouseEvent.isButton(0, cuiMouseEvent.MouseState.PRESS) ||
                        mouseEvent.isButton(0, cuiMouseEvent.MouseState.DOWN))
                    {
                        if (windowManager != null)
                            windowManager.setWindowFocus(this);

                        // prevMousePos becomes the reference point for the first drag delta.
                        state = STATE.ACTIVE_SCROLLING;
                        prevMousePos = mouseEvent.Pos;
                    }
                }
            }
            else if (state == STATE.ACTIVE_SCROLLING)
            {

                // Any pointer movement while dragging marks the gesture as a scroll, not a click.
                if (Vector2i.Distance(mouseEvent.Pos, prevMousePos) > 0)
                    scrolled = true;

                // While the button is still held, each event scrolls by the delta since the
                // previous one.
                if (mouseEvent.isButton(0, cuiMouseEvent.MouseState.DOWN))
                {
                    updateState_ActiveScrolling(mouseEvent.Pos);
                }
                //track here for a agitation and momentum
                else if (EnableScrollingMomentum)
                {
                    // Here the button has been released. The last recorded drag position and the
                    // release position set the fling velocity.
                    gotoState_MomentumScrolling(prevMousePos, mouseEvent.Pos);
                    if (scrolled)
                    {
                        // The event is consumed only when the pointer actually moved, so a plain
                        // click still reaches the children and the base handling.
                        mouseEvent.use();
                        scrolled = false;
                    }
                }
                else
                {
                    //we are done scrolling
                    state = STATE.IDLE;
                    if (scrolled)
                    {
                        mouseEvent.use();
                        scrolled = false;
                    }
                }
            }
            // Reached for every event, whatever the state, so the base class always sees the input
            // after this window's handling.
            base.receiveMouseInput(mouseEvent);
        }

        /// <summary>
        /// Only X is null-checked because both curves are assigned together in
        /// gotoState_MomentumScrolling. The property is false before the first fling and once both
        /// curves report done.
        /// </summary>
        public bool Moving { get { return scrollVelocityX != null && !(scrollVelocityX.isDone() && scrollVelocityY.isDone()); } }

        //variables used in active or momentum scrolling
        private bool scrolled = false;
        /// <summary>
        /// Created per fling. They are read each frame to give pixels per second on each axis.
        /// </summary>
        private DampenCurve scrollVelocityX;
        private DampenCurve scrollVelocityY;
        /// <summary>
        /// Last pointer position seen during a mouse drag. Deltas are taken against it and then it
        /// is overwritten.
        /// </summary>
        private Vector2i prevMousePos;

        private void updateState_ActiveScrolling(Vector2i curMousePos)
        {
            // Previous minus current makes the content follow the pointer. Dragging from (100,200)
            // to (100,230) calls scroll(0,-30), moving the view 30 pixels up.
            scroll(prevMousePos - curMousePos);
            prevMousePos = curMousePos;
        }
        private void gotoState_MomentumScrolling(Vector2i prevMousePos, Vector2i curMousePos) 
        {
            // Only a transition out of ACTIVE_SCROLLING starts momentum. This also keeps the
            // update handler from being attached twice.
            if (state == STATE.ACTIVE_SCROLLING)
            {
                state = STATE.MOMENTUM_SCROLLING;

                //vector2i in mouse coords
                float deltaTime = cuiWindowManager_Unity.get().getElapsedTime();
                // Velocity is the last pointer step divided by the frame time. A 20 pixel step
                // over 0.02 seconds gives 1000 pixels per second.
                scrollVelocityX = new DampenCurve((prevMousePos.x - curMousePos.x) / deltaTime, 1.0f);
                scrollVelocityY = new DampenCurve((prevMousePos.y - curMousePos.y) / deltaTime, 1.0f);

                //advance initial velocities (this makes the motion smoother from the mouse position)
                scrollVelocityX.valAtPlusInterval(deltaTime);
                scrollVelocityY.valAtPlusInterval(deltaTime);

                //add this function, so it's only active when needed
                OnUpdateEvent += updateState_MomentumScrolling;
            }
        }
        private void updateState_MomentumScrolling() 
        {
            // Each frame, when both curves are done or the state has been changed elsewhere, the
            // handler returns to IDLE if needed and removes itself from OnUpdateEvent.
            if (state == STATE.MOMENTUM_SCROLLING)
            {
                //m/s velocity in Vector2f -> scroll units
                if (scrollVelocityX.isDone() && scrollVelocityY.isDone())
                {
                    state = STATE.IDLE;
                    OnUpdateEvent -= updateState_MomentumScrolling;
                }
                else
                {
                    float deltaTime = cuiWindowManager_Unity.get().getElapsedTime();
                    Vector2f scrollVect = new Vector2f(scrollVelocityX.valAtPlusInterval(deltaTime), scrollVelocityY.valAtPlusInterval(deltaTime));
                    // Velocity times frame time gives this frame's displacement, converted to
                    // whole pixels and clamped by ScrollPos.
                    scroll(new Vector2i(scrollVect * deltaTime));
                }
            }
            else
                OnUpdateEvent -= updateState_MomentumScrolling;
        }

        //general touchscreen control
        private int activeTouchID = 0;
        /// <summary>
        /// Last position of the tracked finger, kept as floats and converted to pixels per step.
        /// </summary>
        private Vector2f prevTouchPos;
        /// <summary>
        /// Touch shares the state field with the mouse. Only the finger recorded in activeTouchID
        /// drives a drag, and its moves are followed even outside the window bounds.
        /// </summary>
        protected override void receiveTouchInput(cuiTouchEvent touchEvent)
        {
            // An unused BEGAN touch inside the window always takes focus. It starts a drag only
            // from IDLE, so a touch during momentum does not stop the fling.
            if (!touchEvent.Used && containsScreenPos(new Vector2i(touchEvent.Pos)) && touchEvent.State == cuiTouchEvent.TouchState.BEGAN)
            {
                if (windowManager != null)
                    windowManager.setWindowFocus(this);
                
                if (state == STATE.IDLE)
                {
                    state = STATE.ACTIVE_SCROLLING;
                    prevTouchPos = touchEvent.Pos;
                    activeTouchID = touchEvent.FingerID;
                }
            }
            //scrolling (don't worry if the mouse moves out of the range)
            else if(state == STATE.ACTIVE_SCROLLING && activeTouchID == touchEvent.FingerID)
            {
                // Every MOVED event of the tracked finger scrolls and is consumed, whether or not
                // the finger moved.
                if (touchEvent.State == cuiTouchEvent.TouchState.MOVED)
                {
                    scroll(new Vector2i(prevTouchPos - touchEvent.Pos));
                    prevTouchPos = touchEvent.Pos;
                    touchEvent.use();
                }
                else if (touchEvent.State == cuiTouchEvent.TouchState.ENDED || touchEvent.State == cuiTouchEvent.TouchState.CANCELED || touchEvent.State == cuiTouchEvent.TouchState.ERROR)
                {
                    // ENDED, CANCELED and ERROR all end the drag the same way.
                    if (EnableScrollingMomentum)
                        gotoState_MomentumScrolling(new Vector2i(prevTouchPos), new Vector2i(touchEvent.Pos));
                    else
                        state = STATE.IDLE;
                }
            }
            // The base handler runs for every touch event after this handling.
            base.receiveTouchInput(touchEvent);
        }
        //#################################################
        #endregion

        #region Calculate Window Order
        public override void calculateWindowOrder(int startPosition, out int nextPosition, LinkedList<cuiWindow> orderList)
        {
            //send events for window order change
            bool order_changed = !(windowOrder == startPosition);

            //set the start position
            nextPosition = startPosition;

            //background objs
            List<cuiWindow> backgrounds = getBackgroundWindows();

            // Background windows are ordered first and each gets its own block of positions. The
            // loop advances one slot past whatever each window reports.
            foreach (cuiWindow bkg in backgrounds)
            {
                bkg.calculateWindowOrder(nextPosition, out nextPosition, orderList);
                nextPosition = nextPosition + 1;
            }

            //foreground children
            List<cuiWindow> children = new List<cuiWindow>(SubWindows);

            //remove background objects already processed
            foreach (cuiWindow bkg in backgrounds)
            {
                // Removes backgrounds from the copy so they are not ordered a second time with the
                // foreground children.
                children.Remove(bkg);
            }

            // Foreground children follow the backgrounds, in SubWindows order.
            foreach (cuiWindow child in children)
            {
                child.calculateWindowOrder(nextPosition, out nextPosition, orderList);
                nextPosition = nextPosition + 1;
            }

            // The scrolling window is appended after all of its descendants in orderList. With no
            // children and startPosition 5, it gets windowOrder 6 and returns nextPosition 7.
            orderList.AddLast(this);
            nextPosition = nextPosition + 1;

            //set the order of this window
            windowOrder = nextPosition;

            //set next pos
            nextPosition = nextPosition + 1;

            //alert windows pointing at our drag window
            if (order_changed)
                sendOnWindowOrderChange();
        }
        #endregion

        #region SubWindows
        /// <summary>
        /// Hooks the child's size and position events so ScrollSize follows child layout changes,
        /// then recomputes once for the new child.
        /// </summary>
        public override bool addSubWindow(cuiWindow window)
        {
            if (window != null)
            {
                base.addSubWindow(window);
                //alert the scrolling window whenever a child window changes size
                window.OnSizeEvent += onChildResize;
                window.OnPosEvent += onChildResize;
                onChildResize(window);
                return true;
            }
            return false;
        }

        public override bool removeSubWindow(cuiWindow window)
        {
            if (window != null)
            {
                base.removeSubWindow(window);
                window.OnSizeEvent -= onChildResize;
                window.OnPosEvent -= onChildResize;
                // Recomputes from the remaining children. If none remain, onChildResize leaves
                // ScrollSize at its previous value.
                onChildResize(window);
                return true;
            }
            return false;
        }
        #endregion
        //#################################################

        #region Save Methods
        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            // Adds the four scrolling settings to the attributes the base class saves.
            List<cuiAttributePair> childAttributes = base.getWindowDataAttributes();

            childAttributes.Add(cuiFactory.makeScrollSizeAttr(ScrollSize));
            childAttributes.Add(cuiFactory.makeScrollPosAttr(ScrollPos));
            childAttributes.Add(cuiFactory.makeAutoScrollSizeAttr(AutoScrollSize));
            childAttributes.Add(cuiFactory.makeAttr("EnableScrollingMomentum", EnableScrollingMomentum));

            return childAttributes;
        }
        public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            base.setWindowDataAttributes(attributes);

            // Attributes are applied in list order. ScrollPos clamps against the ScrollSize
            // current at that moment, and turning AutoScrollSize on recomputes ScrollSize from the
            // children, replacing any loaded value.
            foreach (cuiAttributePair attr in attributes)
            {
                switch (attr.Key)
                {
                    case "ScrollSize":
                        ScrollSize = cuiFactory.parseSize(attr.Value);
                        break;
                    case "ScrollPos":
                        ScrollPos = cuiFactory.parsePos(attr.Value);
                        break;
                    case "AutoScrollSize":
                        AutoScrollSize = cuiFactory.parseBool(attr.Value);
                        break;
                    case "EnableScrollingMomentum":
                        EnableScrollingMomentum = cuiFactory.parseBool(attr.Value);
                        break;
                }
            }
        }
        #endregion
    }
}
