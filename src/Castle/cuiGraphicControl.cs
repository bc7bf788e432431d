/*
 * Creates graphic control windows from a resource path and keeps that path as a window attribute.
 * makeGraphicControl passes the path through a dtText, loads the dtText's Value with Unity's
 * Resources.Load, and picks the window type from the loaded object: a textured window for a
 * Texture2D, a game-object window for a GameObject, or a plain cuiGraphicControl when the build is
 * not the Unity3D implementation. Setting ResourcePath stores the raw text and hands the dtText's
 * Value to applyResourcePath, which subclasses override and which here only logs. The window data
 * attribute methods write and read that path as "ResourcePath".
 */
using Castle.Units;

namespace Castle
{
  ///**
  //  Base class for graphical control windows.
  // **/
  public class cuiGraphicControl : cuiWindow
  {
    protected cuiGraphicControl(cuiWindow parent, string name)
      : base(parent, name)
    {
    }

    /// <summary>
    /// Returns null when, under the Unity3D implementation, the resource is missing or is neither a
    /// Texture2D nor a GameObject, so callers must check the result.
    /// </summary>
    public static cuiGraphicControl makeGraphicControl(cuiWindow parent, string pathToResource, string name = "")
    {
      dtText s = dtText.makeText(string.Empty, string.Empty);
      s.RawValue = pathToResource;

      // Both the load and the factory calls use the dtText's Value, not the raw argument.
      UnityEngine.Object obj = UnityEngine.Resources.Load(s.Value);
      cuiGraphicControl ret = null;
      if (obj is UnityEngine.Texture2D)
      {
        ret = cuiTexturedWindow.makeTexturedWindow(parent, s.Value, name);
      }
      else if (obj is UnityEngine.GameObject)
      {
        ret = cuiGameObjectWindow.makeGameObjectWindow(parent, s.Value, name);
      }
      else if (Defines.UseCastleImpl != Defines.CastleImplementation.UNITY3D)
      {
        ret = new cuiGraphicControl(parent, name);
      }

      return ret;
    }

    protected dtText resourcePath = dtText.makeText(string.Empty, string.Empty);
    protected virtual void applyResourcePath(string path)
    {
      UnityEngine.Debug.Log(Name + ".cuiGraphics.applyResourcePath " + path);
    }

    public void setResourcePath(string path)
    {
      ResourcePath = path;
    }

    public string ResourcePath
    {
      get
      {
        return resourcePath.Value;
      }
      set
      {
        resourcePath.RawValue = value;
        // Runs on every assignment, even when the path is unchanged.
        applyResourcePath(resourcePath.Value);
      }
    }

    public override System.Collections.Generic.List<cuiAttributePair> getWindowDataAttributes()
    {
      System.Collections.Generic.List<cuiAttributePair> ret = base.getWindowDataAttributes();

      // An empty path is left out, so it is not written as an empty attribute.
      if (ResourcePath != string.Empty)
      {
        ret.Add(cuiFactory.makeResourcePathAttr(ResourcePath));
      }

      return ret;
    }

    public override void setWindowDataAttributes(System.Collections.Generic.List<cuiAttributePair> attributes)
    {
      // Base attributes are applied first, so the resource path is set on a window whose other
      // data is already in place.
      base.setWindowDataAttributes(attributes);

      foreach (cuiAttributePair attr in attributes)
      {
        switch (attr.Key)
        {
          case "ResourcePath":
            setResourcePath(attr.value);
            break;
        }
      }
    }
  }
}
