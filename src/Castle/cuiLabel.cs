/*
 * Offers factory methods that create a label through a subclass chosen by Defines.UseCastleImpl:
 * the DtFonts setting builds cuiLabel_Unity and the UNITY3D setting builds cuiLabel_Unity3D.
 */
using Castle;


namespace Castle
{
  /**
    Represents a label to be placed on the screen.
  **/
  public class cuiLabel : cuiTextControl
  {
    /// <summary>
    /// The constructors are protected, so labels come from the makeLabel factories.
    /// </summary>
    protected cuiLabel(cuiWindow parent, string name)
      : base(parent, name)
    {
    }

    protected cuiLabel(cuiWindow parent, string val, string name)
      : base(parent, val, name)
    {

    }

    protected cuiLabel(cuiWindow parent, dtTextInterface text, string name)
      : base(parent, text, name)
    {

    }

    /**
      Static Constructor for a cuiLabel.
      Decides which implementation to use.
    **/
    public static cuiLabel makeLabel(cuiWindow parent)
    {
      cuiLabel newLabel = null;

      // Any other setting leaves newLabel null, and null is returned; this overload passes an
      // empty string as the label value.
      if (Defines.UseCastleImpl == Defines.CastleImplementation.DtFonts )
      {
        newLabel = cuiLabel_Unity.makeLabel_Unity( parent, string.Empty );
      } else if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D ) {
        newLabel = cuiLabel_Unity3D.makeLabel_Unity3D( parent, string.Empty );
      }

      return newLabel;
    }

    public static cuiLabel makeLabel(cuiWindow parent, string val, string name = "")
    {
      cuiLabel newLabel = null;

      if ( Defines.UseCastleImpl == Defines.CastleImplementation.DtFonts )
      {
        newLabel = cuiLabel_Unity.makeLabel_Unity(parent, val, name);
      }
      else if ( Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D )
      {
        newLabel = cuiLabel_Unity3D.makeLabel_Unity3D(parent, val, name);
      }
      return newLabel;

    }

    /// <summary>
    /// Same dispatch as above, passing an existing text object instead of a string.
    /// </summary>
    public static cuiLabel makeLabel( cuiWindow parent, dtTextInterface val, string name = "")
    {
      cuiLabel newLabel = null;

      if ( Defines.UseCastleImpl == Defines.CastleImplementation.DtFonts )
      {
        newLabel = cuiLabel_Unity.makeLabel_Unity(parent, val, name);
      }
      else if( Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D )
      {
        newLabel = cuiLabel_Unity3D.makeLabel_Unity3D(parent, val, name);
      }
      return newLabel;

    }
  }
}
