#region Header
/**
 * cuiTextField_Unity3D.cs
 *   Assigns a Unity Text Mesh to an anchor
 */
#endregion Header

#region Using Statements
using Castle;


using Castle.Units;

using UnityEngine;
#endregion Using Statements

namespace Castle
{
	/// <summary>
	/// Gives a text field a cuiTextMeshWindowAnchor_Unity3DOrtho, and that anchor provides the
	/// field's required size, point-to-index lookup and teardown. Each constructor first runs the
	/// base constructor with the same arguments and then builds the anchor around this window. The
	/// three static factories mirror the three constructors. The explicit interface members pass
	/// the class's events, properties and sendNewRequiredHeight through to cuiAnchoredTextWindow
	/// and cuiAnchoredWindow, which is how the anchor sees the field.
	/// </summary>
	public class cuiTextField_Unity3D : cuiTextField_Unity, cuiAnchoredTextWindow, cuiAnchoredWindow
	{
		#region Member Variables
		/// <summary>
		/// Created after the base constructor returns, so it is null for anything that constructor
		/// triggers.
		/// </summary>
		protected cuiTextMeshWindowAnchor_Unity3DOrtho anchor;
		#endregion Memeber Variables
		
		#region Constructors
		/// <summary>
		/// Protected; callers go through makeTextField_Unity3D.
		/// </summary>
		protected cuiTextField_Unity3D(cuiWindow parent, string name)
			: base(parent, name)
		{
			this.anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}
		
		protected cuiTextField_Unity3D(cuiWindow parent, string val, string name)
			: base(parent, val, name)
		{
			this.anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}

		protected cuiTextField_Unity3D(cuiWindow parent, dtTextInterface text, string name)
			: base(parent, text, name)
		{
			this.anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
		}

		/// <summary>
		/// A call with just a parent and one string resolves here and treats the string as the
		/// name, not the value.
		/// </summary>
		public static cuiTextField_Unity3D makeTextField_Unity3D(cuiWindow parent, string name = "") {
			return new cuiTextField_Unity3D (parent, name);
		}

		public static cuiTextField_Unity3D makeTextField_Unity3D(cuiWindow parent, string val, string name) {
			return new cuiTextField_Unity3D (parent, val, name);
		}
		
		public static cuiTextField_Unity3D makeTextField_Unity3D(cuiWindow parent, dtTextInterface text, string name) {
			return new cuiTextField_Unity3D (parent, text, name);
		}
		#endregion Constructors

		#region cuiWindow Implementation
		protected override void destroyThis()
		{
			// The anchor's destroyAnchor is the whole of the field's teardown.
			anchor.destroyAnchor();
		}

		/// <summary>
		/// Intentionally empty; the field draws nothing itself.
		/// </summary>
		protected override void drawThis() {

		}

		/// <summary>
		/// Both required sizes come from the anchor's measurement.
		/// </summary>
		public override int getRequiredHeight () {
			return this.anchor.getRequiredHeight ();
		}
		public override int getRequiredWidth () {
			return this.anchor.getRequiredWidth ();
		}
		#endregion cuiWindow Implementation

		#region cuiAnchoredWindow Implementation
		/// <summary>
		/// Uses the parent field; a parent that is not an anchored window yields null.
		/// </summary>
		public cuiAnchoredWindow Parent {
			get {
				if(parent is cuiAnchoredWindow)
					return (cuiAnchoredWindow)parent;
			    else
					return null;
			}
		}

		public cuiWindowAnchor Anchor {
			get { return anchor; }
		}

		public cuiWindow getWindow() {
			return this;
		}

		/// <summary>
		/// Converts a point into a string index by asking the anchor.
		/// </summary>
		protected override int returnStringIndex(Vector2i pt) {
			return anchor.returnStringIndex(pt);
		}
		#endregion cuiAnchoredWindow Implementation

		/// <summary>
		/// Exposes the class's sendNewRequiredHeight to holders of cuiAnchoredTextWindow.
		/// </summary>
		void cuiAnchoredTextWindow.sendNewRequiredHeight(){
			this.sendNewRequiredHeight();
		}
		
		
		bool cuiAnchoredTextWindow.DebugBorder
		{
			get {
				return DebugBorder;
			}
		}

		
		/// <summary>
		/// Subscribing through the interface attaches to the class's own onSetText, and the two
		/// events below work the same way.
		/// </summary>
		event Defines.SetDtTextDelegate cuiAnchoredTextWindow.onSetText
		{
			add {
				onSetText += value;
			}
			remove {
				onSetText -= value;
			}
		}
		
		event Defines.SetStringDelegate cuiAnchoredTextWindow.onValueChange
		{
			add {
				onValueChange += value;
			}
			remove {
				onValueChange -= value;
			}
		}

		event Defines.SetDtFontDelegate cuiAnchoredTextWindow.onSetFont
		{
			add {
				onSetFont += value;
			}
			remove {
				onSetFont -= value;
			}
		}
		
		
		/// <summary>
		/// The remaining cuiAnchoredWindow members only forward to the class's members of the same
		/// name.
		/// </summary>
		Vector2i cuiAnchoredWindow.getScreenPos() { return getScreenPos(); }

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
