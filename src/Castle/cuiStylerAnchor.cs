using UnityEngine;
using System.Collections.Generic;
using Castle.Units;

namespace Castle {

  /// <summary>
  /// This Styler Anchors a cuiWindow to it's parent cuiWindow.
  /// </summary>

	public class cuiStylerAnchor: cuiStyler_Base {

    private Defines.AlignmentHorizontal horizontal; ///< How the window is horizontally aligned
    private Defines.AlignmentVertical vertical; ///< How the window is vertically aligned

    private bool useRelativeOffset; ///< Should we use relativeOffset, or offset?
    private Vector2i offset; ///< The pixel offset by which we align a window
    private Vector2f relativeOffset; ///< The percentage by which we walign a winodw

    protected cuiWindow targetParent; ///< The window's parent
    private Vector2i parentSizeCache;  ///< We keep a reference to the parent's size to decide when to update it
        
    private bool fallacy; ///< This prevents possible circular function calls

    // CONSTRUCTORS
    public cuiStylerAnchor() { } // construct anchor
    public cuiStylerAnchor(cuiStylerAnchor anchor): base(anchor) {
      Horizontal = anchor.Horizontal;
      Vertical = anchor.Vertical;

      useRelativeOffset = anchor.useRelativeOffset;
      offset = anchor.offset;
      relativeOffset = anchor.relativeOffset;
    } // construct from other anchor (copy constructor)

    // perform the align
    public override void apply() {
      if (fallacy || Target == null || targetParent == null)
        return;

      fallacy = true;
      Vector2i newPos = new Vector2i(Target.Pos);

      if (Horizontal == Defines.AlignmentHorizontal.LEFT) {
        newPos.x = 0 + AppliableOffset.x;
      } else if (Horizontal == Defines.AlignmentHorizontal.CENTER) {
        if (targetParent != null)
          newPos.x = (targetParent.Size.x - Target.Size.x) / 2 + AppliableOffset.x;
      } else if (Horizontal == Defines.AlignmentHorizontal.RIGHT) {
        if (targetParent != null)
          newPos.x = targetParent.Size.x - Target.Size.x - AppliableOffset.x;
        else
          newPos.x = -Target.Size.x - AppliableOffset.x;
      }

      if (Vertical == Defines.AlignmentVertical.TOP) {
        newPos.y = 0 + AppliableOffset.y;
      } else if (Vertical == Defines.AlignmentVertical.MIDDLE) {
        if (targetParent != null)
          newPos.y = (targetParent.Size.y - Target.Size.y) / 2 + AppliableOffset.y;
      } else if (Vertical == Defines.AlignmentVertical.BOTTOM) {
        if (targetParent != null)
          newPos.y = targetParent.Size.y - Target.Size.y - AppliableOffset.y;
      } 

      if (Target.Pos != newPos)
        Target.Pos = newPos;

      fallacy = false;
    } // apply

    // Horizontal examines the current alignment direction of the style.
    public Defines.AlignmentHorizontal Horizontal {
      get { return horizontal; }
      set { horizontal = value; apply(); }
    } // Horizontal

    // Vertical examines the vertical alignment of the style.
    public Defines.AlignmentVertical Vertical {
      get { return vertical; }
      set { vertical = value; apply(); }
    } // Vertical

    // The pixel offset by which we align a window
    public Vector2i Offset {
      get { return offset; }
      set {
        offset = value;
        useRelativeOffset = false;
        apply();
      }
    } // Offset

    // The percentage by which we walign a winodw
    public Vector2f RelativeOffset {
      get { return relativeOffset; }
      set {
        relativeOffset = value;
        useRelativeOffset = true;
        apply();
      }
    } // RelativeOffset

    // the definition of how the value of offset should be changed according to the target's size
    protected Vector2i AppliableOffset {
      get {
        if (useRelativeOffset) {
          if (Target != null)
            return new Vector2i(Target.Size.x * relativeOffset.x, Target.Size.y * relativeOffset.y);
          else
            return new Vector2i(0, 0);
        } else
          return offset;
      } // get
    }  // AppliableOffset

    #region EVENT MANAGING
    // remove listeners to events
    protected override void removeTargetEvents(cuiWindow target) {
      target.OnPosEvent -= targetEventPos;
      target.OnSizeEvent -= targetEventSize;
      target.OnParentEvent -= targetParentEvent;
      removeParentEvents();
  	  base.removeTargetEvents(target);
    } // removeTargetEvents

    // add listeners to events
    protected override void addTargetEvents(cuiWindow target) {
      target.OnPosEvent += targetEventPos;
      target.OnSizeEvent += targetEventSize;
      target.OnParentEvent += targetParentEvent;
      addParentEvents(target.Parent);
      base.addTargetEvents(target);
    } // addTargetEvents
    
    
    // When a new parent is assigned to the target, update the event bindings
    protected void addParentEvents(cuiWindow parent) {
      removeParentEvents();
      if (parent != null) {
        targetParent = parent;
        targetParent.OnSizeEvent += targetParentSizeEvent;
      }
    } // addParentEvents

    // Remove event listener bindings for the parent object
    protected void removeParentEvents() {
      if (targetParent != null) {
        targetParent.OnSizeEvent -= targetParentSizeEvent;
      }
      targetParent = null;
    } // removeParentEvents
    
    // Event: The target cuiWindow was parented to a new cuiWindow
    protected void targetParentEvent(cuiWindow sender) {
      addParentEvents(sender.Parent);
      apply();
    } // targetParentEvent

    // Event: The target cuiWindow's parent changed sizes
    protected void targetParentSizeEvent(cuiWindow sender) {
      if (parentSizeCache != sender.Size) {
        parentSizeCache = sender.Size;
        apply();
      }
    } // targetParentSizeEvent
    #endregion


    #region Serialization
    public override List<cuiAttributePair> getSerialAttributes() {
      List<cuiAttributePair> data = base.getSerialAttributes();

      data.Add(new cuiAttributePair("Horizontal", Horizontal.ToString()));
      data.Add(new cuiAttributePair("Vertical", Vertical.ToString()));

      if (useRelativeOffset)
        data.Add(cuiFactory.makeAttr("RelativeOffset", relativeOffset));
      else
        data.Add(cuiFactory.makeAttr("Offset", offset));

      return data;
    }

    public override void setSerialAttributes(List<cuiAttributePair> attrList, cuiWindow relativeTo = null) {
      base.setSerialAttributes(attrList, relativeTo);
      //Extract properties nad assign them
      foreach (cuiAttributePair attr in attrList) {
        
        switch (attr.Key) {
          case "Horizontal":
            try {
              Horizontal = (Defines.AlignmentHorizontal)System.Enum.Parse(typeof(Defines.AlignmentHorizontal), attr.Value);
            } catch (System.Exception e) {
              Horizontal = (Defines.AlignmentHorizontal)System.Int32.Parse(attr.Value);
            }
            break;
          case "Vertical":
            try {
              Vertical = (Defines.AlignmentVertical)System.Enum.Parse(typeof(Defines.AlignmentVertical), attr.Value);
            } catch (System.Exception e) {
              Vertical = (Defines.AlignmentVertical)System.Int32.Parse(attr.Value);
            }
            break;
          case "Offset":
            Offset = cuiFactory.parseVector2i(attr.Value);
            break;
          case "RelativeOffset":
            RelativeOffset = cuiFactory.parseVector2f(attr.Value);
            break;
        } // switch
      } // foreach
    } // setSerialAttributes
    #endregion

  } // cuiStylerAnchor
} // namespace
