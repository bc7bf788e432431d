using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Castle.Units;
using Castle.Utilities;

namespace Castle
{
    /// <summary>
    /// A generalized window for display for Castle. Contains base page components. Should be highly inherited.
    /// </summary>
    public class cuiWindow : cuiManagedObject, cURLAddressable, cuiStylerLatchInterface, cuiWindowSerializable
    {

        /// <summary>
        /// Factory method for cuiWindows that creates the differing implementations based off of
        /// defined Baseline Castle Implementaion
        /// </summary>
        /// <returns>the cuiWindow based off of
        /// defined Baseline Castle Implementaion</returns>
        /// <remarks>
        /// This method is provided in cuiWindow and repeated in derived classes.  
        /// Any method that instantiates UI windows such as factories should
        /// check for the Castle Implemetation and use the appropriate method.
        /// </remarks>
        public static cuiWindow makeWindow(cuiWindow parent)
        {
	        cuiWindow retVal = null;
	        //decides which UI client will be used for implementation
	        if (Defines.UseCastleImpl==Defines.CastleImplementation.BASE)
	        { 
		        retVal = new Castle.cuiWindow(parent, string.Empty);
	        }
	        else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
	        {
		        retVal = cuiWindow_Unity3D.makeWindow_Unity3D(parent, string.Empty);
	        }
	         	
	        return retVal;
        }

        /// <summary>
        /// Factory method for cuiWindows that creates the differing implementatios based off of
        /// defined Baseline Castle Implementaion
        /// </summary>
        /// <param name="parent">the parent window of the new window</param>
        /// <param name="name">the name of the new window</param>
        /// <returns>the cuiWindow based off of defined Baseline Castle Implementaion </returns>
        /// <remarks>
        /// This method is provided in cuiWindow and repeated in derived classes.  
        /// Any method that instantiates UI windows such as factories should
        /// check for the Castle Implemetation and use the appropriate method.
        /// </remarks>
        public static cuiWindow makeWindow(cuiWindow parent, string name)
        {
	        cuiWindow retVal = null;
	        //decides which UI client will be used for implementation
	        if (Defines.UseCastleImpl==Defines.CastleImplementation.BASE)
	        { 
		        retVal = new Castle.cuiWindow(parent, name);
	        }
	        else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
	        {
		        retVal = cuiWindow_Unity3D.makeWindow_Unity3D(parent, name);
	        }
	         	
	        return retVal;
        }

        private Vector2i screenPos;
        protected Vector2i pos;
        private bool useRelativePos = false;
        protected Vector2f relativePos; //relative to parent's size

        protected Vector2i size;
        private Vector2i childScreenOffset = new Vector2i(0,0);//Allows for offsets to be maintained as opposed to top-left aligning all the children
        private bool useRelativeSize = false;
        protected Vector2f relativeSize = new Vector2f(1, 1); //relative to parent's size

        protected bool focused = false;
        protected bool debugBorder = false;
        protected bool show = true;
        protected bool mainLoopTrigger = false;
        private string debug = string.Empty;

        /// <summary>
        /// cuiWindow name
        /// </summary>
        protected string name = string.Empty;

        /// <summary>
        /// parent window. If null, it is a root window
        /// </summary>
        protected cuiWindow parent = null;

        protected cmEvent.EventPriority eventPriority = cmEvent.EventPriority.VERBOSE;

        /// <summary>
        /// Determines how drawing for this window and all its children
        /// should be sorted with respect to the rest of the UI
        ///
        /// A higher value means that that window should be drawn
        /// on top all the other windows with lower values.
        /// </summary>
        protected int windowOrder = 0;

        /// <summary>
        /// This switch determines the window hierachy's draw/interpret order
        /// There are two states:
        ///       ON : Children are drawn first, parent is drawn later (able to clobber all child windows)
        ///       OFF: Parent is drawn first, children are drawn later (on top of parent)
        /// </summary>
        protected bool decendantPriorityOverride = false;
        
        /// <summary>
        /// If we should consider this cuiWindow and all of its subWindows to be shown
        /// Allows hierarchical show relations, to what I think is a more intuitive
        /// relation than stencils (as previously done).
        ///
        /// Each cuiWindow has a show variable that can be affected by its parent, and if this changes,
        /// windowShow is changed, and cascades down. 
        ///
        /// This way, both the parent and the window can mildly affect the windowShow variable.
        /// </summary>
        private bool windowShow = true;
        public bool WindowShow { get { return windowShow; } set { if (value != windowShow) { windowShow = value; if (onWindowShowEvent != null) onWindowShowEvent(this, windowShow); } } }
        public void updateWindowShow(cuiWindow sender, bool parentWindowShow)
        {
            if (show)
                WindowShow = parentWindowShow;
            else
                WindowShow = false;
        }



        protected cuiGraphicControl background = null;

        //child windows
        private List<cuiWindow> subWindows = null;
        
        private LinkedList<cuiStyler> stylers = new LinkedList<cuiStyler>();

        //Events to track stuff
        //most of the events use BasicWindowDelegate
        public event Defines.MouseEventDelegate OnMouseEvent;
        public event Defines.KeyEventDelegate OnKeyEvent;
        public event Defines.TouchEventDelegate OnTouchEvent;
        public event Defines.BasicWindowDelegate OnNameEvent;
        public event Defines.BasicWindowDelegate OnChildScreenOffsetEvent;
        public event Defines.BasicWindowDelegate OnScreenPosEvent;
        public event Defines.BasicWindowDelegate OnPosEvent;
        public event Defines.BasicWindowDelegate OnSizeEvent;
        public event Defines.OnWindowShow onWindowShowEvent;
        public event Defines.OnWindowShow OnShowEvent;
        public event Defines.OnWindowUpdate OnUpdateEvent;
        public event Defines.BasicWindowDelegate OnWindowUpdateEvent;
        public event Defines.OnWindowFocus onWindowFocus;
        public event Defines.BasicWindowDelegate OnParentEvent;
        public event Defines.ChildWindowDelegate OnChildEvent;

        //Event related to drawOrderNumber change
        public event Defines.BasicWindowDelegate OnWindowOrderChange;
        protected void sendOnWindowOrderChange()
        {
            //If notifications turned off, or no one is subscribed for the event
            if (OnWindowOrderChange == null)
                return;

            OnWindowOrderChange(this);
        }
        
        /// <summary>
        /// The default constructor
        /// </summary>
        /// <param name="parent">the parent</param>
        protected cuiWindow(cuiWindow parent)
        {
            this.parent = parent;
            this.show = true;
            this.name = this.GetType().ToString(); // by default, just set name to type
            this.subWindows = new List<cuiWindow>();

            //auto attach to parent
            if (parent!=null)
            {
                parent.addSubWindow(this);
            }
        }

        /// <summary>
        /// The default constructor
        /// </summary>
        /// <param name="parent">the parent</param>
        /// <param name="name">the name</param>
        protected cuiWindow(cuiWindow parent, string name)
        {
            this.parent = parent;
            this.show = true;

            // set name
            if (name == string.Empty)
                this.name = this.GetType().ToString(); // by default, just set name to type
            else
                this.name = name;

            this.subWindows = new List<cuiWindow>();

            //auto attach to parent
            if (parent!=null)
            {
                parent.addSubWindow(this);
            }
        }

