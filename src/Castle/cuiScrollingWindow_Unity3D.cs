#region Header
/**
 * cuiScrollingWindow_Unity3D.cs
 *   Adds a scroll window to unity's rendering pipeline
 */
#endregion Header

#region Using Statements
using Castle.Units;
using System;


using UnityEngine;
#endregion Using Statements

namespace Castle
{
	/// <summary>
	/// Connects a scrolling window to Unity rendering through a
	/// cuiScrollingWindowAnchor_Unity3DOrtho, which the constructor creates with the window as its
	/// target. The explicit interface members pass the base class's name, visibility, screen
	/// position, scroll values and events through to cuiAnchoredScrollingWindow and
	/// cuiAnchoredWindow. The anchor can therefore read the window and subscribe to it through
	/// those interfaces alone. Destroying the window hands teardown to the anchor.
	/// </summary>
	public class cuiScrollingWindow_Unity3D : cuiScrollingWindow, cuiAnchoredScrollingWindow, cuiAnchoredWindow
	{
		#region Member Variables
		/// <summary>
		/// Assigned only after the base constructor has finished, so it is null during that
		/// constructor.
		/// </summary>
		private cuiScrollingWindowAnchor_Unity3DOrtho anchor;
		#endregion Memeber Variables
		
		#region Constructors
		/// <summary>
		/// Protected; callers use makeScrollingWindow_Unity3D. The anchor's constructor already
		/// reads this window's name, screen position and size to build the mask.
		/// </summary>
		protected cuiScrollingWindow_Unity3D(cuiWindow parent, string name = "") : base(parent, name) {
			this.anchor = new cuiScrollingWindowAnchor_Unity3DOrtho(this);
		}

		public static cuiScrollingWindow_Unity3D makeScrollingWindow_Unity3D(cuiWindow parent, string name = "") {
			return new cuiScrollingWindow_Unity3D(parent, name);
		}
		#endregion Constructors

		public cuiWindow getWindow() {
			return this;
		}
		
		/// <summary>
		/// Null when the base parent is not an anchored window.
		/// </summary>
		public cuiAnchoredWindow Parent {
			get {
				if(base.Parent is cuiAnchoredWindow)
					return (cuiAnchoredWindow)base.Parent;
				else
					return null;
			}
		}

		public cuiWindowAnchor Anchor {
			get { return anchor; }
		}

		/// <summary>
		/// Reports the base cuiScrollingWindow type, not this subclass.
		/// </summary>
		public override System.Type getUnityType() {
			return typeof(cuiScrollingWindow);
		}

		#region cuiWindow Implementation
		protected override void destroyThis()
		{
			// The window's teardown consists only of the anchor's destroyAnchor.
			anchor.destroyAnchor();
		}
		#endregion cuiWindow Implementation

		Vector2i cuiAnchoredScrollingWindow.ScrollSize	// These explicitly say we implement these methods.  If we dont, compile time erros.
		{
			get {
			    // Like the other explicit members below, this keeps no state and forwards to the
			    // class member of the same name.
			    return ScrollSize;
			}
		}

		Vector2i cuiAnchoredScrollingWindow.ScrollPos
		{
			get {
				return ScrollPos;
			}
		}

		/// <summary>
		/// Handlers added through the interface join the class's own onScrollSizeChange, so both
		/// routes share one invocation list.
		/// </summary>
		event Defines.BasicWindowDelegate cuiAnchoredScrollingWindow.onScrollSizeChange
		{
			add {
			    onScrollSizeChange += value;
			}
			remove {
				onScrollSizeChange -= value;
			}
		}
		
		event Defines.BasicWindowDelegate cuiAnchoredScrollingWindow.onScrollPosChange
		{
			add {
			    onScrollPosChange += value;
			}
			remove {
				onScrollPosChange -= value;
			}
		}
		
		/// <summary>
		/// The cuiAnchoredWindow members from here on forward the same way, events included.
		/// </summary>
		Vector2i cuiAnchoredWindow.getScreenPos()
		{
			return getScreenPos();
		}

		string cuiAnchoredWindow.Name
		{
			get {
				return Name;
			}
		}

		bool cuiAnchoredWindow.Show
		{
			get {
				return Show;
			}
		}

		bool cuiAnchoredWindow.WindowShow
		{
			get {
				return WindowShow;
			}
		}
		
		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnParentEvent
		{
		    add {
			    OnParentEvent += value;
			}
			remove {
				OnParentEvent -= value;
			}
		}
		
		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent
		{
		    add {
			    OnSizeEvent += value;
			}
			remove {
				OnSizeEvent -= value;
			}
		}
		
		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnPosEvent
		{
		    add {
			    OnPosEvent += value;
			}
			remove {
				OnPosEvent -= value;
			}
		}
		
		event Defines.OnWindowShow cuiAnchoredWindow.OnShowEvent
		{
			add {
			    OnShowEvent += value;
			}
			remove {
				OnShowEvent -= value;
			}
		}

		event Defines.OnWindowShow cuiAnchoredWindow.onWindowShowEvent
		{
			add {
				onWindowShowEvent += value;
			}
			remove {
				onWindowShowEvent -= value;
			}
		}
		
		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange
		{
		    add {
			    OnWindowOrderChange += value;
			}
			remove {
				OnWindowOrderChange -= value;
			}
		}
		
		event Defines.OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent
		{
			add {
			    OnUpdateEvent += value;
			}
			remove {
				OnUpdateEvent -= value;
			}
		}

		event Defines.BasicWindowDelegate cuiAnchoredWindow.OnNameEvent
		{
		    add {
			    OnNameEvent += value;
			}
			remove {
				OnNameEvent -= value;
			}
		}
		
		event Defines.BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange
		{
		    add {
			    OnWindowManagerChange += value;
			}
			remove {
				OnWindowManagerChange -= value;
			}
		}
	}
}
