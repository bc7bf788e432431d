using UnityEngine;
using System.Collections.Generic;
using Castle.Units;

namespace Castle {

  /// <summary>
  /// This Styler Anchors a cuiWindow to a Vector3 point defined by the user.
  /// </summary>

  public class cuiStylerAnchorVector3 : cuiStyler_Base {

    // Reference to Window Parent
    protected cuiWindow targetParent;
    Vector3 prevCamPos = new Vector3();

    //Camera reference.
    private Camera fromCamera;
    private string fromCameraName;
    Vector3 anchorVector3;

    private Defines.AlignmentHorizontal horizontal;
    private Defines.AlignmentVertical vertical;
    private bool useRelativeOffset;
    private Vector2i offset;
    private Vector2f relativeOffset;

    private cuiWindow parentCache;  ///< We keep a reference to the parent
    private Vector2i parentSizeCache;  ///< We keep a reference to the parent's size to decide when to update it

    private bool fallacy; ///< This prevents possible circular function calls


    // CONSTRUCTORS
    public cuiStylerAnchorVector3() { } // construct anchor
    public cuiStylerAnchorVector3(cuiStylerAnchorVector3 anchor)
      : base(anchor) {
      Horizontal = anchor.Horizontal;
      Vertical = anchor.Vertical;

      useRelativeOffset = anchor.useRelativeOffset;
      offset = anchor.offset;
      relativeOffset = anchor.relativeOffset;
      fromCamera = anchor.fromCamera;
      anchorVector3 = anchor.anchorVector3;
    } // construct from other anchor (copy constructor)

    // We compensate for the different Unity viewport anchors.
    // 
    public override void apply() {
      // quick checks to see if we're valid
      if (!fallacy && Target != null && Target.Parent != null && fromCamera != null)
      { } else return;


      // perform the alignment
      fallacy = true;


      //Translate the Vector3 by the given Camera's Viewport (screen).

      Vector3 viewportPosition = fromCamera.WorldToViewportPoint(anchorVector3);

      //Get the Cameras screen resolution
      Vector2i screenSize = new Vector2i(fromCamera.pixelWidth, fromCamera.pixelHeight);

      //Convert viewportPointToScreen Points...
      screenSize.x = (int)(screenSize.x * viewportPosition.x);
      screenSize.y = screenSize.y -  (int)(screenSize.y * viewportPosition.y);

      //Add the user offsets
      screenSize.x = screenSize.x + AppliableOffset.x;
      screenSize.y = screenSize.y + AppliableOffset.y;

      //Anchor the cuiWindow
      //Horizontal
      if (Horizontal == Defines.AlignmentHorizontal.LEFT) {
        //top left is origin.

      } else if (Horizontal == Defines.AlignmentHorizontal.CENTER) {
          screenSize.x = screenSize.x - (target.Size.x / 2);
      } else if (Horizontal == Defines.AlignmentHorizontal.RIGHT) {
        screenSize.x = screenSize.x - (Target.Size.x);
      }

      //Vertical
      if (Vertical == Defines.AlignmentVertical.TOP) {
        screenSize.y = screenSize.y;
        

      } else if (Vertical == Defines.AlignmentVertical.MIDDLE) {
         screenSize.y = screenSize.y - (Target.Size.y / 2) ;
      } else if (Vertical == Defines.AlignmentVertical.BOTTOM) {
        screenSize.y = screenSize.y - (Target.Size.y );
      }
      
      if (Target.Pos != screenSize)
        Target.Pos = screenSize;

      fallacy = false;
    } // apply

    //Return and set the Camera Reference...
    public Camera FromCamera {
      get { return fromCamera; }
      set {
        fromCamera = value;
        if (fromCamera != null) {
          fromCameraName = fromCamera.name;
        }
        apply();
      }
    }//FromCamera

    //Return and set the Point Value as a Vector3
    public Vector3 AnchorVector3 {
      get { return anchorVector3; }
      set {
        anchorVector3 = value;
        apply();
      }
    }//AnchorVector3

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
      target.OnWindowUpdateEvent -= OnUpdate;
      removeParentEvents();
      base.removeTargetEvents(target);
    } // removeTargetEvents

    // add listeners to events
    protected override void addTargetEvents(cuiWindow target) {
      target.OnPosEvent += targetEventPos;
      target.OnSizeEvent += targetEventSize;
      target.OnParentEvent += targetParentEvent;
      target.OnWindowUpdateEvent += OnUpdate;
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
      if (Target.Parent != parentCache) {
        parentCache = Target.Parent;
        apply();
      }
    } // targetParentEvent

    // Event: The target cuiWindow's parent changed sizes
    protected void targetParentSizeEvent(cuiWindow sender) {
      if (parentSizeCache != sender.Size) {
        parentSizeCache = sender.Size;
        apply();
      }
    } // targetParentSizeEvent

    void OnUpdate(cuiWindow sender) {
      if (target.Show) {
        //Attempt to find Camera on Scene (Deactivated Camera don't start as NULL...)
        //Cameras are used in conjunction with unity prefabs...
        if(fromCamera == null){
          fromCamera = GetCamera(fromCameraName);
        }

        //Only update the position, if the Camera we're linked to moved.
        if(fromCamera != null){
          if(fromCamera.transform.position != prevCamPos){
            
            apply();
            prevCamPos = fromCamera.transform.position;
          }
        }
      }
    }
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

      if(fromCamera != null)
      data.Add(new cuiAttributePair("Camera", fromCamera.name.ToString()));
      
      data.Add(new cuiAttributePair("Vector3", anchorVector3.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + anchorVector3.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + anchorVector3.z.ToString(System.Globalization.CultureInfo.InvariantCulture)));
      
      return data;
    }//getSerialAttributes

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
          case "Camera":
          fromCameraName = attr.Value;
            fromCamera = GetCamera(attr.Value);
            break;
          case "Vector3":
            anchorVector3 = cuiFactory.parseUnityVector3(attr.Value);
            break;
        } // switch
      } // foreach
    } // setSerialAttributes
    #endregion

    private Camera GetCamera(string name)
    {
      //Attempt to find Camera on Scene (Deactivated Camera don't start as NULL...)
      //Cameras are used in conjunction with unity prefabs...
      foreach(Camera cam in Camera.allCameras) {
        if(cam.name == name) {
          return cam;
        }
      }
      return null;
    }

  }//cuiStylerAnchorVector3
} // namespace
