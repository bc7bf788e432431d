/*
 * Lets several windows act as top windows by hanging them all under one window it creates at
 * start, named "CastleTopWindow". A window becomes a top window by being parented to that window:
 * the child event enlists it in topWindows and hooks its parent event, which delists it once it is
 * moved elsewhere. Both setTopWindow overloads are sealed and route into addTopWindow. The created
 * window's size follows the viewport resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using Castle.Units;

namespace Castle
{
    public class cuiWindowManagerMulti_Unity3DOrtho : cuiWindowManager_Unity3DOrtho,cuiWindowManager_Editor,cuiWindowManagerMulti
    {        
        protected LinkedList<cuiWindow> topWindows = new LinkedList<cuiWindow>();
        
        public cuiWindowManagerMulti_Unity3DOrtho():base()
        {
        }

        protected override void _Start()
        {
            // Runs first because it creates the Viewport subscribed to below and the guiTop
            // transform the top window's anchor is parented to.
            base._Start();

            this.topWindow = cuiWindow.makeWindow(null, "CastleTopWindow");
            this.topWindow.RelativePos = new Vector2f(0, 0);
            this.topWindow.RelativeSize = new Vector2f(1, 1);

            this.topWindow.OnChildEvent += onCastleTopWindowAddChild;
            // Calls the base overload directly; this class's overrides would instead try to parent
            // the window to itself.
            base.setTopWindow((cuiAnchoredWindow)this.topWindow);

            this.Viewport.OnResolutionChange += updateTopWindowSize;

        }

        public override void OnDestroy()
        {
            if (this.topAnchor != null)
                cuiWindowManager_Unity3DOrtho.destroyWindowAnchor(this.topAnchor.Anchor);
            base.OnDestroy();
        }

        public override sealed void setTopWindow(cuiWindow window)
        {
            // In this manager setting a top window adds one instead of replacing the current one.
            this.addTopWindow(window);
        }
        public override sealed void setTopWindow(cuiAnchoredWindow window)
        {
            if (window != null)
                this.addTopWindow(window.getWindow());
        }
        public override bool isTopWindow(cuiWindow window)
        {
            // True both for the created window and for any window currently enlisted under it.
            return this.topWindow == window || this.topWindows.Contains(window);
        }
    
        public void addTopWindow(cuiWindow window)
        {
            if(window!=null)
                window.Parent = this.topWindow;
        }
        public void removeTopWindow(cuiWindow window)
        {
            // Delisting first removes the parent handler, so clearing the parent does not call
            // onTopWindowParentChange; a null window throws here.
            this.delistTopWindow(window);
            window.Parent = null;
        }

        protected void enlistTopWindow(cuiWindow window)
        {
            // The Contains check keeps a window from being listed or subscribed twice.
            if (!this.topWindows.Contains(window))
            {
                this.topWindows.AddLast(window);
                window.OnParentEvent += onTopWindowParentChange;
            }
        }
        protected void delistTopWindow(cuiWindow window)
        {
            this.topWindows.Remove(window);            
            window.OnParentEvent -= onTopWindowParentChange;
        }
        protected void onTopWindowParentChange(cuiWindow sender)
        {
            // Runs after any parent change; a window moved away from the created window stops
            // being a top window.
            if (sender.Parent != this.topWindow)
                this.delistTopWindow(sender);
        }

        protected void updateTopWindowSize(Vector2i newSize)
        {
            this.topWindow.Size = (newSize);
        }
        protected void onCastleTopWindowAddChild(cuiWindow castleTopWindow, cuiWindow child)
        {
            // Only direct children of the created window are enlisted.
            if (child.Parent == this.topWindow)
                this.enlistTopWindow(child);
        }

        public override void destroyAllWindows()
        {
            // Only the enlisted windows' anchors are torn down here; OnDestroy handles the created
            // window's anchor before calling the base OnDestroy, which calls this override.
            foreach (cuiWindow w in this.topWindows)
            {
                if (w is cuiAnchoredWindow)
                    cuiWindowManager_Unity3DOrtho.destroyWindowAnchor(((cuiAnchoredWindow)w).Anchor);
            }
        }
    }

}
