/*
 * A camera window with an orthographic window anchor. Its constructor is protected, so it is
 * created through the static makeCameraWindow_Unity3DOrtho factories. The constructor runs the
 * base camera window constructor and then builds the anchor from this window; destroyThis releases
 * it. The explicitly implemented cuiAnchoredWindow members forward to the inherited properties and
 * events, so handlers added through the interface join the same lists.
 */
using UnityEngine;
using System.Security;

namespace Castle
{
	//-----------------------------------------------------------------------
	public class cuiCameraWindow_Unity3DOrtho : cuiCameraWindow_Unity, cuiAnchoredWindow
	{
		/// <summary>
		/// Assigned after the base constructor returns, and destroyed in destroyThis.
		/// </summary>
		protected cuiWindowAnchor_Unity3DOrtho anchor;
		
		protected cuiCameraWindow_Unity3DOrtho(cuiWindow parent, Camera camera, string name) : base(parent, camera, name)
		{
			anchor = new cuiWindowAnchor_Unity3DOrtho(this);
		}

		/// <summary>
		/// Passes a null camera to the base constructor; the name defaults to an empty string.
		/// </summary>
		public static cuiCameraWindow_Unity3DOrtho makeCameraWindow_Unity3DOrtho(cuiWindow parent, string name = "")
		{
			cuiCameraWindow_Unity3DOrtho window = new cuiCameraWindow_Unity3DOrtho(parent, null, name);
			return window;
		}

		public static cuiCameraWindow_Unity3DOrtho makeCameraWindow_Unity3DOrtho(cuiWindow parent, Camera camera, string name = "")
		{
			cuiCameraWindow_Unity3DOrtho window = new cuiCameraWindow_Unity3DOrtho(parent, camera, name);
			return window;
		}
		
		/// <summary>
		/// Null when the parent is null or not a cuiAnchoredWindow.
		/// </summary>
		public cuiAnchoredWindow Parent 
		{ 
			get 
			{ 
				if(parent is cuiAnchoredWindow)
					return (cuiAnchoredWindow)parent;
				return null;
			}
		}
		public cuiWindowAnchor Anchor { get { return anchor; } }
		public cuiWindow getWindow() { return this; }
		
		protected override void destroyThis ()
		{
			anchor.destroyAnchor();
		}

		/// <summary>
		/// Forwards to the inherited getScreenPos for callers holding the interface.
		/// </summary>
		Castle.Units.Vector2i cuiAnchoredWindow.getScreenPos ()
		{
			return getScreenPos();
		}
		string cuiAnchoredWindow.Name { get { return Name; } }
		bool cuiAnchoredWindow.Show { get { return Show; } }
		bool cuiAnchoredWindow.WindowShow { get { return WindowShow; } }

		/// <summary>
		/// Each accessor pair adds or removes on the inherited event of the same name.
		/// </summary>
		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnParentEvent
		{
			add { OnParentEvent += value; }
			remove { OnParentEvent -= value; }
		}

		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent
		{
			add { OnSizeEvent += value; }
			remove { OnSizeEvent -= value; }
		}

		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnPosEvent
		{
			add { OnPosEvent += value; }
			remove { OnPosEvent -= value; }
		}

		event Defines.OnWindowShow cuiAnchoredWindow.OnShowEvent
		{
			add { OnShowEvent += value; }
			remove { OnShowEvent -= value; }
		}

		event Defines.OnWindowShow cuiAnchoredWindow.onWindowShowEvent
		{
			add { onWindowShowEvent += value; }
			remove { onWindowShowEvent -= value; }
		}

		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange
		{
			add { OnWindowOrderChange += value; }
			remove { OnWindowOrderChange -= value; }
		}

		event Defines.OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent
		{
			add { OnUpdateEvent += value; }
			remove { OnUpdateEvent -= value; }
		}

		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnNameEvent
		{
			add { OnNameEvent += value; }
			remove { OnNameEvent -= value; }
		}

		event Defines.BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange
		{
			add { OnWindowManagerChange += value; }
			remove { OnWindowManagerChange -= value; }
		}
	}
}
