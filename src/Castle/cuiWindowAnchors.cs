/*
 * Gives six UI controls (a graphic control, an image sequence, a label, two radio button groups
 * and a radio button) a cuiWindowAnchor for a Unity orthographic setup, and exposes them through
 * the cuiAnchoredWindow interface. Label and radio button also use cuiAnchoredTextWindow. Each
 * control creates its own anchor in its constructor by passing itself in, and hands teardown to
 * that anchor in destroyThis. Explicit interface members only forward to members the control
 * already inherits, so code holding the interface reads the same state and joins the same events
 * as code holding the control. The drawThis overrides are empty in every class here.
 */
using UnityEngine;
using static Castle.Defines;
using Castle.Units;

namespace Castle
{
    #region cuiGraphicControl

    public partial class cuiGraphicControl_Unity3D : cuiGraphicControl
    {
        /// <summary>
        /// The window's own anchor, created once per instance in the constructor and released in
        /// destroyThis; Anchor returns it through the wider cuiWindowAnchor type.
        /// </summary>
        protected cuiWindowAnchor_Unity3DOrtho anchor;

        #region startup & close
        /// <summary>
        /// Runs the base window setup first and builds the anchor afterwards. The anchor field is
        /// still null while base(parent, name) runs, so nothing in that phase can reach it here.
        /// </summary>
        public cuiGraphicControl_Unity3D(cuiWindow parent, string name) :
        base(parent, name)
        {
            // Passing this ties the anchor to this window for its whole lifetime; each window gets
            // a fresh anchor, never a shared one.
            anchor = new cuiWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Left empty, so no drawing happens in this class's own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        #endregion startup & close

        #region cuiAnchoredWindow
        /// <summary>
        /// Returns the parent only when it also implements cuiAnchoredWindow; a plain cuiWindow
        /// parent or a null parent both give null, because is fails on null. Callers walking up the
        /// anchored chain must stop at null.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        /// <summary>
        /// Hands back the same object typed as cuiWindow, for code that holds it only as
        /// cuiAnchoredWindow.
        /// </summary>
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Teardown of the anchor follows the window's destroy path, so each anchor is destroyed
        /// exactly when its owning window is.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }
    }


    #region cuiAnchoredWindow interface
    public partial class cuiGraphicControl_Unity3D : cuiGraphicControl, cuiAnchoredWindow
    {
        /// <summary>
        /// Each explicit member below forwards to the inherited member of the same name and keeps
        /// no state of its own, so values read through the interface never differ from those on the
        /// class.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// The add and remove accessors pass the handler straight to the class event. A handler
        /// subscribed through the interface is therefore raised by the window's own code. It must
        /// be removed through either view with the same delegate, or it stays attached.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
    #endregion cuiAnchoredWindow interface
    }
    #endregion cuiGraphicControl

    #region cuiImageSequenceWindow

    public partial class cuiImageSequenceWindow_Unity3D : cuiImageSequenceWindow
    {
        /// <summary>
        /// Same role as in the graphic control: an anchor owned by this window, created in the
        /// constructor and destroyed with it.
        /// </summary>
        protected cuiWindowAnchor_Unity3DOrtho anchor;

        #region startup & close
        /// <summary>
        /// Base construction finishes before the anchor exists, as in the other controls here.
        /// </summary>
        public cuiImageSequenceWindow_Unity3D(cuiWindow parent, string name) :
        base(parent, name)
        {
            anchor = new cuiWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Empty, so this class draws nothing in its own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        #endregion startup & close

        #region cuiAnchoredWindow
        /// <summary>
        /// Non-anchored or null parents give null, so upward walks through Parent end there.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Destroys the anchor together with the window.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }
    }


    #region cuiAnchoredWindow interface
    public partial class cuiImageSequenceWindow_Unity3D : cuiImageSequenceWindow, cuiAnchoredWindow
    {
        /// <summary>
        /// Pure forwarding to inherited members, as in the graphic control's interface block.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Handlers added through the interface land on the window's own events; removal must use
        /// the same delegate.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
        #endregion cuiAnchoredWindow interface
    }
    #endregion cuiImageSequenceWindow

    #region cuiLabel_Unity3D



    /// <summary>
    /// Text label whose measuring and hit testing are handed to a text mesh anchor rather than done
    /// by the label itself. It is a single non-partial declaration that implements both anchored
    /// interfaces.
    /// </summary>
    public class cuiLabel_Unity3D : cuiLabel_Unity, cuiAnchoredTextWindow, cuiAnchoredWindow
    {
        /// <summary>
        /// Typed as the text mesh anchor rather than the plain one, because getRequiredHeight,
        /// getRequiredWidth and returnStringIndex need its text methods.
        /// </summary>
        protected cuiTextMeshWindowAnchor_Unity3DOrtho anchor;