        /// <summary>
        /// The destructor
        /// <remarks>
        /// Make sure to finalize your classes rather than defining destructor
        /// </remarks>
        /// </summary>
        ~cuiWindow()
        {
            destroy();
        }

        /// <summary>
        /// Destroys this and all of its subwindows, recursively
        /// </summary>
        public void destroy()
        {
            foreach (cuiWindow window in this.subWindows)
            {
                window.destroy();
            }

            this.destroyThis();
        }

        /// <summary>
        /// same as destroy, except it only destructs its own UI elements,
        /// and not its subwindows.
        /// </summary>
        protected virtual void destroyThis()
        {
        }

        /// <summary>
        /// update that gets called every main game tick
        /// </summary>
        public void update()
        {
            try
            {
                //get the final subtotal first
                foreach (cuiWindow window in this.subWindows)
                {
                    window.update();
                }
            }
            catch
            {
            }
            // Issue the update event to tell the window that
            // it should update its stylers.
            if (OnUpdateEvent != null) OnUpdateEvent();

            // Issue the update event to do whatever else the
            // game object wishes to do on this tick.
            if (OnWindowUpdateEvent != null) OnWindowUpdateEvent(this);
        }

        /// <summary>
        /// draws self
        /// </summary>
        public virtual void draw()
        {
	        if (this.Show) {
		        if ((debugBorder)||(Defines.ShowDebugWindowBorders)) {
			        if (debug!=string.Empty) {
				        Debug.LogWarning(debug);
				        debug=string.Empty;
			        }

			        drawBorder();
		        }          

		        drawBackground();

		        //draw itself
		        drawThis();
	
		        //now draw the children
		        foreach (cuiWindow window in this.subWindows) {
			        if (!isBackground(window)) {
				        window.draw();
			        }
		        }
	        }
        }

        /// <summary>
        /// Draws a debug border around the cuiWindow
        /// </summary>
        protected virtual void drawBorder() {

	        Vector2i scrPos = getScreenPos();
	        Rect windowRect = new Rect(scrPos.x, scrPos.y, size.x, size.y);
	        GUI.Box(windowRect, "border");
        }

        protected virtual void drawBackground()
        {
	        if (Defines.UseCastleImpl==Defines.CastleImplementation.BASE) {
		        if (background!=null) {
			        background.draw();
		        }
	        }
        }

        /// <summary>
        /// Still pretty much necessary (serves as a virtual function to do real drawing)
        /// </summary>
        protected virtual void drawThis() {
        }

        ////////////////////---------CHILDREN---------////////////////

