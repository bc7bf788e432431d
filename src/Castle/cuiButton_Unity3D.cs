/*
 * A button window with a text-mesh window anchor. Its constructors are protected, so it is created
 * through the static makeButton_Unity3D factories. Each constructor runs the base button
 * constructor first and then builds an anchor from this window, which destroyThis later releases.
 * Its own drawThis does nothing. The explicitly implemented cuiAnchoredTextWindow and
 * cuiAnchoredWindow members forward to the inherited members and events of the same names, so code
 * holding either interface shares the same state and handler lists as the button itself.
 */
using UnityEngine;
using System.Security;

namespace Castle
{
	//-----------------------------------------------------------------------
	public class cuiButton_Unity3D : cuiButton_Unity, cuiAnchoredTextWindow
	{
		/// <summary>
		/// Set in every constructor, so it is non-null once construction finishes; the base
		/// constructor runs before it is assigned.
		/// </summary>
		protected cuiTextMeshWindowAnchor_Unity3DOrtho anchor;
		
		protected cuiButton_Unity3D(cuiWindow parent, string name) : base(parent, name)
		{
			anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}
		
		protected cuiButton_Unity3D(cuiWindow parent, string val, string name) : base(parent, val, name)
		{
			anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}
		
		protected cuiButton_Unity3D(cuiWindow parent, dtTextInterface text, string name) : base(parent, text, name)
		{
			anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}
		
		/// <summary>
		/// With no name given, the button is created with string.Empty as its name.
		/// </summary>
		public static cuiButton_Unity3D makeButton_Unity3D(cuiWindow parent)
		{
			cuiButton_Unity3D window = new cuiButton_Unity3D(parent, string.Empty);
			return window;
		}
		public static cuiButton_Unity3D makeButton_Unity3D(cuiWindow parent, string name)
		{
			cuiButton_Unity3D window = new cuiButton_Unity3D(parent, name);
			return window;
		}
		public static cuiButton_Unity3D makeButton_Unity3D(cuiWindow parent, string val, string name)
		{
			cuiButton_Unity3D window = new cuiButton_Unity3D(parent, val, name);
			return window;
		}
		public static cuiButton_Unity3D makeButton_Unity3D(cuiWindow parent, dtTextInterface text, string name)
		{
			cuiButton_Unity3D window = new cuiButton_Unity3D(parent, text, name);
			return window;
		}

		protected override void drawThis ()
		{ }

		/// <summary>
		/// Null when the parent is null or is not a cuiAnchoredWindow, since the is test fails in
		/// both cases.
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
		public cuiWindow getWindow() { return this; }
		public cuiWindowAnchor Anchor { get { return anchor; } }
		
		/// <summary>
		/// Releases the anchor built in the constructor when the window is destroyed.
		/// </summary>
		protected override void destroyThis ()
		{
			anchor.destroyAnchor();
		}

		/// <summary>
		/// Explicit implementation: only callers typed as the interface reach this, and it forwards
		/// to the inherited method.
		/// </summary>
		void cuiAnchoredTextWindow.sendNewRequiredHeight ()
		{
			sendNewRequiredHeight();
		}
		bool cuiAnchoredTextWindow.DebugBorder 
		{ 
			get { return DebugBorder; }
		}

		/// <summary>
		/// Subscribing through the interface adds the handler to the inherited event, so removal
		/// through either route works on the same list.
		/// </summary>
		event Defines.SetDtTextDelegate cuiAnchoredTextWindow.onSetText
		{
			add { onSetText += value; }
			remove { onSetText -= value; }
		}

		event Defines.SetStringDelegate cuiAnchoredTextWindow.onValueChange
		{
			add { onValueChange += value; }
			remove { onValueChange -= value; }
		}

		event Defines.SetDtFontDelegate cuiAnchoredTextWindow.onSetFont
		{
			add { onSetFont += value; }
			remove { onSetFont -= value; }
		}
		
		Castle.Units.Vector2i cuiAnchoredWindow.getScreenPos ()
		{
			return getScreenPos();
		}
		string cuiAnchoredWindow.Name { get { return Name; } }
		bool cuiAnchoredWindow.Show { get { return Show; } }
		bool cuiAnchoredWindow.WindowShow { get { return WindowShow; } }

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