        #region startup & close

        /// <summary>
        /// Constructors are protected, so outside code creates labels through the makeLabel_Unity3D
        /// factories. Each constructor builds the anchor only after its base overload has run.
        /// </summary>
        protected cuiLabel_Unity3D(cuiWindow parent, string name) :
        base(parent,name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Two-string overload: val comes before name, matching the base(parent, val, name) call.
        /// </summary>
        protected cuiLabel_Unity3D(cuiWindow parent, string val, string name) :
        base(parent, val, name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Overload for text given as a dtTextInterface instead of a plain string.
        /// </summary>
        protected cuiLabel_Unity3D(cuiWindow parent, dtTextInterface text, string name) :
        base(parent, text, name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }
        
        

        /// <summary>
        /// Calls the two-argument constructor, so the string.Empty here fills the name parameter,
        /// not the label's value.
        /// </summary>
        public static cuiLabel_Unity3D makeLabel_Unity3D(cuiWindow parent)
        { 
            return new cuiLabel_Unity3D(parent, string.Empty);
        }
        /// <summary>
        /// Also uses the two-argument constructor, so the single string is the name. To set
        /// displayed text, use the three-argument overload.
        /// </summary>
        public static cuiLabel_Unity3D makeLabel_Unity3D(cuiWindow parent, string name)
        {
            return new cuiLabel_Unity3D(parent, name);
        }


        /// <summary>
        /// Argument order is value then name. Swapping them gives a label showing the name and
        /// named after the value.
        /// </summary>
        public static cuiLabel_Unity3D makeLabel_Unity3D(cuiWindow parent, string val, string name)
        {
            return new cuiLabel_Unity3D(parent, val, name);
        }

        /// <summary>
        /// Factory for dtTextInterface content. It calls the protected constructor of the same
        /// shape.
        /// </summary>
        public static cuiLabel_Unity3D makeLabel_Unity3D(cuiWindow parent, dtTextInterface text, string name)
        {
            return new cuiLabel_Unity3D(parent, text, name);
        }

        /// <summary>
        /// Empty, so the label itself draws nothing in its own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        /// <summary>
        /// Only calls the base border drawing, so border behaviour is the same as in
        /// cuiLabel_Unity.
        /// </summary>
        protected override void drawBorder()
        {
            base.drawBorder();
        }

        #endregion startup & close

        /// <summary>
        /// Height comes entirely from the anchor's text measurement. Layout that calls this relies
        /// on the anchor having been set, which the constructors always do.
        /// </summary>
        public override int getRequiredHeight()
        {
            return anchor.getRequiredHeight();
        }

        /// <summary>
        /// Width likewise comes from the anchor rather than from the label's own size.
        /// </summary>
        public override int getRequiredWidth()
        {
            return anchor.getRequiredWidth();
        }

        #region cuiAnchoredWindow
        /// <summary>
        /// Gives null for a null or non-anchored parent, as in the other controls.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        #region cuiAnchoredTextWindow
        /// <summary>
        /// Maps a point to an index in the label's string by asking the anchor. The base class
        /// calls this override for hit tests.
        /// </summary>
        protected override int returnStringIndex(Vector2i pt)
        {
            return anchor.returnStringIndex(pt);
        }

        #endregion cuiAnchoredTextWindow

        /// <summary>
        /// Destroys the anchor that this label created.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }


        #region cuiAnchoredTextWindow interface
        /// <summary>
        /// Exposes the inherited sendNewRequiredHeight to code that sees the label only as
        /// cuiAnchoredTextWindow, so a measured height change can be pushed back into the window.
        /// </summary>
        void cuiAnchoredTextWindow.sendNewRequiredHeight()
        { sendNewRequiredHeight(); }

        /// <summary>
        /// Read-only view of the label's DebugBorder flag.
        /// </summary>
        bool cuiAnchoredTextWindow.DebugBorder
        { get { return DebugBorder; } }

        /// <summary>
        /// Text, value and font change handlers added through the interface attach to the label's
        /// own events, so they fire on the same changes.
        /// </summary>
        event SetDtTextDelegate cuiAnchoredTextWindow.onSetText
        { add { onSetText += value; } remove { onSetText -= value; } }

        event SetStringDelegate cuiAnchoredTextWindow.onValueChange
        { add { onValueChange += value; } remove { onValueChange -= value; } }

        event SetDtFontDelegate cuiAnchoredTextWindow.onSetFont
        { add { onSetFont += value; } remove { onSetFont -= value; } }
        #endregion cuiAnchoredTextWindow
    #endregion cuiLabel_Unity3D

        #region cuiAnchoredWindow interface
        /// <summary>
        /// Forwards to the label's getScreenPos with no conversion.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
         { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Window events are forwarded one to one, so interface subscribers and direct subscribers
        /// share the same invocation lists.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
        #endregion cuiAnchoredWindow interface
    }



    #region cuiRadioButtonGroup
    #region cuiRadioButtonGroupLegacy_Unity3D controls
    public partial class cuiRadioButtonGroupLegacy_Unity3D : cuiRadioButtonGroupLegacy
    {
        /// <summary>
        /// Anchor owned by this legacy group, created in the constructor and destroyed with the
        /// window.
        /// </summary>
        protected cuiWindowAnchor_Unity3DOrtho anchor;

        #region startup & close
        /// <summary>
        /// Public constructor. rows and columns go unchanged to cuiRadioButtonGroupLegacy before
        /// the anchor is built.
        /// </summary>
        public cuiRadioButtonGroupLegacy_Unity3D(cuiWindow parent, int rows, int columns, string name) :
        base(parent, rows, columns, name)
        {
            anchor = new cuiWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Empty own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        #endregion startup & close

        #region cuiAnchoredWindow
        /// <summary>
        /// Null unless the parent implements cuiAnchoredWindow.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Anchor teardown happens with the window's destroy.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }
    }


    #region cuiAnchoredWindow interface
    public partial class cuiRadioButtonGroupLegacy_Unity3D : cuiRadioButtonGroupLegacy, cuiAnchoredWindow
    {
        /// <summary>
        /// Pure forwarding of the interface to inherited members.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Interface subscriptions reach the group's own events.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
        #endregion cuiAnchoredWindow interface
    }
    #endregion cuiRadioButtonGroupLegacy_Unity3D

    #region cuiRadioButtonGroup controls
    public partial class cuiRadioButtonGroup_Unity3D : cuiRadioButtonGroup
    {
        /// <summary>
        /// Anchor owned by this group, created after base construction.
        /// </summary>
        protected cuiWindowAnchor_Unity3DOrtho anchor;


        #region startup & close
        /// <summary>
        /// Protected, so instances come from makeRadioButtonGroup_Unity3D. uid and name go
        /// unchanged to the base group.
        /// </summary>
        protected cuiRadioButtonGroup_Unity3D(cuiWindow parent, string uid, string name) :
        base(parent, uid, name)
        {
            anchor = new cuiWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// name defaults to "" when omitted, so a caller can pass only parent and uid.
        /// </summary>
        public static cuiRadioButtonGroup_Unity3D makeRadioButtonGroup_Unity3D(cuiWindow parent, string uid, string name = "")
        {
            return new cuiRadioButtonGroup_Unity3D(parent, uid, name);
        }

        /// <summary>
        /// Empty own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        #endregion startup & close

        #region cuiAnchoredWindow
        /// <summary>
        /// Null for a null or non-anchored parent.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        public cuiWindow getWindow() { return this; }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Destroys the anchor with the group.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }
    }


    #region cuiAnchoredWindow interface
    public partial class cuiRadioButtonGroup_Unity3D : cuiRadioButtonGroup, cuiAnchoredWindow
    {
        /// <summary>
        /// Forwards each interface member to the group's inherited one.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Event accessors share the group's invocation lists.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
        #endregion cuiAnchoredWindow interface
    }
    #endregion cuiRadioButtonGroup controls
    #endregion cuiRadioButtonGroup


    #region cuiRadioButton_Unity3D


    public partial class cuiRadioButton_Unity3D : cuiRadioButton_Unity
    {
        /// <summary>
        /// Uses the text mesh anchor because the button carries text, as the label does.
        /// </summary>
        protected cuiTextMeshWindowAnchor_Unity3DOrtho anchor;

        #region startup & close
        /// <summary>
        /// Protected constructors; use the makeRadioButton_Unity3D factories. The anchor is built
        /// after base construction in every overload.
        /// </summary>
        protected cuiRadioButton_Unity3D(cuiWindow parent, string name) :
        base(parent,name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }

        protected cuiRadioButton_Unity3D(cuiWindow parent, string val, string name) :
        base(parent, val, name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }

        protected cuiRadioButton_Unity3D(cuiWindow parent, dtTextInterface text, string name) :
        base(parent, text, name)
        {
            anchor = new cuiTextMeshWindowAnchor_Unity3DOrtho(this);
        }

        /// <summary>
        /// Both strings are optional. A single string argument binds to val, the displayed value,
        /// not the name; for example makeRadioButton_Unity3D(p, "A") gives a button with value "A"
        /// and the default name.
        /// </summary>
        public static cuiRadioButton_Unity3D makeRadioButton_Unity3D(cuiWindow parent, string val = "", string name = "")
        {
            return new cuiRadioButton_Unity3D(parent, val, name);
        }

        /// <summary>
        /// dtTextInterface overload. Passing a dtTextInterface picks this one over the string
        /// overload.
        /// </summary>
        public static cuiRadioButton_Unity3D makeRadioButton_Unity3D(cuiWindow parent, dtTextInterface text, string name = "")
        {
            return new cuiRadioButton_Unity3D(parent, text, name);
        }
        /// <summary>
        /// Empty own draw step.
        /// </summary>
        protected override void drawThis()
        {
        }

        #endregion startup & close

        #region cuiAnchoredWindow
        /// <summary>
        /// Null for a null or non-anchored parent.
        /// </summary>
        public cuiAnchoredWindow Parent
        { get { if (parent is cuiAnchoredWindow) return (cuiAnchoredWindow)parent; return null; } }
        public cuiWindow getWindow() { return this; }
        public cuiWindowAnchor Anchor { get { return anchor; } }
        #endregion cuiAnchoredWindow

        /// <summary>
        /// Destroys the anchor this button created.
        /// </summary>
        protected override void destroyThis()
        {
            anchor.destroyAnchor();
        }
    }

    #region cuiAnchoredTextWindow interface
    public partial class cuiRadioButton_Unity3D : cuiRadioButton_Unity, cuiAnchoredTextWindow
    {
        /// <summary>
        /// Lets code holding the button as cuiAnchoredTextWindow trigger the inherited height
        /// update.
        /// </summary>
        void cuiAnchoredTextWindow.sendNewRequiredHeight()
        { sendNewRequiredHeight(); }

        bool cuiAnchoredTextWindow.DebugBorder
        { get { return DebugBorder; } }

        event SetDtTextDelegate cuiAnchoredTextWindow.onSetText
        { add { onSetText += value; } remove { onSetText -= value; } }

        event SetStringDelegate cuiAnchoredTextWindow.onValueChange
        { add { onValueChange += value; } remove { onValueChange -= value; } }

        event SetDtFontDelegate cuiAnchoredTextWindow.onSetFont
        { add { onSetFont += value; } remove { onSetFont -= value; } }
    }
    #endregion cuiAnchoredTextWindow interface

    #region cuiAnchoredWindow interface
    public partial class cuiRadioButton_Unity3D : cuiRadioButton_Unity, cuiAnchoredWindow
    {

        /// <summary>
        /// Forwards the interface's screen position to the button's own getScreenPos.
        /// </summary>
        Vector2i cuiAnchoredWindow.getScreenPos()
        { return getScreenPos(); }
        string cuiAnchoredWindow.Name
        { get { return Name; } }
        bool cuiAnchoredWindow.Show
        { get { return Show; } }
        bool cuiAnchoredWindow.WindowShow
        { get { return WindowShow; } }
        /// <summary>
        /// Subscriptions through the interface attach to the button's own events and are raised by
        /// it.
        /// </summary>
        event BasicWindowDelegate cuiAnchoredWindow.OnParentEvent { add { OnParentEvent += value; } remove { OnParentEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnSizeEvent { add { OnSizeEvent += value; } remove { OnSizeEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnPosEvent { add { OnPosEvent += value; } remove { OnPosEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.OnShowEvent { add { OnShowEvent += value; } remove { OnShowEvent -= value; } }
        event OnWindowShow cuiAnchoredWindow.onWindowShowEvent { add { onWindowShowEvent += value; } remove { onWindowShowEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnWindowOrderChange { add { OnWindowOrderChange += value; } remove { OnWindowOrderChange -= value; } }
        event OnWindowUpdate cuiAnchoredWindow.OnUpdateEvent { add { OnUpdateEvent += value; } remove { OnUpdateEvent -= value; } }
        event BasicWindowDelegate cuiAnchoredWindow.OnNameEvent { add { OnNameEvent += value; } remove { OnNameEvent -= value; } }
        event BasicObjectDelegate cuiAnchoredWindow.OnWindowManagerChange { add { OnWindowManagerChange += value; } remove { OnWindowManagerChange -= value; } }
    #endregion cuiAnchoredWindow interface
    }
    #endregion cuiRadioButton_Unity3D
}