        /// <summary>
        /// adds a window as a subwindow
        /// </summary>
        /// <param name="window">the child window</param>
        /// <returns>boolean determining if the child was inserted</returns>
        public virtual bool addSubWindow(cuiWindow window)
        {
            bool retVal = false;
            if (window != null)
            {
                // window parenting handles all drawOrderNumber changes and 
                //   are propagated in the calculateDrawOrder call at the end
                window.removeFromParent();

                // adds window to the list and sets its parent
                subWindows.Add(window);

                // We need the child to know when the parent updates its position
                // so it can update the screenPos.
                OnScreenPosEvent += new Defines.BasicWindowDelegate(window.onParentPosChange);
                OnChildScreenOffsetEvent += new Defines.BasicWindowDelegate(window.onParentPosChange);
                OnSizeEvent += new Defines.BasicWindowDelegate(window.onParentSizeChange);
                onWindowShowEvent += window.updateWindowShow;

                // We don't need to subscribe to onWindowFocus, because
                // window focus is now completely handled by cuiWindowManager

                //here we update the parent
                window.parent = this;
                window.WindowManager = windowManager;
                window.updateScreenPos();
                window.updateWindowShow(this, WindowShow);

                // Tell the child about the change in parent
                if (window.OnParentEvent != null) window.OnParentEvent(window);

                // Issue the child event in case anyone is listening
                if (OnChildEvent != null) OnChildEvent(this, window);

                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Removes the window as a subwindow
        /// </summary>
        /// <param name="window">the window to be removed</param>
        /// <returns>boolean determining if it was removed</returns>
        public virtual bool removeSubWindow(cuiWindow window)
        {
            bool retVal = false;
            if (window != null)
            {
                if (subWindows.Contains(window)) {
                    // remove window from child list
                    subWindows.Remove(window);

                    // clear the window's parent
                    window.parent = null;

                    // Hide the window
                    window.updateWindowShow(null, false);

                    // We don't need to unsubscribe to onWindowFocus, because
                    // window focus is now completely handled by cuiWindowManager

                    // Clear window manager
                    window.WindowManager = null;

                    // Update the screen position now that the parent is gone
                    window.updateScreenPos();

                    // Tell the child about the change in parent
                    if (window.OnParentEvent != null) window.OnParentEvent(window);

                    // Issue the child event in case anyone is listening
                    if (OnChildEvent != null) OnChildEvent(this, window);

                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Shortcut to remove this cuiWindow from its parent
        /// </summary>
        public virtual void removeFromParent() {
            if (WindowManager != null)
            {
                WindowManager.notifyWindowOrderChange();
            }

            if (parent != null)
            {
                parent.OnScreenPosEvent -= new Defines.BasicWindowDelegate(this.onParentPosChange);
                parent.OnChildScreenOffsetEvent -= new Defines.BasicWindowDelegate(this.onParentPosChange);
                parent.OnSizeEvent -= new Defines.BasicWindowDelegate(this.onParentSizeChange);
                parent.onWindowShowEvent -= this.updateWindowShow;
                parent.removeSubWindow(this);
                parent = null;
            }
        }

        /// <summary>
        /// Gets windows by checking all windows with desired point (in global coords)
        /// This gets front most window rather than the back most (very important that it
        /// gets the drawn at window, which is the window)
        /// </summary>
        /// <param name="point">the point in global coordinates</param>
        /// <returns></returns>
        public cuiWindow getWindowByFocus(Vector2i point) {
	        if (!this.Show) {
		        return null;
	        }

	        cuiWindow retVal = null;
	        int num = this.subWindows.Count;
	        for (int i = num - 1; i >= 0; i--) {
		        retVal = this.subWindows[i].getWindowByFocus(point);
		        if (retVal != null) {
			        return retVal;
		        }
	        }
	        if (this.containsScreenPos(point)) {
		        return this;
	        } else {
		        return null;
	        }
        }


        /// <summary>
        /// gets the window by its name. Uses breadth-first search
        /// If you wish to access
        /// parent, you must use .. to access (e.g. getWindowByName("..") )
        /// </summary>
        /// <param name="windowName"></param>
        /// <returns></returns>
        public cuiWindow getWindowByName(string windowName)
        {
	        if (windowName == "..") {
		        return parent;
	        }

            if (windowName == ".")
            {
                return this;
            }

	        Queue<cuiWindow> q = new Queue<cuiWindow>();
	        q.Enqueue(this);
            while (q.Count>0)
            {
                cuiWindow w = q.Dequeue();
                if (w.Name == windowName)
                {
                    return w;
                }
                foreach (cuiWindow win in w.subWindows)
                {
                    q.Enqueue(win);
                }
            }
            return null;
        }

        /// <summary>
        /// gets the window by its path
        /// path uses ":" as delimiters. Does not use same logic as File because the character "/" is greatly utilized by
        /// XML
        /// </summary>
        /// <param name="windowPath"> the path to the window, with all containing nodes seperated with ":"</param>
        /// <returns>cuiWindow reference to the window. If it does not exist, returns null</returns>
        public cuiWindow getWindowByPath(string windowPath)
        {
	        string [] paths = windowPath.Split(':');
	        cuiWindow node = this;
            foreach(string path in paths)
            {
                if (path==".")
                {
                    continue;
                }

                if (path==".."){
                    node=node.parent;
                } else {
                    cuiWindow tmp = node.getSubWindowByName(path);
                    if (tmp==null){
                        return null;
                    } else {
                        node=tmp;
                    }
                }
            }
	        return node;
        }

        /// <summary>
        /// gets the window by its path
        /// path uses ":" as delimiters. Does not use same logic as File because the character "/" is greatly utilized by
        /// XML
        /// </summary>
        /// <typeparam name="T">The window type</typeparam>
        /// <param name="windowPath"> the path to the window, with all containing nodes seperated with ":"</param>
        /// <returns>cuiWindow reference to the window. If it does not exist, returns null</returns>
        public T getWindowByPath<T>(string windowPath) where T:cuiWindow 
        {
	        string [] paths = windowPath.Split(':');
	        cuiWindow node = this;
            foreach(string path in paths)
            {
                if (path=="..")
                {
                    node=node.parent;
                } else if (path==".") {
                    node = node;
                } else {
                    cuiWindow tmp = node.getSubWindowByName(path);
                    if (tmp==null){
                        return null;
                    } else {
                        node=tmp;
                    }
                }
            }

            if (node is T)
            {
                return (T)node;
            }
            else
            {
                return null;
            }
        }

	    /// <summary>
	    /// Gets the path from this node to its parent
	    /// </summary>
	    /// <param name="ancestor">this node's hierarchical parent, if null, will have to go to root and this will 
	    /// just return the path from root to this node</param>
	    /// <returns>the path from this node to its parent, delimited with ':'</returns>
	    public string getPathToParent(cuiWindow ancestor) {
		    string path = Name;
		    cuiWindow child = Parent;

		    while(child!=null && !object.ReferenceEquals(ancestor, child)){
			    path = child.Name + ":" + path;
			    child = child.Parent;
		    }

            if (child == null && !object.ReferenceEquals(ancestor, child))
            {
                path = string.Empty; // null is not actually an direct ancestor
            }

		    return path;
	    }

	    /// <summary>
	    /// Determines if this cuiWindow is a descendant of another cuiWindow
	    /// </summary>
	    /// <param name="ancestor">the possible ancestor</param>
	    /// <returns>true, if this is descendents from their ancestory, false otherwise</returns>
	    public bool isDescendantOf(cuiWindow ancestor) {
		    return getPathToParent(ancestor)!=string.Empty;
	    }

        /// <summary>
        /// same as getWindowByName but restricted to direct children
        /// </summary>
        /// <param name="name"> the child window's name</param>
        /// <returns>
        /// the direct child cuiWindow whose name matches the one specified.
        /// if two children have same name, first in the windowchild list will be served
        /// </returns>
        public cuiWindow getSubWindowByName(string name)
        {
	        foreach (cuiWindow window in subWindows)
	        {
		        if (window.Name == name)
		        {
			        return window;
		        }
	        }
	        return null;
        }

        /// <summary>
        /// Gets all windows by name. This returns an array list for UI elements that share the same name
        /// It uses breadth first search
        /// </summary>
        /// <param name="windowName"></param>
        /// <returns></returns>
        public List<cuiWindow> getAllWindowsByName(string windowName)
        {
	        List<cuiWindow> windows = new List<cuiWindow>();
	        Queue<cuiWindow> q = new Queue<cuiWindow>();
	        q.Enqueue(this);
            while (q.Count>0)
            {
                cuiWindow w = q.Dequeue();
                if (w.Name == windowName)
                {
                    windows.Add(w);
                }
                foreach (cuiWindow win in w.subWindows)
                {
                    q.Enqueue(win);
                }
            }

            return windows;
        }


        /// <summary>
        /// Gets this window and all windows below it of the specified type
        /// It uses breadth first search
        /// </summary>
        /// <typeparam name="T"> the type of cuiWindow</typeparam>
        /// <returns>
        /// all cuiWindows of the specified type
        /// </returns>
        public List<T> getAllSubWindowsByType<T>() where T : cuiWindow
        {
            List<T> subs = new List<T>();
            Queue<cuiWindow> q = new Queue<cuiWindow>();
            q.Enqueue(this);
            while (q.Count > 0)
            {
                cuiWindow w = q.Dequeue();
                if (w is T)
                {
                    subs.Add((T)w);
                }
                foreach (cuiWindow win in w.subWindows)
                {
                    q.Enqueue(win);
                }
            }

            return subs;
        }


        /// <summary>
        /// Input handlers
        /// </summary>
        public virtual void handleInput(List<cuiInputEvent> inputEvents)
        {
	        if(!WindowShow)
		        return;
	        //Process all inputs
            foreach (cuiInputEvent inputEvent in inputEvents)
            {
		        //Based on the event type we call the relevent event handling function
		        if (inputEvent.getInputEventType()==cuiInputEvent.InputEventType.Key)
		        {
                    receiveKeyInput((cuiKeyEvent)inputEvent);
                    if (OnKeyEvent != null)
                        OnKeyEvent((cuiKeyEvent) inputEvent);
		        }
                else if (inputEvent.getInputEventType() == cuiInputEvent.InputEventType.Mouse)
		        {
                    receiveMouseInput((cuiMouseEvent)inputEvent);
                    if (OnMouseEvent != null)
                        OnMouseEvent((cuiMouseEvent)inputEvent);
		        }
		        else if (inputEvent.getInputEventType()==cuiInputEvent.InputEventType.Touch)
		        {
                    receiveTouchInput((cuiTouchEvent)inputEvent);
                    if (OnTouchEvent != null)
                        OnTouchEvent((cuiTouchEvent)inputEvent);
		        }
                else if (inputEvent.getInputEventType() == cuiInputEvent.InputEventType.TouchGroup)
                {
                    // In the case of touch groups, we want to offer every touch event
                    // to the window in question *before* we resolve any of them.
                    // This is to solve the following issue, a window may use
                    // the touch group as a swipe event. In this case when the first
                    // touch event (always the gathering event for 2-finger swipes) is processed,
                    // the swipe was registered and then immediately the touch event
                    // will be marked "used" and not passed up the hierarchy.
                    // Offering them all first to every window, then resolving them
                    // will prenvet that, because the Offers will all be there
                    // before the events are resolved.

                    cuiTouchGroupEvent touchGroupEvent = ((cuiTouchGroupEvent) inputEvent);
                    foreach (KeyValuePair<int, cuiTouchEvent> touchEvent in touchGroupEvent.touches)
                    {
                        receiveTouchInput(touchEvent.Value);
                    }

                    foreach (KeyValuePair<int, cuiTouchEvent> touchEvent in touchGroupEvent.touches)
                    {
                        if (OnTouchEvent != null)
                            OnTouchEvent(touchEvent.Value);
                    }
                }
            }
	        //Process all resolves
	        resolveInput();
        }

        protected virtual void receiveKeyInput(cuiKeyEvent keyEvent)
        {
        }


        protected virtual void receiveMouseInput(cuiMouseEvent mouseEvent)
        {
	        //If this event has been used, or this window does not contain the event position, then stop.
            if (!mouseEvent.Used && containsScreenPos(mouseEvent.Pos) && mouseEvent.isButton(0, cuiMouseEvent.MouseState.PRESS))
	        {
                if (windowManager != null)
                {
                    windowManager.setWindowFocus(this);
                }
	        }
        }

        protected virtual void receiveTouchInput(cuiTouchEvent touchEvent)
        {
	        if (!touchEvent.Used && containsScreenPos(new Vector2i(touchEvent.Pos)) && touchEvent.State==cuiTouchEvent.TouchState.BEGAN)
	        {
                if (windowManager != null)
                {
                    windowManager.setWindowFocus(this);
                }
	        }
        }

        protected virtual void resolveInput()
        {
        }

        public String Name { get { return name; } set { name = value; if (OnNameEvent!=null) OnNameEvent(this); } }



        public Vector2i ScreenPos
        {
            get { return screenPos; }
            set
            {
                if (Parent != null)
                    Pos = value - Parent.ScreenPos - (Parent.isBackground(this) ? new Vector2i(0, 0) : Parent.ChildScreenOffset);
                else
                
                    Pos = value;
            }
        }

        //notifies children of screen position
        public Castle.Units.Vector2i getScreenPos()
        {
            return screenPos;
        }

        /// <summary>
        /// The offset of all childrens's positions
        /// </summary>
        public Vector2i ChildScreenOffset { get { return childScreenOffset; } set { if (childScreenOffset!=value) { childScreenOffset = value; if (OnChildScreenOffsetEvent!=null) OnChildScreenOffsetEvent(this); } } }

	    /// <summary>
	    /// updates the screen position and notifies listeners via event
	    /// <remarks>
        /// Optimization?
	    /// Uses references for once.
	    /// This method is most likely a safe place to ref this,
	    /// but we left it unref because it could lead to some
	    /// dirty cascading issues
        /// </remarks>
	    /// </summary>
        public virtual void updateScreenPos()
        {
	        // keeps this gentle with the baseline GC
	        Vector2i updatedScreenPos = new Vector2i(pos); // necessary to avoid direct modification of pos
	        if (parent != null)
	        {
	            updatedScreenPos += parent.ScreenPos;

	            //Check if the parent is a background window
	            if (!parent.isBackground(this))
	            {
	            	updatedScreenPos += parent.ChildScreenOffset;
	            }
	        }

	        //only update if the screenPos is different
	        if (screenPos != updatedScreenPos)
	        {
	            screenPos = updatedScreenPos;

	            // Update all the children with a new screen position
	            if (OnScreenPosEvent != null) 
	                OnScreenPosEvent(this);
	        }
        }

        /// <summary>
        /// Determines if a point falls within this control's boundaries
        /// </summary>
        /// <param name="point">the point in screen position</param>
        /// <returns>boolean determining if position falls within</returns>
        public bool containsScreenPos(Vector2i point)
        {
	        int dx = point.x-ScreenPos.x;
            int dy = point.y-ScreenPos.y;
            return  ((dx>=0)&&(dx<=Size.x)&&(dy>=0)&&(dy<=Size.y));
        }

        /// <summary>
        /// the cuiWindow's position
        /// </summary>
        public virtual Vector2i Pos
        {
	        get
	        {
		        return pos;
	        }
            set
            {
                setPosition(value);
                useRelativePos = false;
            }
        }

        //Non-Virtual Pos forces SetPosition to be called, allowing virtual class to use
        //non-virtual capabilities in Pos.set
        protected void setPosition(Vector2i newPos)
        {
            bool posChangedEvent = pos != newPos;

            //check if new position is different. We use this flag
            pos = newPos;
            updateScreenPos();

            //If the position changed from the last Pos value then call the Pos changed event
            if (posChangedEvent && OnPosEvent != null) OnPosEvent(this);
        }

        /// <summary>
        /// If this window should follow relative positions
        /// </summary>
        public bool UseRelativePos {
            get { return useRelativePos; }
            set { if (value){
					if (parent != null && parent.Size.x != 0 && parent.Size.y != 0)
					{
						RelativePos = new Vector2f((float) pos.x / parent.Size.x,
						                       (float) pos.y / parent.Size.y);
					} else {
						RelativePos = new Vector2f(1,1);
					}

				} else {
                    useRelativePos = value;
                }
            }
        }

        /// <summary>
        /// The relative position of the window based off its parent's size
        /// </summary>
        public virtual Vector2f RelativePos
        {
            get
            {
                return relativePos;
            }
            set
            {
                //have to defend against NAN because of the way the serialization stack is set up
                if (float.IsNaN(value.x)) value.x = 0;
                if (float.IsNaN(value.y)) value.y = 0;

                relativePos = value;
                useRelativePos = true;
                calculateRelativeRegion();
            }
        }

        /// <summary>
        /// If the parent (who called this method) positon's changed,
        /// we update relative progress and broadcast the position changed event
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        protected void onParentPosChange(cuiWindow sender)
        {
            calculateRelativeRegion();
            if (OnPosEvent != null) OnPosEvent(this);
        }

        /// <summary>
        /// If the parent (who called this method) positon's changed,
        /// we update relative progress and broadcast the position changed event
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        protected virtual void onParentSizeChange(cuiWindow sender)
        {
            calculateRelativeRegion();
        }

        /// <summary>
        /// recalculates relative screen region
        /// </summary>
        protected void calculateRelativeRegion()
        {
            //This assumes the parent exists.  If the parent doesn't exist it uses the size of the WindowView
            //(which is the Camera Resolution
            Vector2i parentSize;
            parentSize = new Vector2i ();
            
            if(parent != null)
            {
                parentSize = parent.Size;    
            }
            // GameObject was enabled before being attached to a WidowManager
            else if(WindowManager != null && WindowManager.getViewport() != null)
            {
                parentSize = WindowManager.Viewport.Resolution;    
            }
            
            //update relative pos
            if (useRelativePos)
            {
                //relative pos
                setPosition(new Vector2i(
                    (int) (relativePos.x * parentSize.x), (int) (relativePos.y * parentSize.y)));
            }

            //update relative size
            if (useRelativeSize)
            {
                //relative pos
                setSize(new Vector2i(
                    (int)(relativeSize.x * parentSize.x), (int)(relativeSize.y * parentSize.y)));
            }

            updateScreenPos();
        }


        /// <summary>
        /// Size of the cuiWindow
        /// </summary>
        public virtual Vector2i Size
        {
	        get {
                return size;
            }
            set
            {
                useRelativeSize = false;
                setSize(value);
            }
        }

        /// <summary>
        /// Sizes this window relative to the parent's size
        /// </summary>
        /// <param name="percentX">percent from 0 to 1</param>
        /// <param name="percentY">percent from 0 to 1</param>
        public virtual void sizeRelativeToParent(float percentX = 1, float percentY = 1) {
		    RelativeSize = new Vector2f(percentX, percentY);
	        }

        protected virtual void setSize(Vector2i newSize)
        {
            // note if this is a change in size
            bool sizeChangeEvent = size != newSize;

            // update the pos
            size = newSize;

            // send the size change event if something just changed
            if (sizeChangeEvent && OnSizeEvent != null) OnSizeEvent(this);
        }

	    /// <summary>
	    /// If this window should follow relative sizes
	    /// </summary>
	    public bool UseRelativeSize {
		    get { return useRelativeSize; }
		    set { if (value){
				    if (parent != null && parent.Size.x != 0 && parent.Size.y != 0)
				    {
					    RelativeSize = new Vector2f((float) size.x / parent.Size.x,
					                            (float) size.y / parent.Size.y);
				    }
			        }
			    else {
				    useRelativeSize = value;
			        }
		        }
	        }

	    /// <summary>
	    /// The relative size of the window based off its parent's size
	    /// </summary>
        public virtual Vector2f RelativeSize
		    {
		        get
		        {
			        return relativeSize;
		        }
		        set
		        {
			        //have to defend against NAN because of the way the serialization stack is set up
			        if (float.IsNaN(value.x)) value.x = 0;
			        if (float.IsNaN(value.y)) value.y = 0;

			        relativeSize = value;
			        useRelativeSize = true;
			        calculateRelativeRegion();
		        }
	        }

        public bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    if (this.onWindowFocus != null)
                    {
                        this.onWindowFocus(this, focused);
                    }

                }

            }
        }

        //only to be used by cuiWindowManager
        public void setFocusOnWindow(cuiWindow window)
        {
            bool newFocus = this == window;
            if (newFocus != Focused)
            {       
                this.Focused = (this == window);
            }

            try
            {
                if (!decendantPriorityOverride)
                {
                    foreach (cuiWindow windowChild in subWindows)
                    {
                        windowChild.setFocusOnWindow(window);
                    }
                }
            }
            catch (Exception e)
            {
                // do nothing :(
            }
        }

        public cmEvent.EventPriority EventPriority { get { return eventPriority; } set { eventPriority = value; } }        

        /// <summary>
        /// If the window debug border should show
        /// </summary>
        public bool DebugBorder { get { return debugBorder; } set { debugBorder = value; } }

        /// <summary>
        /// If the window should show to the screen
        /// </summary>
        public bool Show
        {
	        get
	        {
		        return show;
	        }
            set
            {
                bool different = !(show == value);
                show = value;
                if (different)
                {
                    // notify someone of the change in windowOrder number if there is one
                    if (WindowManager != null)
                    {
                        WindowManager.notifyWindowOrderChange();
                    }

                    // Send the show event to anyone who may be listening.
                    if (OnShowEvent != null) OnShowEvent(this, show);

                    // Now update our windowShow and all of its children
                    this.updateWindowShow(parent, parent != null ? parent.WindowShow : WindowManager != null);
                }
            }
        }

        /// <summary>
        /// Determines if window needs additional main loop tricks
        /// </summary>
        public bool MainLoopTrigger { get { return mainLoopTrigger; } set { mainLoopTrigger = value; } }

        /// <summary>
        /// gets the parent
        /// </summary>
	    public cuiWindow Parent {
		    get {
			    return parent;
		        }
		    set {
                if (value != null)
                {
                    // Will take care of removing from the other parent.
                    value.addSubWindow(this);
                }
                else
                {
                    // Removes it from its current parent, if it has one.
                    removeFromParent();
                }
		        }
	        }

        /// <summary>
        /// This determines where in the order this window is drawn in the ui
        /// </summary>
        public int WindowOrder
        {
            get
            {
                return windowOrder;
            }
            set
            {
                windowOrder = value;
                sendOnWindowOrderChange();
            }
        }

        /// <summary>
        /// This method goes through this window and all of it's subwindows
        /// and sets the windowOrder numbers representing the bottom to
        /// the top of the drawing order (as well as the events processed)
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="nextPosition"></param>
        /// <param name="orderList"></param>
        public virtual void calculateWindowOrder(int startPosition, out int nextPosition, LinkedList<cuiWindow> orderList)
        {
            // Puts this window above the startPosition.
            nextPosition = startPosition;
            // Non-visible windows will not get added to the order list.
            if (!Show)
                return;

            // Optimization to only send out the sendOnWindowOrderChange event
            // if there's a previous value that's different and not initial.
            bool sendOrderUpdateAfter = windowOrder != startPosition;

            // Process the backgrounds, they're always on the very bottom
            List<cuiWindow> backgrounds = this.getBackgroundWindows();
            foreach (cuiWindow back in backgrounds)
            {
                // Say the background window is not later overwritten from a
                //   background indicator, the background window is the last
                //   window on the bottom
                back.calculateWindowOrder(nextPosition, out nextPosition, orderList);
                nextPosition++;
            }

            // Add this window to the order list.
            orderList.AddLast(this);

            // Have to preincrement for the next call so the children
            //  appear above this window (otherwise they'd use this
            //  this windows drawOrderNumber).  The next inc is then just a
            //  spacer.
            ++nextPosition;
            windowOrder = nextPosition;
            ++nextPosition;

            // Get the children minus the backgrounds
            List<cuiWindow> subChildrens = new List<cuiWindow>(subWindows);
            foreach (cuiWindow back in backgrounds)
            {
                subChildrens.Remove(back);
            }
            // Continue on with the children
            foreach (cuiWindow subWindow in subChildrens)
            {
                subWindow.calculateWindowOrder(nextPosition, out nextPosition, orderList);
                // Allow for a separation of drawOrderNumbers
                ++nextPosition;
            }

            // Tell some people about any changes they may care about
            if (sendOrderUpdateAfter)
                sendOnWindowOrderChange();
        }


        // HACK
        /// <summary>
        /// This switch determines the window hierachy's draw/interpret order
        /// There are two states:
        ///     ON : Children are drawn first, parent is drawn later (able to clobber all child windows)
        ///     OFF: Parent is drawn first, children are drawn later (on top of parent)
        /// </summary>
        public bool DecendantPriorityOverride {
            get { return decendantPriorityOverride; }
            set { decendantPriorityOverride = value; }
        }

        // HACK
        /// <summary>
        /// This method was build for dialogue boxes, which overlap other windows.
        /// This doesn't work generally however, be because of the issue that
        /// the touch priority would still be based off of the children first. For
        /// this reasoning, DecendantPriorityOverride was added. This method is still
        /// here from a total rewrite, therefore we are going to maintain this method
        /// however until it is merged withing calculateWindowOrder above.
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="nextPosition"></param>
        /// <param name="orderList"></param>
        public virtual void calculateHierarchyOrder(int startPosition, out int nextPosition, LinkedList<cuiWindow> orderList)
        {
            bool sendOrderUpdateAfter = windowOrder != startPosition;
            // Puts this window above the startPosition.
            nextPosition = startPosition;
            // Non-visible windows will not get added to the order list.
            if (!Show)
                return;

            // Process the backgrounds, they're always on the very bottom
            List<cuiWindow> backgrounds = this.getBackgroundWindows();
            foreach (cuiWindow back in backgrounds)
            {
                // Say the background window is not later overwritten from a
                //   background indicator, the background window is the last
                //   window on the bottom
                back.calculateWindowOrder(nextPosition, out nextPosition, orderList);
                nextPosition++;
            }

            if (DecendantPriorityOverride)
            {
                // Get the children minus the backgrounds
                List<cuiWindow> subChildrens = new List<cuiWindow>(SubWindows);
                foreach (cuiWindow back in backgrounds)
                {
                    subChildrens.Remove(back);
                }
                // Continue on with the children
                foreach (cuiWindow subWindow in subChildrens)
                {
                    subWindow.calculateHierarchyOrder(nextPosition, out nextPosition, orderList);
                    // Allow for a separation of drawOrderNumbers
                    ++nextPosition;
                }

                // Add this window to the order list.
                orderList.AddLast(this);

                // Have to preincrement for the next call so the children
                //  appear above this window (otherwise they'd use this
                //  this windows drawOrderNumber).  The next inc is then just a
                //  spacer.
                ++nextPosition;
                windowOrder = nextPosition;
                ++nextPosition;
            }
            else
            {
                // Add this window to the order list.
                orderList.AddLast(this);

                // Have to preincrement for the next call so the children
                //  appear above this window (otherwise they'd use this
                //  this windows drawOrderNumber).  The next inc is then just a
                //  spacer.
                ++nextPosition;
                windowOrder = nextPosition;
                ++nextPosition;

                // Get the children minus the backgrounds
                List<cuiWindow> subChildrens = new List<cuiWindow>(subWindows);
                foreach (cuiWindow back in backgrounds)
                {
                    subChildrens.Remove(back);
                }
                // Continue on with the children
                foreach (cuiWindow subWindow in subChildrens)
                {
                    subWindow.calculateHierarchyOrder(nextPosition, out nextPosition, orderList);
                    // Allow for a separation of drawOrderNumbers
                    ++nextPosition;
                }
            }

            // Tell some people about any changes they may care about
            if(sendOrderUpdateAfter)
                sendOnWindowOrderChange();
        }


        /// <summary>
        /// This is just a padding to force it below other windows
        /// </summary>
        public cuiGraphicControl Background
        {
            get { return background; }
            set {
	            background = value;
	            if (background!=null) {
		            background.Parent = this;
	            }
            }
        }

        protected virtual List<cuiWindow> getBackgroundWindows()
        {
            List<cuiWindow> retList = new List<cuiWindow>();
            if (background != null)
                retList.Add(background);

            return retList;
        }

        /// <summary>
        /// Determines if the stated window is registered as a background
        /// </summary>
        /// <param name="window">the window candidate</param>
        /// <returns></returns>
        public virtual bool isBackground(cuiWindow window)
        {
            return background == window;
        }

        ////////////////////---------STYLERS---------////////////////

        /// <summary>
        /// WindowManager is sent to all the children when the parents is added/removed to window manager.
        /// </summary>
        public override cuiWindowManager WindowManager { 
            get { return base.WindowManager; } 
            set {
                base.WindowManager = value;

                // Notify windowManager of change if windowManager is non-null (darn you coupling!)
                if (WindowManager != null) WindowManager.notifyWindowOrderChange();

                // Calculate the relative region based off of the newly set
                //   window manager Viewport resolution since we were previously
                //   null before (which means our calculateRelativeRegion would
                //   have returned immediately).
                this.calculateRelativeRegion();

                // Assign this window manager to all our children
                foreach (cuiWindow window in subWindows)
                {
                    window.WindowManager = value;
                }
            } }

        /// <summary>
        /// "depth first search" to determine if the provided window handle is on top. 
        /// used by cuiWindow
        /// </summary>
        /// <returns>true if it is on top, false otherwise</returns>
        public bool isOnTop()
        {
            bool run = true;
            if (windowManager != null)
            {
                return windowManager.getTopWindow().isWindowOnTop(this, out run);
            }
            else
            {
                return true;
            }
        }

        //given the current window, determine if you traverse up the parent, whether you encounter 
        //that specific parent
        /// <summary>
        /// Determines if a certain window is a parent up the chain. 
        /// Used for determining which window is on top :D
        /// </summary>
        /// <returns>true if it exists in chain, false if otherwise</returns>
        public bool isAncestorOf(cuiWindow parent)
        {
            if (this.parent == parent)
            {
                return true;
            }

            if (windowManager != null && this.parent == windowManager.getTopWindow())
            {
                return false;
            }

            if (this.parent != null)
            {
                return this.parent.isAncestorOf(parent);
            }
            return false;
        }

        //depth first traveral to out which
        //region is already being covered by
        //another region. If this is a child of the first and it's  "covered up" by the parent or the other parent
        /// <summary>
        /// (depth-first search) Given a specific window it computes if it is on top
        /// </summary>
        /// <param name="window">window to test</param>
        /// <param name="run">should you stop recursion, normally used to indicate if a window is overlapping</param>
        /// <returns></returns>
        protected bool isWindowOnTop(cuiWindow window, out bool run)
        {
            run = true;

            // check to now if inside travels
            if (window != this)
            {
                // traverse backwards
                int numWindows = this.subWindows.Count;
                for (int i = numWindows-1; i>=0; i--)
                {
                    cuiWindow childWindow = this.subWindows[i];
                    if (childWindow.Show && !isBackground(childWindow))
                    {
                        if (!childWindow.isWindowOnTop(window, out run))
                        {
                            return false;
                        }
                    }
                    
                    // determines if overlapping
                    if (!run)
                    {
                        return true;
                    }
                }

                if (windowOverlap(this, window) || windowOverlap(window, this))
                {
                    run = false;
                    return false;
                }
                else
                {
                    run = true;
                    return true;
                }
            }

            //transverse backwards until overlap occurs, or not sibling windows
            // recursively call until you hit specific window that is on top, and then
            // do a breadth first search to determine if regions overlap
            int num = this.subWindows.Count;
            for (int i = num - 1 ; i >= 0; i--)
            {
                cuiWindow childWindow = this.subWindows[i];
                if (childWindow.Show && childWindow.isWindowOverlap(window))
                {
                    run = true;
                    return false;
                }
            }

            // We are top most, no need to worry about overlapping - could just return true as well
            run = false;
            return true;

        }

        public bool isWindowOverlap(cuiWindow window)
        {
            if (window != this)
            {
                if (windowOverlap(window, this) || windowOverlap(this, window))
                {
                    return true;
                }

                bool result = false;

                //game ui input is dependent upon screen position, therefore
                // we don't have to update Z-index
                foreach (cuiWindow childWindow in this.subWindows)
                {
                    result = childWindow.isWindowOverlap(window);
                    if (result)
                    {
                        return result;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// checks if window on top is overlapping window 
        /// with respect to window region
        /// </summary>
        /// <returns></returns>
        public static bool windowOverlap(cuiWindow outer, cuiWindow inner)
        {
            
            // we have to do out 4 cases
            // find all 4 corners of outer and see which ones are not in other
            Vector2i outerPos = outer.getScreenPos();
            Vector2i innerPos = inner.getScreenPos();
            
            // since it's overlapping, the inner can only cover 3 spots when 
            // its an edge
            if ( pointInRegion(outerPos, outer.Size, innerPos) ||
                 pointInRegion(outerPos, outer.Size, new Vector2i(innerPos.x + inner.Size.x, innerPos.y)) ||
                 pointInRegion(outerPos, outer.Size, new Vector2i(innerPos.x + inner.Size.x, innerPos.y + inner.Size.y)) ||
                 pointInRegion(outerPos, outer.Size, new Vector2i(innerPos.x, innerPos.y + inner.Size.y)) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// computes for point in region with specific origin (not reference)
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="size"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool pointInRegion(Vector2i origin, Vector2i size, Vector2i point)
        {
            if ((origin.x <= point.x) && (point.x < (origin.x + size.x)) &&
                (origin.y <= point.y) && (point.y < (origin.y + size.y)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The child windows
        /// </summary>
        /// <returns>the list of child windows</returns>
        public List<cuiWindow> SubWindows
        {
            get { return subWindows; }
        }


        /// <summary>
        /// gets the hierarchy from root to this current object (i.e. this is the leaf)
        /// </summary>
        /// <returns></returns>
        public List<cuiWindow> getHierarchy()
        {
            List<cuiWindow> retVal = null;
            if (Parent != null)
            {                
                retVal = Parent.getHierarchy();
            } else {
                retVal = new List<cuiWindow>();
            }

            retVal.Add(this);
            return retVal;
        }

        /// <summary>
        /// Adds a styler to the cuiWindow
        /// </summary>
        /// <param name="styler">the desired styler</param>
        public void addStyler(cuiStyler styler)
        {
            if (!hasStyler(styler))
            {
                stylers.AddLast(styler);
            }
        }

        /// <summary>
        /// removes the styler from the stack
        /// </summary>
        /// <param name="stylers"> the styler to remove</param>
        public void removeStyler(cuiStyler styler)
        {
            stylers.Remove(styler);
        }

        /// <summary>
        /// checks if styler exists on stack
        /// </summary>
        /// <param name="styler">the desired styler to check against</param>
        /// <returns>true if it finds it, false if otherwise</returns>
        public bool hasStyler(cuiStyler styler)
        {
            return stylers.Contains(styler);
        }


        /// <summary>
        /// gets the styler from the name
        /// </summary>
        /// <param name="name">the desired name to check against</param>
        /// <returns>the styler, null if it does not finds it the name</returns>
        public cuiStyler getStylerByName(string name)
        {

            foreach (cuiStyler styler in stylers)
            {
                if (styler.Name == name)
                {
                    return styler;
                }
            }

            return null;
        }


        /// <summary>
        /// gets the styler from the type
        /// </summary>
        /// <typeparam name="T">The desired styler type</typeparam>
        /// <returns>the styler, null if it does not finds the type</returns>
        public T getStylerByType<T>()
        {
            foreach (cuiStyler styler in stylers)
            {
                if (styler is T)
                {
                    return (T)(object)styler;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Gets the specific styler from the type and its name
        /// </summary>
        /// <typeparam name="T">the type</typeparam>
        /// <param name="name">the name of the styler</param>
        /// <returns>the corresponding styler</returns>
        public T getStyler<T>(string name)
        {
            foreach (cuiStyler styler in stylers)
            {
                if (styler is T && styler.Name == name)
                {
                    return (T)(object)styler;
                }
            }
            return default(T);
        }

        /// <summary>
        /// gets the styler from the type
        /// </summary>
        /// <param name="styler">the desired styler type</param>
        /// <returns>the styler, null if it does not finds the type</returns>
        public cuiStyler getStylerByType(Type type)
        {
            foreach (cuiStyler styler in stylers)
            {
                if (type.IsInstanceOfType(styler))
                {
                    return styler;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all stylers of a specific type
        /// </summary>
        /// <typeparam name="T">the desired styler type</typeparam>
        /// <returns>list of styler of that desired type</returns>
        public List<T> getStylersByType<T>()
        {
            List<T> typeStylers = new List<T>();
            foreach (cuiStyler styler in stylers)
            {
                if (styler is T)
                {
                    typeStylers.Add((T)(object)styler);
                }
            }

            return typeStylers;
        }

        /// <summary>
        /// gets the object by the specific type
        /// </summary>
        /// <typeparam name="T">the desired object type</typeparam>
        /// <returns>type of object set, null if it does not exist</returns>
        public T getWindowByType<T>() where T : cuiWindow
        {
            foreach (cuiWindow win in subWindows)
            {
                if (win is T)
                {
                    return (T)win;
                }

                //traverse down one more level
                if (win.subWindows.Count > 0)
                {
                    foreach (cuiWindow w in win.subWindows)
                    {
                        if (w is T)
                        {
                            return (T)w;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// gets the object by the specific type
        /// </summary>
        /// <param name="type">the desired object type</param>
        /// <returns>type of object set, null if it does not exist</returns>
        public cuiWindow getWindowByType(Type type)
        {
            foreach (cuiWindow win in subWindows)
            {
                if (win.GetType() == type)
                {
                    return win;
                }
            }

            return null;
        }

        /// <summary>
        /// gets the objects by the specific type
        /// </summary>
        /// <typeparam name="T">the desired object type</typeparam>
        /// <returns>list of objects matching that type, null if it does not exist</returns>
        public List<T> getWindowsByType<T>() where T : cuiWindow
        {
            List<T> windows = new List<T>();
            foreach (cuiWindow win in subWindows)
            {
                if (win is T)
                {
                    windows.Add((T)win);
                }
            }

            return windows;
        }

	    ////////////////////---------cURLAddressable Interface---------////////////////
	
	    public virtual List<cURLAddressable> getChildren() {
		    List<cURLAddressable> adressableChildren = new List<cURLAddressable>();
		    foreach (cuiWindow subWindow in subWindows) {
			    adressableChildren.Add(subWindow);
		    }

		    return adressableChildren;
	    }
	
	    public cURL getURL() {
		    return new cURL(this);
	    }
	
	    public string getURLElement() {
		    return Name;
	    }		

        private event cURLAddressableEvent cURLAddressable_onParentEvent;
        event cURLAddressableEvent cURLAddressable.OnParentEvent
        {
            add
            {
                cURLAddressable_onParentEvent += value;
            }
            remove
            {
                cURLAddressable_onParentEvent -= value;
            }
        }

        cURLAddressable cURLAddressable.Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                // Only run if fit the following criteria
                //   1. cURLAddressable.Parent is set to cuiWindow type
                //   2. the parent is not the same parent (otherwise we'd run assignment of same to itself)
                if (value is cuiWindow && Parent != (cuiWindow)value)
                {
                    Parent = (cuiWindow)value;

                    if (cURLAddressable_onParentEvent != null)
                        cURLAddressable_onParentEvent(this);
                }
                else if (!(value is cuiWindow))
                {
                    throw new Exception("cuiWindow.cURLAddressable.Parent cannot be set. Set value must be cuiWindow type");
                }
            }
        }

        public virtual Type getUnityType() 
        {
            return this.GetType();
        }

        public virtual cuiWindowDataType getWindowData()
        {
            cuiWindowDataType serialized = new cuiWindowDataType(null, this.getUnityType().ToString().TrimStart("Castle.".ToCharArray()), this.Name);
                
            // assign attributes
            serialized.attributes = getWindowDataAttributes();

            // assign children
            foreach (cuiWindow window in this.SubWindows)
            {
                if (!this.isBackground(window)) // skip backgrounds
                {
                    serialized.children.Add(window.getWindowData());
                }
            }

            // assign stylers
            foreach (cuiStyler styler in stylers)
            {
                serialized.stylers.Add(styler.getSerialData());
            }

            return serialized;
        }

        public virtual cuiWindowDataType getWindowData(cuiWindow ignore)
        {
            cuiWindowDataType serialized = new cuiWindowDataType(null, this.getUnityType().ToString().TrimStart("Castle.".ToCharArray()), this.Name);

            // assign attributes
            serialized.attributes = getWindowDataAttributes();

            // assign children
            foreach (cuiWindow window in this.SubWindows)
            {
                if (!this.isBackground(window) && window != ignore) // skip backgrounds
                {
                    serialized.children.Add(window.getWindowData(ignore));
                }
            }

            // assign stylers
            foreach (cuiStyler styler in stylers)
            {
                serialized.stylers.Add(styler.getSerialData());
            }

            return serialized;
        }

        public virtual cuiWindowDataType getWindowData(cuiWindow[] ignore)
        {
            cuiWindowDataType serialized = new cuiWindowDataType(null, this.getUnityType().ToString().TrimStart("Castle.".ToCharArray()), this.Name);

            // assign attributes
            serialized.attributes = getWindowDataAttributes();

            // assign children
            foreach (cuiWindow window in this.SubWindows)
            {
                if (!this.isBackground(window))
                {
                    bool safeToAdd = true;
                    for (int i = 0; i < ignore.Length; ++i)
                    {
                        if (window == ignore[i])
                        {
                            safeToAdd = false;
                            break;
                        }
                    }

                    if (safeToAdd)
                        serialized.children.Add(window.getWindowData(ignore));
                }
            }

            // assign stylers
            foreach (cuiStyler styler in stylers)
            {
                serialized.stylers.Add(styler.getSerialData());
            }

            return serialized;
        }


        public virtual List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> attributes = new List<cuiAttributePair>();

            if (useRelativeSize)
            {
                attributes.Add(cuiFactory.makeRelativeSizeAttr(RelativeSize));
            }
            else {
                attributes.Add(cuiFactory.makeSizeAttr(Size));
            }

            if (useRelativePos)
            {
                attributes.Add(cuiFactory.makeRelativePosAttr(RelativePos));
            }
            else
            {
                attributes.Add(cuiFactory.makePosAttr(Pos));
            }

            attributes.Add(cuiFactory.makeShowAttr(Show));
            attributes.Add(cuiFactory.makeDecendantPriorityOverrideAttr(DecendantPriorityOverride));

            if (Background != null)
            {
                attributes.Add(cuiFactory.makeBackgroundAttr(Background));
            }

            attributes.Add(cuiFactory.makeAttr("EventPriority", EventPriority.ToString()));

            return attributes;
        }

        public void mergeWindowData(cuiWindowDataType wdt)
        {
            // write attributes
            setWindowDataAttributes(wdt.attributes);

            // recursively call all other children
            List<cuiWindow> skips = new List<cuiWindow>();

            // set all the children
            for (int i = 0; i < wdt.children.Count; ++i)
            {
                cuiWindowDataType childWdt = wdt.children[i];
 
                cuiWindow current = null;
                foreach (cuiWindow window in subWindows)
                {
                    if (childWdt.Name == window.name && !skips.Contains(window))
                    {
                        current = window;
                        break;
                    }
                }

                if (current != null)
                {
                    current.mergeWindowData(childWdt);
                    skips.Add(current);
                }
            }

            // reset all existing styler references
            foreach (cuiStyler styler in this.getStylersByType<cuiStyler>())
            {
                cuiWindow target = styler.Target;
                styler.Target = null;
                styler.Target = target;
            }

            // update this, because right now probably out of sync.
            this.calculateRelativeRegion();
        }

        public virtual void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            foreach (cuiAttributePair attribute in attributes)
            {
                switch (attribute.attr)
                {
                    case "Size":
                        Size = cuiFactory.parseSize(attribute.value);
                        break;
                    case "Pos":
                        Pos = cuiFactory.parsePos(attribute.value);
                        break;
                    case "RelativePos":

                        Vector2 relPos = cuiFactory.parseRelativePos(attribute.value);
                        RelativePos = new Vector2f(relPos.x, relPos.y);

                        break;
                    case "RelativeSize":
                        Vector2 relSize = cuiFactory.parseRelativeSize(attribute.value);
                        RelativeSize = new Vector2f(relSize.x, relSize.y);
                        break;
                    case "Background":

                        if (Background == null)
                            Background = cuiGraphicControl.makeGraphicControl(this, attribute.Value, string.Empty);
                        else
                            Background.ResourcePath = attribute.Value;

                        // Setting these forces the sizing to be different and have no gaps
                        if (Background is cuiTexturedWindow)
                        {
                            // This creates the behavior that these things are suppossed to be
                            ((cuiTexturedWindow)Background).Fit = cuiTexturedWindow.FitStyle.STRETCH_1to1;
                        }
                        Background.sizeRelativeToParent(1, 1);
                        Background.Show = true;
                        break;
                    case "Show":
                        Show = cuiFactory.parseBool(attribute.value);
                        break;
                    case "DecendantPriorityOverride":
                        DecendantPriorityOverride = cuiFactory.parseBool(attribute.value);
                        break;
                    case "EventPriority":
                        EventPriority = (cmEvent.EventPriority)Enum.Parse(typeof(cmEvent.EventPriority), attribute.value);
                        break;
                    case "DebugBorder":
                        DebugBorder = cuiFactory.parseBool(attribute.value);
                        break;
                }
            }
        }
    }
}
