/*
 * Hosts a Unity GameObject inside a window, either one assigned directly or a copy instantiated
 * from a prefab resource with all its renderers turned off. Creation goes through
 * makeGameObjectWindow, which picks the implementation subclass from Defines.UseCastleImpl.
 * setGameObject is the single place the object changes: it raises OnObjectChange and destroys the
 * outgoing object only if this window instantiated it, which the selfInstantiatedObject flag
 * tracks. Alignment and Z-compression settings raise their own events on change and are saved and
 * restored through the window data attributes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Castle {

public class cuiGameObjectWindow : cuiGraphicControl {
  //Events
  public event Defines.GameObjectWindowDelegate OnObjectChange;
  public event Defines.AlignmentDelegate OnAlignmentChange;
  public event Defines.BasicWindowDelegate OnCompressZChange;

  //Private
  protected UnityEngine.GameObject unityGameObject;
  protected Defines.AlignmentHorizontal alignHorz = Defines.AlignmentHorizontal.CENTER;
  protected Defines.AlignmentVertical alignVert = Defines.AlignmentVertical.MIDDLE;
  protected bool compressZAxis = true;
  /// <summary>
  /// True only while the current object is a copy this window instantiated from a resource.
  /// setGameObject reads it before callers update it, so at that point it still describes the
  /// outgoing object.
  /// </summary>
  private bool selfInstantiatedObject;

  protected cuiGameObjectWindow (cuiWindow parent, GameObject gameObject, string name) : base (parent, name) {
    unityGameObject = gameObject;
  }

  //Factory
  public static cuiGameObjectWindow makeGameObjectWindow (cuiWindow parent, string prefabResource, string name = "") {
    // The window starts with no object, then PrefabPath loads the prefab when the path is
    // non-empty. An empty path leaves the object null.
    GameObject go = null;
    cuiGameObjectWindow ret = makeGameObjectWindow(parent, go, name);
    ret.PrefabPath = prefabResource;
    return ret;
  }

  //Factory
  public static cuiGameObjectWindow makeGameObjectWindow (cuiWindow parent, GameObject gameObject, string name = "") {
    cuiGameObjectWindow ret = null;
    // Returns null when UseCastleImpl is neither UNITY nor UNITY3D.
    if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY) {
      ret = cuiGameObjectWindow_Unity.makeGameObjectWindow_Unity(parent, gameObject, name);
    } else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D) {
      ret = cuiGameObjectWindow_Unity3D.makeGameObjectWindow_Unity3D(parent, gameObject, name);
    }
    return ret;
  } 

  /// <summary>
  /// Loads from ResourcePath the same way the PrefabPath setter does.
  /// </summary>
  protected override void applyResourcePath (string path) {
    if (ResourcePath != string.Empty) {
      GameObject go = Object.Instantiate(Resources.Load(ResourcePath,typeof(GameObject)) as GameObject) as GameObject;
      // Every Renderer on the copy and its children is switched off, so the loaded object draws
      // nothing until something re-enables them.
      Renderer[] rends = go.GetComponentsInChildren<Renderer>();
      for (int indx = 0; indx < rends.Length; indx++) {
        rends[indx].enabled = false;
      }
      setGameObject(go);
      selfInstantiatedObject = true;
    } else {
      setGameObject(null);
      selfInstantiatedObject = false;
    }
  }

  //Setters
  public UnityEngine.GameObject UnityGameObject {
    get {
      return unityGameObject;
    }
    set {
      // setGameObject runs while the flag still describes the old object, so a previously loaded
      // prefab copy is destroyed. The assigned object is then marked as not owned and will not be
      // destroyed when replaced.
      setGameObject(value);
      selfInstantiatedObject = false;
    }
  }

  //Setters: PrefabPath
  public string PrefabPath {
    get {
      return ResourcePath;
    }
    set {
      ResourcePath = value;
      if (ResourcePath != string.Empty) {
        GameObject go = Object.Instantiate(Resources.Load(ResourcePath,typeof(GameObject)) as GameObject) as GameObject;
        Renderer[] rends = go.GetComponentsInChildren<Renderer>();
        for (int indx = 0; indx < rends.Length; indx++) {
          rends[indx].enabled = false;
        }
        setGameObject(go);
        // The flag is set only after setGameObject, so the old object is judged by its own
        // ownership, and the new copy will be destroyed when it is replaced later.
        selfInstantiatedObject = true;
      } else {
        setGameObject(null);
        selfInstantiatedObject = false;
      }
    }
  }

  //Setters, Private
  protected void setGameObject (GameObject newGameObject) {
    // Assigning the same reference does nothing: no event and no destroy. Listeners hear of the
    // new object before the old owned copy goes to cauGameObjectPool.DestroyThis.
    if (unityGameObject != newGameObject) {
      var cgo = unityGameObject;
      unityGameObject = newGameObject;
      //anybody interested
      if (OnObjectChange != null) {
        OnObjectChange(this, newGameObject);
      }
      if (selfInstantiatedObject && cgo != null) {
        cauGameObjectPool.DestroyThis(cgo);
      }
    }
  }

  public Defines.AlignmentHorizontal AlignHorz {
    get {
      return alignHorz;
    }
    set { 
      // The event fires only on a real change and reports both axes, not just the one that
      // changed.
      if (value != alignHorz) {
        alignHorz = value;
        //anybody interested
        if (OnAlignmentChange != null) {
          OnAlignmentChange(alignHorz, alignVert);
        }
      }
    }
  }
  
  public Defines.AlignmentVertical AlignVert {
    get {
      return alignVert;
    }
    set { 
      if (value != alignVert) {
        alignVert = value;
        //anybody interested
        if (OnAlignmentChange != null) {
          OnAlignmentChange(alignHorz, alignVert);
        }
      }
    }
  }

  public bool CompressZAxis {
    get {
      return compressZAxis;
    }
    set { 
      if (compressZAxis != value) {
        compressZAxis = value;
        //anybody interested
        if (OnCompressZChange != null) {
          OnCompressZChange(this);
        }
      }
    }
  }

  public override List<cuiAttributePair> getWindowDataAttributes () {
    List<cuiAttributePair> ret = base.getWindowDataAttributes();
    ret.Add (cuiFactory.makeAlignHorizontalAttr (AlignHorz.ToString()));
    ret.Add (cuiFactory.makeAlignVerticalAttr (AlignVert.ToString()));
    // Written with bool.ToString so that bool.Parse in setWindowDataAttributes reads it back.
    ret.Add (new cuiAttributePair ("CompressZ", CompressZAxis.ToString()));

    return ret;
  }

  public override void setWindowDataAttributes (List<cuiAttributePair> attributes) {
    // Base attributes are applied first, then this class's keys in list order. Enum.Parse ignores
    // case, so "center" sets CENTER. An unknown name, or a CompressZ value other than true or
    // false, throws here without being caught.
    base.setWindowDataAttributes (attributes);
    foreach (cuiAttributePair item in attributes) {
      string value = item.value;
      switch (item.Key) {
      case "PrefabPath":
        PrefabPath = value;
        break;
      case "AlignHorz":
        AlignHorz = (Defines.AlignmentHorizontal)System.Enum.Parse(typeof(Defines.AlignmentHorizontal), value, true);
        break;
      case "AlignVert":
        AlignVert = (Defines.AlignmentVertical)System.Enum.Parse(typeof(Defines.AlignmentVertical), value, true);
        break;
      case "CompressZ":
        CompressZAxis = bool.Parse (value);
        break;
      default:
        break;
      }

    }
  }

}//end class cuiGameObjectWindow 
} //end namespace
