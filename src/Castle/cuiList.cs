/*
 * Holds a list of lines, each pairing a display text with an arbitrary value, and tracks one
 * selected line by index. The selected label and value are read back through properties that fall
 * back to empty results when nothing valid is selected. Subclasses raise LineSelected through
 * sendLineSelected.
 */
using System.Collections.Generic;


namespace Castle
{
  public class cuiList : cuiWindow
  {
    public event Defines.OnLineSelected LineSelected;

    protected cuiList( cuiWindow parent = null, string name = "" )
      : base(parent, name )
    {
    }

    /// <summary>
    /// Factory function to create list objects
    /// </summary>
    public static cuiList makeList( cuiWindow parent = null, string name = "" )
    {
      return new cuiList( parent, name );
    }

    public void draw( int id )
    {
      // The id argument is ignored.
      draw();
    }

    public void addLine( dtTextInterface label, object val )
    {
      // make a new line to the list.
      list.Add( new KeyValuePair<dtTextInterface, object>( label, val ) );
    }

    public void addLine( string label, object val )
    {
      dtTextInterface text = dtText.makeText( null, string.Empty, label );
      list.Add( new KeyValuePair<dtTextInterface, object>( text, val ) );
    }

    protected void sendLineSelected()
    {
      if( LineSelected != null )
      {
        LineSelected();
      }
    }

    /// <summary>
    /// Property to set/get the selected line. Line numbering begins at 0
    /// </summary>
    public int SelectedLine 
    { 
      get
      {
        return selectedLine;
      }
      set
      {
        // Out-of-range values, including -1, are ignored, so the selection cannot be cleared
        // through this setter.
        if( value >= 0 && value < list.Count )
        {
          selectedLine = value;
        }
      }
    }

    public string SelectedLabel
    { 
      get
      {
        // With no selection, index -1 makes the list indexer throw; the exception is caught and
        // mapped to the empty string.
        try
        {
          KeyValuePair< dtTextInterface, object > line = list[ SelectedLine ];
          return line.Key.Value;
        }
        catch( System.Exception )
        {
          return string.Empty;
        }
      }
    }

    public object SelectedValue
    {
      get
      {
        try
        {
          // Same fallback as SelectedLabel, yielding null when no line is selected.
          KeyValuePair< dtTextInterface, object > line = list[ SelectedLine ];
          return line.Value;
        }
        catch( System.Exception )
        {
          return null;
        }
      }
    }


    /// <summary>
    /// -1 means no line is selected.
    /// </summary>
    protected int selectedLine = -1;
    protected List<KeyValuePair<dtTextInterface, object>> list = new List<KeyValuePair< dtTextInterface, object >>();
  }
}
