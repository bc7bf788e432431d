/*
 * A textured window that draws nothing itself and leaves its display to a
 * cuiTexturedWindowAnchor_Unity3DOrtho. Instances come only from the two static factories, which
 * construct the window, create the anchor and then hand the anchor the window's texture. The
 * explicit interface regions forward every cuiAnchoredTexturedWindow and cuiAnchoredWindow member
 * to the base member of the same name, so code that holds the window through those interfaces
 * reaches the base state and events. Destroying the window is forwarded to its anchor.
 */
using UnityEngine;
using Castle.Units;


namespace Castle
{
    public class cuiTexturedWindow_Unity3D : cuiTexturedWindow_Unity,cuiAnchoredTexturedWindow
    {
        /// <summary>
        /// Stays null after the constructor; only the factories assign it, so code run inside the
        /// constructor cannot use it.
        /// </summary>
        protected cuiTexturedWindowAnchor_Unity3DOrtho anchor;
        protected cuiTexturedWindow_Unity3D(cuiWindow parent, string name, string path = "")
            : base(parent, name)
        {
            // The path is set before any anchor exists, which is why the path factory passes the
            // texture to the anchor afterwards.
            this.setTexturePath(path);
        }

        public static cuiTexturedWindow_Unity3D makeTexturedWindow_Unity3D(cuiWindow parent,string path, string name = "")
        {
            cuiTexturedWindow_Unity3D window = new cuiTexturedWindow_Unity3D(parent,name,path);

            // The anchor is created after the window is fully constructed and receives the window
            // as its target.
            window.anchor = new cuiTexturedWindowAnchor_Unity3DOrtho(window,false);
            // Without this call the anchor would not get the texture loaded from the path in the
            // constructor.
            window.anchor.setTexture(window.texture);
            
            return window;
        }
        /// <summary>
        /// Here the texture is set after the anchor exists, and then passed on to the anchor
        /// explicitly.
        /// </summary>
        public static cuiTexturedWindow_Unity3D makeTexturedWindow_Unity3D(cuiWindow parent, UnityEngine.Texture texture, string name = "")
        {
            cuiTexturedWindow_Unity3D window = new cuiTexturedWindow_Unity3D(parent, name);
            window.anchor = new cuiTexturedWindowAnchor_Unity3DOrtho(window, false);

            window.setTexture(texture);
            window.anchor.setTexture(window.texture);

            return window;
        }
    
        /// <summary>
        /// Left empty: the window draws nothing here, and its visible part is the anchor's.
        /// </summary>
        protected override void drawThis()
        {
            return;
        }

        /// <summary>
        /// Gives null when the parent is not an anchored window, so a plain cuiWindow parent counts
        /// as no anchored parent.
        /// </summary>
        public cuiAnchoredWindow Parent
        {
            get
            {
                if (this.parent is cuiAnchoredWindow)
                    return (cuiAnchoredWindow)this.parent;
                else
                    return null;

            }
        }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }

        /// <summary>
        /// Destroying the window hands teardown to the anchor; a window built outside the factories
        /// has no anchor here.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();            
        }
        #region AnchoredTexturedWindow IMPLEMENTATION
         /// <summary>
         /// This and the members below only call the base class, so the interface exposes the same
         /// texture, path and event lists as the class.
         /// </summary>
         UnityEngine.Texture cuiAnchoredTexturedWindow.getTexture()
        {
            return base.getTexture();
        }
         string cuiAnchoredTexturedWindow.TexturePath
        {
            get
            {
                return base.TexturePath;
            }
        }
         event Defines.OnWindowUpdate cuiAnchoredTexturedWindow.OnChangeTexture
        {
            add
            {
                base.OnChangeTexture += value;
            }
            remove
            {
                base.OnChangeTexture -= value;
            }
        }
        #endregion
    #region AnchoredWindow IMPLEMENTATION
        /// <summary>
        /// Each member in this region returns or forwards to the base member of the same name;
        /// adding or removing a handler through the interface changes the base event itself.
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
