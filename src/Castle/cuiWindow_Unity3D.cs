/*
 * A plain window with no drawing of its own, shown through a cuiWindowAnchor_Unity3DOrtho created
 * in its constructor. The anchor takes this window as its target, subscribes to its events and
 * from then on keeps Unity GameObjects in step with it. The explicit cuiAnchoredWindow region
 * forwards every member to the base class. Destroying the window hands teardown to the anchor.
 */
using System;
using Castle.Units;

namespace Castle
{
    public class cuiWindow_Unity3D : cuiWindow,cuiAnchoredWindow
    {
        protected cuiWindowAnchor_Unity3DOrtho anchor;
        protected cuiWindow_Unity3D(cuiWindow parent, string name)
            : base(parent, name)
        {
            // The anchor is built once the base constructor has finished, so it reads the Show and
            // Parent values the base left, and joins the parent's anchor if that parent is
            // anchored.
            this.anchor = new cuiWindowAnchor_Unity3DOrtho(this);
        }

        public static cuiWindow_Unity3D makeWindow_Unity3D(cuiWindow parent, string name = "")
        {
            // The only public way to create one; every instance gets its anchor in the
            // constructor.
            return new cuiWindow_Unity3D(parent, name);
        }

        /// <summary>
        /// Left empty: nothing is drawn here, and the visible geometry belongs to the anchor.
        /// </summary>
        protected override void drawThis()
        {
            return;
        }

        public cuiAnchoredWindow Parent
        {
            get
            {
                // Returns null for a non-anchored parent; the anchor treats that as having no
                // parent and detaches itself.
                if (this.parent is cuiAnchoredWindow)
                    return (cuiAnchoredWindow)this.parent;
                else
                    return null;

            }
        }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        /// <summary>
        /// Reports the base cuiWindow type, not this subclass.
        /// </summary>
        public override System.Type getUnityType() { return typeof(cuiWindow); }
        protected override void destroyThis()
        {
            // The anchor's destroyAnchor queues its GameObjects for release on the manager's next
            // update rather than releasing them here.
            this.anchor.destroyAnchor();            
        }

        #region AnchoredWindow IMPLEMENTATION
        /// <summary>
        /// Each member in this region returns or forwards to the base member of the same name, so
        /// the anchor's subscriptions land on the base events.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos() { return base.getScreenPos(); }
        string cuiAnchoredWindow.Name { get { return base.Name; } }
        bool cuiAnchoredWindow.Show { get { return base.Show; } }
        bool cuiAnchoredWindow.WindowShow { get { return base.WindowShow; } }
        event Defines.BasicWindowDelegate cuiAnchoredWindow.OnParentEvent {
            add {
                base.OnParentEvent += value;
            }
            remove {
                base.OnParentEvent -= value;
            }
        }
        event Defines.BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent {
            add {
                base.OnSizeEvent += value;
            }
            remove {
                base.OnSizeEvent -= value;
            }
        }
        event Defines.BasicWindowDelegate cuiAnchoredWindow.OnPosEvent {
            add {
                base.OnPosEvent += value;
            }
            remove {
                base.OnPosEvent -= value;
            }
        }
        event Defines.OnWindowShow cuiAnchoredWindow.OnShowEvent {
            add {
                base.OnShowEvent += value;
            }
            remove {
                base.OnShowEvent -= value;
            }
        }
        event Defines.OnWindowShow cuiAnchoredWindow.onWindowShowEvent {
            add {
                base.onWindowShowEvent += value;
            }
            remove {
                base.onWindowShowEvent -= value;
            }
        }
        event Defines.BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange {
            add {
                base.OnWindowOrderChange += value;
            }
            remove {
                base.OnWindowOrderChange -= value;
            }
        }
        event Defines.OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent {
            add {
                base.OnUpdateEvent += value;
            }
            remove {
                base.OnUpdateEvent -= value;
            }
        }
        event Defines.BasicWindowDelegate cuiAnchoredWindow.OnNameEvent {
            add {
                base.OnNameEvent += value;
            }
            remove {
                base.OnNameEvent -= value;
            }
        }
        event Defines.BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange {
            add {
                base.OnWindowManagerChange+=value;
            }
            remove {
                base.OnWindowManagerChange-=value;
            }
        }
        #endregion

    }
}
