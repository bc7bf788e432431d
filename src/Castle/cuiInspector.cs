/*
 * Stores named inspector field values in one dictionary per value kind, while fieldList records
 * each field's name and kind in the order they were added. The add methods register a field and
 * reset it to a default. The set methods write only to fields already registered under the
 * matching kind, and the get methods return a default for unknown names. Subclasses call
 * inspectorChanged to raise OnInspectorChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Castle.Units;
using UnityEngine;

namespace Castle
{
  public class cuiInspector : cuiWindow
  {
    public enum FieldType
    {
      TEXT,
      INT,
      VECTOR2,
      BOOLEAN,
      FLOAT,
      BUTTON,
      OBJECTFIELD,
      STRINGLIST,
      GENERICLIST,
      CHOICELIST,
      TEXTAREA
    }

    protected cuiInspector(cuiWindow parent, string name)
      : base(parent, name)
    {      
    }

    public static cuiInspector makeInspector(cuiWindow parent = null, string name = "")
    {
      // Both implementation settings produce a plain cuiInspector.
      if (Defines.UseCastleImpl == Defines.CastleImplementation.DtFonts )
      {
        return new cuiInspector(parent, name);
      }
      else 
      {
        return new cuiInspector(parent, name);
      }
    }

    public event Defines.OnWindowUpdate OnInspectorChange;
    public void addTextField( string fieldName )
    {
      // Adding a name twice appends a second fieldList entry and resets the dictionary value to
      // its default, so the same field is listed twice.
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.TEXT ));
      textFields[ fieldName ] = string.Empty;
    }

    public void addTextArea( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.TEXTAREA ));
      textArea[ fieldName ] = string.Empty;
    }

    public void addVector2Field( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.VECTOR2 ));
      vector2Fields[ fieldName ] = new Vector2f(0,0);
    }

    public void addBoolField( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.BOOLEAN ));
      boolFields[ fieldName ] = false;
    }

    public void addIntField( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.INT ));
      intFields[ fieldName ] = 0;
    }
    public void addButtonField( string fieldName, Defines.GetStringDelegate calledOnClick)
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.BUTTON ));
      // The pair's key is the button label, which starts as the field name; the value is the click
      // delegate, which setButtonField keeps when it changes the label.
      buttonFields[ fieldName ] = new KeyValuePair<String, Defines.GetStringDelegate>( fieldName, calledOnClick);
    }

    public void addFloatField( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.FLOAT ));
      floatFields[ fieldName ] = 0.0f;
    }
    public void addObjectField( string fieldName, System.Type type )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.OBJECTFIELD));
      // Keeps the expected type next to a null object; setField replaces only the object and does
      // not check it against this type.
      objectFields[fieldName] = new KeyValuePair<System.Type, UnityEngine.Object>(type, null);
    }

    public void addStringList( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.STRINGLIST ));
      stringListFields[ fieldName ] = new List<string>();
    }
    public void addListField( string fieldName, System.Type type )
    {
      fieldList.Add( new KeyValuePair<string, FieldType>( fieldName, FieldType.GENERICLIST));
      // Records an element type alongside an empty object list.
      objectListFields[ fieldName ] = new KeyValuePair<System.Type, List<object>>( type, new List<object>() );
    }

    public void addChoiceList( string fieldName )
    {
      fieldList.Add( new KeyValuePair<String, FieldType>( fieldName, FieldType.CHOICELIST));
      // Starts with choice index 0 and no options.
      choiceFields[ fieldName ] = new KeyValuePair<int, List<string>>( 0, new List<string>() );
    }

    // Set the text fields
    public void setField( string fieldName, string val )
    {
      // Writes to an unregistered name are ignored instead of adding a field; the same holds for
      // every setter below except setHideFields.
      if ( textFields.ContainsKey( fieldName ) )
      {
        textFields[ fieldName ] = val;
      }
    }
    public void setTextArea( string fieldName, string val )
    {
      if ( textArea.ContainsKey( fieldName ) )
      {
        textArea[ fieldName ] = val;
      }
    }
    public string getTextField( string fieldName )
    {
      if ( textFields.ContainsKey( fieldName ) )
      {
        return textFields[ fieldName ];
      }
      return string.Empty;
    }
    public string getTextArea( string fieldName )
    {
      if ( textArea.ContainsKey( fieldName ) )
      {
        return textArea[ fieldName ];
      }
      return string.Empty;
    }
    public Dictionary<string, string> getTextFields()
    {
      // Returns a copy, so changes made by the caller do not reach the inspector's values.
      return new Dictionary<string, string>( textFields );
    }

    public void setField( string fieldName, Vector2f val )
    {
      if ( vector2Fields.ContainsKey( fieldName ) )
      {
        vector2Fields[ fieldName ] = val;
      }
    }
    public Vector2f getVector2Field( string fieldName )
    {
      if ( vector2Fields.ContainsKey( fieldName ) )
      {
        return vector2Fields[ fieldName ];
      }
      // Unknown names get a zero vector.
      return new Vector2f(0,0);
    }

    public void setField( string fieldName, bool val )
    {
      if ( boolFields.ContainsKey( fieldName ) )
      {
        boolFields[ fieldName ] = val;
      }
    }
    public bool getBoolField( string fieldName )
    {
      if ( boolFields.ContainsKey( fieldName ) )
      {
        return boolFields[ fieldName ];
      }
      return false;
    }

    public void setField( string fieldName, int val )
    {
      if ( intFields.ContainsKey( fieldName ) )
      {
        intFields[ fieldName ] = val;
      }
    }
    public int getIntField( string fieldName )
    {
      if ( intFields.ContainsKey( fieldName ) )
      {
        return intFields[ fieldName ];
      }
      return 0;
    }

    public void setButtonField( string fieldName, string val )
    {
      if ( buttonFields.ContainsKey( fieldName ) )
      {
        // Rebuilds the pair because KeyValuePair cannot be changed in place; the click delegate
        // carries over.
        buttonFields[ fieldName ] = new KeyValuePair<String, Defines.GetStringDelegate>( val, buttonFields[fieldName].Value );
      }
    }
    public string getButtonField( string fieldName )
    {
      if ( buttonFields.ContainsKey( fieldName ) )
      {
        return buttonFields[ fieldName ].Key;
      }
      return "";
    }

    public void setField( string fieldName, float val )
    {
      if ( floatFields.ContainsKey( fieldName ) )
      {
        floatFields[ fieldName ] = val;
      }
    }
    public float getFloatField( string fieldName )
    {
      if ( floatFields.ContainsKey( fieldName ) )
      {
        return floatFields[ fieldName ];
      }
      return 0.0f;
    }

    public void setField( string fieldName, UnityEngine.Object val )
    {
      if ( objectFields.ContainsKey( fieldName ) )
      {
        // Swaps only the object and keeps the type registered by addObjectField.
        objectFields[ fieldName ] = new KeyValuePair<System.Type, UnityEngine.Object>( objectFields[ fieldName ].Key, val );
      }
    }
    public UnityEngine.Object getObjectField( string fieldName )
    {
      if ( objectFields.ContainsKey( fieldName ) )
      {
        return objectFields[ fieldName ].Value;
      }
      return null;
    }

    public void setField( string fieldName, int index, object val )
    {
      if ( objectListFields.ContainsKey( fieldName ) )
      {
        // Grows the list with nulls to index + 1 entries before writing; longer lists are not
        // shrunk here. Example: 2 entries and index 4 give 5 entries, with indices 2 and 3 null.
        if ( objectListFields[ fieldName ].Value.Count <= index )
        {
          // set the list to the right size
          objectListFields[ fieldName ] = new KeyValuePair<System.Type, List<object>>( objectListFields[ fieldName ].Key, resizeList( objectListFields[ fieldName ].Value, index + 1 ) as List<object> );
        }
        objectListFields[ fieldName ].Value[ index ] = val;
      }
    }
    public object getObjectListField( string fieldName, int index )
    {
      // Unknown names, negative indices and indices past the end all return null.
      if ( objectListFields.ContainsKey( fieldName ) && index >= 0 )
      {
        if( index < objectListFields[ fieldName ].Value.Count )
        {
          return objectListFields[ fieldName ].Value[ index ];
        }
      }
      return null;
    }

    public int getObjectListLength( string fieldName )
    {
      if ( objectListFields.ContainsKey( fieldName ) )
      {
        return objectListFields[ fieldName ].Value.Count;
      }
      return 0;
    }

    public void setField( string fieldName, int index, string val )
    {
      if ( stringListFields.ContainsKey( fieldName ) )
      {
        // Same growth rule as the object list: writing index 3 into an empty list yields four
        // entries, the first three null.
        if ( stringListFields[ fieldName ].Count <= index )
        {
          // set the list to the right size
          stringListFields[ fieldName ] = resizeList( stringListFields[ fieldName ], index + 1 ) as List<string>;
        }
        stringListFields[ fieldName ][ index ] = val;
      }
    }
    public string getStringListField( string fieldName, int index )
    {
      if ( stringListFields.ContainsKey( fieldName ) && index >= 0 )
      {
        if( index < stringListFields[ fieldName ].Count)
        {
          return stringListFields[ fieldName ][ index ];
        }
      }
      return string.Empty;
    }

    public int getStringListLength( string fieldName )
    {
      if ( stringListFields.ContainsKey( fieldName ) )
      {
        return stringListFields[ fieldName ].Count;
      }
      return 0;
    }

    public void setField( string fieldName, int choice, List<string> choiceList )
    {
      if( choiceFields.ContainsKey( fieldName ) )
      {
        // Stores the index and options as given, without checking that the index lies within the
        // list.
        choiceFields[ fieldName ] = new KeyValuePair<int, List<string>>( choice, choiceList );
      }
    }
    public string getChoiceField( string fieldName )
    {
      if( choiceFields.ContainsKey( fieldName ) )
      {
        KeyValuePair<int, List<string>> choice = choiceFields[ fieldName ];
        // Gives the empty string for a null list or an index outside it.
        if ( choice.Value != null && choice.Key >= 0 && choice.Key < choice.Value.Count )
        {
          return choice.Value[ choice.Key ];
        }
      }
      return string.Empty;
    }
    public int getChoiceFieldInt( string fieldName )
    {
      if( choiceFields.ContainsKey( fieldName ) )
      {
        // Returns the stored index even when it lies outside the options.
        return choiceFields[ fieldName ].Key;
      }
      return 0;
    }
    public void setHideFields( string fieldName, bool hide )
    {
      // Unlike the other setters this needs no registered field, so any name can be marked.
      hideFields[ fieldName ] = hide;
    }
    public bool getHideFields( string fieldName )
    {
      bool ret = false;
      // Names never passed to setHideFields count as not hidden.
      if ( hideFields.TryGetValue( fieldName, out ret ) )
      {
        return ret;
      }

      return false;
    }

    protected void inspectorChanged()
    {
      // The null check avoids invoking an event that has no subscribers.
      if ( OnInspectorChange != null )
      {
        OnInspectorChange();
      }
    }

    /// <summary>
    /// Resizes a list to a given size with nulls if necessary.
    /// </summary>
    /// <param name="list">Source list</param>
    /// <param name="newCount">New Value kept empty</param>
    /// <returns></returns>
    protected static IList resizeList( IList list, int newCount )
    {
      // This loop overshoots to newCount + 1 and the next loop trims back, so the result has
      // exactly newCount entries, and longer lists lose trailing entries. Example: count 2 and
      // newCount 5 add four nulls to reach 6, then remove one. The list is changed in place and
      // returned.
      while ( list.Count <= newCount )
      {
        list.Add( null );
      }

      while( list.Count > newCount )
      {
        list.RemoveAt( list.Count - 1 );
      }

      return list;
    }

    /// <summary>
    /// Names and kinds of all added fields in the order added, duplicates included.
    /// </summary>
    protected List<KeyValuePair< String, FieldType >> fieldList = new List<KeyValuePair<String, FieldType>>();
    protected Dictionary<string, Vector2f> vector2Fields = new Dictionary<string, Vector2f>();
    protected Dictionary<string, string> textFields = new Dictionary<string, string>();
    protected Dictionary<string, string> textArea = new Dictionary<string, string>();
    protected Dictionary<string, bool> boolFields = new Dictionary<string, bool>();
    protected Dictionary<string, int> intFields = new Dictionary<string, int>();
    protected Dictionary<string, float> floatFields = new Dictionary<string, float>();
    /// <summary>
    /// Visibility flags keyed by field name, kept apart from the value dictionaries.
    /// </summary>
    protected Dictionary<string, bool> hideFields = new Dictionary<string, bool>();
    protected Dictionary<string, KeyValuePair<string, Defines.GetStringDelegate>> buttonFields = new Dictionary<string, KeyValuePair<string, Defines.GetStringDelegate>>();
    protected Dictionary<string, KeyValuePair<System.Type, UnityEngine.Object>> objectFields = new Dictionary<string, KeyValuePair<System.Type, UnityEngine.Object>>();
    protected Dictionary<string, List<string> > stringListFields = new Dictionary<string, List<string>>();
    protected Dictionary<string, KeyValuePair<System.Type, List<object> > > objectListFields = new Dictionary<string, KeyValuePair<System.Type, List<object>>>();
    protected Dictionary<string, KeyValuePair<int, List<string> > > choiceFields = new Dictionary<string, KeyValuePair<int, List<string>>>();
  }
}
