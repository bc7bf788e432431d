using UnityEngine;
using System.Collections.Generic;
using Castle.Units;

namespace Castle {

  /// <summary>
  /// This Styler Anchors a cuiWindow to another window.
  /// </summary>

	public class cuiStylerAnchorTo: cuiStyler_Sourced {

    private Defines.AlignmentHorizontal horizontal; ///< How the window is horizontally aligned
    private Defines.AlignmentVertical vertical; ///< How the window is vertically aligned

    private bool useRelativeOffset; ///< Should we use relativeOffset, or offset?
    private Vector2i offset; ///< The pixel offset by which we align a window
    private Vector2f relativeOffset; ///< The percentage by which we walign a winodw

    private bool fallacy; ///< This prevents possible circular function calls

    // CONSTRUCTORS
    public cuiStylerAnchorTo() { } // construct anchor
    public cuiStylerAnchorTo(cuiStylerAnchorTo anchor): base(anchor) {
      Horizontal = anchor.Horizontal;
      Vertical = anchor.Vertical;

      useRelativeOffset = anchor.useRelativeOffset;
      offset = anchor.offset;
      relativeOffset = anchor.relativeOffset;
    } // construct from other anchor (copy constructor)

    // perform the align
    public override void apply() {
      if (fallacy || Target == null || Source == null || Target == Source)
        return;

      fallacy = true;
       Vector2i newPos = new Vector2i(Source.ScreenPos);

      if (Horizontal == Defines.AlignmentHorizontal.LEFT) {
        newPos.x += 0 + AppliableOffset.x;
      } else if (Horizontal == Defines.AlignmentHorizontal.CENTER) {
        newPos.x += (Source.Size.x - Target.Size.x) / 2 + AppliableOffset.x;
      } else if (Horizontal == Defines.AlignmentHorizontal.RIGHT) {
        newPos.x += Source.Size.x - Target.Size.x - AppliableOffset.x;
      }

      if (Vertical == Defines.AlignmentVertical.TOP) {
        newPos.y += 0 + AppliableOffset.y;
      } else if (Vertical == Defines.AlignmentVertical.MIDDLE) {
        newPos.y += (Source.Size.y - Target.Size.y) / 2 + AppliableOffset.y;
      } else if (Vertical == Defines.AlignmentVertical.BOTTOM) {
        newPos.y += Source.Size.y - Target.Size.y - AppliableOffset.y;
      }

      if (Target.Pos != newPos && Target.Parent != null) { // if we have a valid new position.
        newPos -= Target.Parent.ScreenPos;
        Target.Pos = newPos;
      } // if we modified the position
      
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
          if (Target != null && Source != null)
            return new Vector2i(Target.Size.x * relativeOffset.x, Target.Size.y * relativeOffset.y);
          else
            return new Vector2i(0, 0);
        } else
          return offset;
      } // get
    }  // AppliableOffset

    #region EVENT MANAGING
    // remvoe listeners to events
    protected override void removeTargetEvents(cuiWindow target) {
      target.OnPosEvent -= targetEvent;
      target.OnSizeEvent -= targetEvent;
      target.OnParentEvent -= targetEvent;
      if(target.WindowManager != null) target.WindowManager.getViewport().OnResolutionChange -= targetEvent;
      base.removeTargetEvents(target);
    } // removeTargetEvents

    // add listeners to events
    protected override void addTargetEvents(cuiWindow target) {
      target.OnPosEvent += targetEvent;
      target.OnSizeEvent += targetEvent;
      target.OnParentEvent += targetEvent;
      if(target.WindowManager != null) target.WindowManager.getViewport().OnResolutionChange += targetEvent;
      base.addTargetEvents(target);
    } // addTargetEvents
    
  
    // called when the source is assigned
    protected override void addSourceEvents(cuiWindow win) {
     win.OnPosEvent += targetEvent;
     win.OnSizeEvent += targetEvent;
    } // addSourceEvents

    // called when the source is unassigned
    protected override void removeSourceEvents(cuiWindow win) {
      win.OnPosEvent -= targetEvent;
      win.OnSizeEvent -= targetEvent;
    } // removeSourceEvents

    // Event: The target cuiWindow was modified
    protected void targetEvent(cuiWindow sender) {
      apply();
    } // targetEvent

    // Event: The target cuiWindow was modified
    protected void targetEvent(Vector2i pos) {
      apply();
    } // targetEvent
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

      apply();
    } // setSerialAttributes
    #endregion

  } // cuiStylerAnchorTo
} // namespace
