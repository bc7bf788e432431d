/*
 * Builds window trees from data descriptions and converts attribute values to and from strings.
 * make looks up a window maker by the data's Type name in a table held by a shared factory created
 * on first use. It builds the window under its parent, recurses into each child with the new
 * window as parent, then attaches stylers through makeStyler and a second table keyed by styler
 * type. The parse helpers read comma- or tab-separated values in the layout the make*Attr helpers
 * write, with numbers in the invariant culture so values round-trip. Extra window types can be
 * registered by name with addMakeTypeFunction before make is asked for them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Castle.Units;
using UnityEngine;

namespace Castle {
/// <summary>
/// The constructor is protected, so outside code reaches the two maker tables only through the
/// shared instance that getFactory returns.
/// </summary>
public class cuiFactory  {

  //Decleration
  public delegate cuiStyler MakeStylerType (List<cuiAttributePair> attributes = null, cuiWindow parent = null);
  /// <summary>
  /// Every window maker has this signature, so built-in makers and ones registered through
  /// addMakeTypeFunction are called the same way by make. The maker is handed the children list,
  /// but make builds those children itself after the maker returns.
  /// </summary>
  public delegate cuiWindow MakeWindowType (string name = "", List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null) ;

  /// <summary>
  /// Maps the Type string of window data to its maker. A key that is not present makes the lookup
  /// in make throw, and make catches and logs that together with the list of known keys.
  /// </summary>
  protected Dictionary <string, MakeWindowType> makeDict = new Dictionary<string, MakeWindowType>();

  /// <summary>
  /// In C#, field initializers run before any constructor body, so makeStylerDict already exists
  /// when it is filled here even though it is declared further down. Both tables are filled once,
  /// when getFactory first creates the shared instance.
  /// </summary>
  protected cuiFactory () {
    //This needs to be done in the constructor because you cannot make references to methods in field initializers
    makeDict["cuiWindow"] = new MakeWindowType(makeCuiWindow);
    makeDict["cuiDialog"] = new MakeWindowType(makeCuiDialog);
    makeDict["cuiImageSequenceWindow"] = new MakeWindowType(makeCuiImageSequenceWindow);
    makeDict["cuiRadioButtonGroupLegacy"] = new MakeWindowType(makeCuiRadioButtonGroupLegacy);
    makeDict["cuiRadioButtonGroup"] = new MakeWindowType(makeCuiRadioButtonGroup);
    makeDict["cuiButton"] = new MakeWindowType(makeCuiButton);
    makeDict["cuiRadioButton"] = new MakeWindowType(makeCuiRadioButton);
    makeDict["cuiLabel"] = new MakeWindowType(makeCuiLabel);
    makeDict["cuiTextArea"] = new MakeWindowType(makeCuiTextArea);
    makeDict["cuiTextField"] = new MakeWindowType(makeCuiTextField);
    makeDict["cuiTexturedWindow"] = new MakeWindowType(makeCuiTexturedWindow);
    makeDict["cuiGameObjectWindow"] = new MakeWindowType(makeCuiGameObjectWindow);
    makeDict["cuiScrollingWindow"] = new MakeWindowType(makeCuiScrollingWindow);
    makeDict["cuiCameraWindow"] = new MakeWindowType(makeCuiCameraWindow);

    makeStylerDict["cuiStylerAnchor"] = new MakeStylerType (makeStylerAnchor);
    makeStylerDict["cuiStylerAnchorTo"] = new MakeStylerType (makeStylerAnchorTo);
    makeStylerDict["cuiStylerAnimation"] = new MakeStylerType (makeStylerAnimation);
    makeStylerDict["cuiStylerSimpleTextSize"] = new MakeStylerType (makeStylerSimpleTextSize);
    makeStylerDict["cuiStylerRelativeTo"] = new MakeStylerType (makeStylerRelativeTo);
    makeStylerDict["cuiStylerScreenRelative"] = new MakeStylerType (makeStylerScreenRelative);
    makeStylerDict["cuiStylerTextWidthSize"] = new MakeStylerType (makeStylerTextWidthSize);
    makeStylerDict["cuiStylerAnchorVector3"] = new MakeStylerType (makeStylerAnchorVector3);
    makeStylerDict["cuiStylerFontFitToSize"] = new MakeStylerType (makeStylerFontFitToSize);
  }

  /// <summary>
  /// These are the separators for every list-valued attribute, so "3,4" and "3\t4" both split into
  /// two fields. Fields are not trimmed, but int.Parse and float.Parse with their default styles
  /// accept surrounding spaces, so "3, 4" also parses.
  /// </summary>
  private static char[] delimiterChars = new char[] {',','\t'};

  /// <summary>
  /// Maps a styler data type name to its maker; makeStyler is the reader.
  /// </summary>
  protected Dictionary <string, MakeStylerType> makeStylerDict = new Dictionary<string, MakeStylerType>();
  /// <summary>
  /// Created on the first getFactory call. addMakeTypeFunction, make and makeStyler all go through
  /// it, so a registration stays in effect for every later make call.
  /// </summary>
  protected static cuiFactory factory = null;

  public static cuiFactory getFactory () {
    if (factory == null) {
      factory = new cuiFactory();
    }
    return factory;
  }

  /// <summary>
  /// Adds or replaces the maker for a type name. Reusing a built-in name such as "cuiButton"
  /// replaces the built-in maker for all later make calls.
  /// </summary>
  public static void addMakeTypeFunction (string type, MakeWindowType mDelegate) {
    getFactory().makeDict[type] = mDelegate;
  }

  //This can make children recursively
  public static cuiWindow make (cuiWindowDataType windowDataType, cuiWindow parent = null) {
    // Every later step reads the value returned by getDereferenceDataType, not the argument.
    cuiWindowDataType dataType = windowDataType.getDereferenceDataType();
    cuiWindow ret = null;
    try {
      // An unknown Type throws KeyNotFoundException here and jumps to the catch, so ret stays null
      // and nothing below runs.
      ret = getFactory().makeDict[dataType.Type] (dataType.Name, dataType.attributes, dataType.children, parent);
      // Parent is assigned after the maker returns, even though the maker was also given parent.
      ret.Parent = parent;
      //children
      foreach (cuiWindowDataType item in dataType.children) {
        make(item, ret);
      }
      //stylers
      foreach (cuiStylerDataType item in dataType.stylers) {
        makeStyler(item, ret);
      }
    } catch (Exception e) { 
      // Every registered key is listed, one per line, so the failing Type can be compared with
      // what the factory knows.
      string knownClasses = string.Empty;
      foreach (string key in getFactory().makeDict.Keys) {
        knownClasses += " "+key + "\n";
      }
      Debug.LogError("cuiFactory Error: could not create window from data ["+ dataType.Name +": "+ dataType.Type +"] \n " + e.Message + 
                     " \n Consider using CastleSetup.detectCustomClasses*() \n\n Only Support \n"+knownClasses + "\n" );
    }
    // Null when the maker lookup or call failed. If a later step threw instead, the partly built
    // window is returned.
    return ret;
  }

  /// <summary>
  /// Most makers here take the same two steps: the class's own static maker creates the window
  /// under parent, then setWindowDataAttributes applies the data's attributes. They do not read the
  /// children argument; make builds children afterwards.
  /// </summary>
  public static cuiWindow makeCuiWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiWindow ret = cuiWindow.makeWindow (parent, name);
    ret.setWindowDataAttributes (attributes);
    return ret; 
  }

  public static cuiDialog makeCuiDialog (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {

    return null; 
  }

  public static cuiImageSequenceWindow makeCuiImageSequenceWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiImageSequenceWindow ret = cuiImageSequenceWindow.makeImageSequenceWindow (parent, name);
    ret.setWindowDataAttributes (attributes);
    return ret; 
  }

  public static cuiRadioButtonGroup makeCuiRadioButtonGroup (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiRadioButtonGroup ret = cuiRadioButtonGroup.makeRadioButtonGroup (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret; 
  }

  /// <summary>
  /// The layout values are read first because they decide which legacy constructor to call. Pos,
  /// Size and GroupSize are applied to the finished group afterwards.
  /// </summary>
  public static cuiRadioButtonGroupLegacy makeCuiRadioButtonGroupLegacy (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    string type = null;
    int rowIn = 0;
    int columnIn = 0;
    List<dtTextInterface> textList = null;
    List<dtTextInterface> infoTextList = null;
    dtTextInterface titleText = null;
    cuiRadioButtonGroupLegacy grp = null;

    //The following are a little hackey and wrong, we should be able to make the children before the parent, but there
    // was no time to make a proper factory
    parseRadioButtonGroupAttributes(attributes, out type, out rowIn, out columnIn);
    // Example: Group Type "Row" with Rows "3" calls makeRow with 3, and "Grid" with Columns "4"
    // and Rows "2" calls makeGrid with 4 then 2. Columns is not used for Row, and Rows is not used
    // for Column or MutexGrid.
    switch (type) {
    case "Row":
      grp = cuiRadioButtonGroupLegacy.makeRow(parent, rowIn, textList, titleText, name);
      break;
    case "Column":
      grp = cuiRadioButtonGroupLegacy.makeColumn(parent, columnIn, textList, titleText, name);
      break;
    case "Grid":
      grp = cuiRadioButtonGroupLegacy.makeGrid(parent, columnIn, rowIn, textList, infoTextList, name);
      break;
    case "MutexGrid":
      grp = cuiRadioButtonGroupLegacy.makeMutuallyExclusive(parent, columnIn, textList, infoTextList, name);
      break;
    default:
      // A missing Group Type leaves type null, and a null string in a switch lands here like any
      // unrecognised value. The result is a 2 by 2 grid whatever Rows and Columns say.
      grp = cuiRadioButtonGroupLegacy.makeGrid(parent, 2, 2, textList, infoTextList, name);
      break;
    }

    // Size and GroupSize are read as integer pairs, and a malformed value becomes (0,0) rather
    // than failing. If a key appears twice, the later value overwrites the earlier one.
    foreach (cuiAttributePair pair in attributes) {
      if (pair.Key == "Pos") {
        grp.Pos = parsePos (pair.Value);
      } else if (pair.Key == "Size") {
        grp.Size = parseSize (pair.Value);
      } else if (pair.Key == "GroupSize") {
        grp.GroupWindowSize = parseSize(pair.Value);
      }
    }
    return grp; 

  }

  public static cuiButton makeCuiButton (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiButton ret = cuiButton.makeButton (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiRadioButton makeCuiRadioButton (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiRadioButton ret = cuiRadioButton.makeRadioButton (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiLabel makeCuiLabel (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiLabel ret = cuiLabel.makeLabel (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiTextArea makeCuiTextArea (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiTextArea ret = cuiTextArea.makeTextArea (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiTextField makeCuiTextField (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiTextField ret = cuiTextField.makeTextField (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiTexturedWindow makeCuiTexturedWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiTexturedWindow ret = cuiTexturedWindow.makeTexturedWindow (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiGameObjectWindow makeCuiGameObjectWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiGameObjectWindow ret = cuiGameObjectWindow.makeGameObjectWindow (parent, string.Empty, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiScrollingWindow makeCuiScrollingWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiScrollingWindow ret = cuiScrollingWindow.makeScrollingWindow (parent, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  public static cuiCameraWindow makeCuiCameraWindow (string name, List<cuiAttributePair> attributes = null, List<cuiWindowDataType> children = null, cuiWindow parent = null ) {
    cuiCameraWindow ret = cuiCameraWindow.makeCameraWindow (parent, name);
    ret.setWindowDataAttributes (attributes);
    return ret;
  }

  /// <summary>
  /// Both position and size forward to parseVector2i. parseRelativePos and parseRelativeSize below
  /// likewise forward to parseUnityVector2.
  /// </summary>
  public static Vector2i parseSize (string attribute) {
    return parseVector2i (attribute);
  }

  public static Vector2i parsePos (string attribute) {
    return parseVector2i (attribute);
  }

  public static UnityEngine.Vector2 parseRelativePos (string attribute) {
    return parseUnityVector2 (attribute);
  }

  public static UnityEngine.Vector2 parseRelativeSize (string attribute) {
    return parseUnityVector2 (attribute);
  }

  /// <summary>
  /// Reads the first two fields as integers, and any failure gives (0,0). "12,-4" gives (12,-4).
  /// "12" gives (0,0), not (12,0), because indexing the missing second field throws. "1,2,3" gives
  /// (1,2), and "1.5,2" gives (0,0) because int.Parse rejects the decimal point.
  /// </summary>
  public static Vector2i parseVector2i (string attribute) {

    int x, y; 
    string[] vArray = attribute.Split (delimiterChars);
    try {
      x = int.Parse (vArray[0], CultureInfo.InvariantCulture);
      y = int.Parse (vArray[1], CultureInfo.InvariantCulture);
    } catch (Exception) {
      return new Vector2i(0,0);
    }
    return new Vector2i(x,y);
  }

  /// <summary>
  /// Unlike the other parsers, this one reports failure through its return value. The outputs are
  /// zeroed first and then filled one by one, so a partial parse keeps what succeeded: "1,2" sets
  /// x=1, y=2, z=0 and returns false.
  /// </summary>
  public static bool parse3f (string attribute, out float x, out float y, out float z ) {
    x = y = z = 0;
    string[] vArray = attribute.Split (delimiterChars);
    try {
      x = float.Parse (vArray[0], CultureInfo.InvariantCulture);
      y = float.Parse (vArray[1], CultureInfo.InvariantCulture);
      z = float.Parse (vArray[2], CultureInfo.InvariantCulture);
    } catch (Exception) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Follows the rules of parseVector2i but with floats in the invariant culture. "0.5,1e2" gives
  /// (0.5,100) on any device locale, and a comma can never act as the decimal mark because it is a
  /// separator.
  /// </summary>
  public static Vector2f parseVector2f (string attribute) {

    float x, y; 
    string[] vArray = attribute.Split (delimiterChars);
    try {
      x = float.Parse (vArray[0], CultureInfo.InvariantCulture);
      y = float.Parse (vArray[1], CultureInfo.InvariantCulture);
    } catch (Exception) {
      return new Vector2f(0,0);
    }
    return new Vector2f(x,y);
  }

  /// <summary>
  /// Returns UnityEngine.Vector2 with the same rules as parseVector2f, giving (0,0) on any failure.
  /// </summary>
  public static Vector2 parseUnityVector2 (string attribute) {

    float x, y; 
    string[] vArray = attribute.Split (delimiterChars);
    try {
      x = float.Parse (vArray[0], CultureInfo.InvariantCulture);
      y = float.Parse (vArray[1], CultureInfo.InvariantCulture);
    } catch (Exception) {
      return new Vector2(0,0);
    }
    return new Vector2(x,y);
  }

  /// <summary>
  /// The only parser here that logs on failure. An input with too few fields, such as "1,2", still
  /// returns (0,0,0) rather than a partial result.
  /// </summary>
  public static Vector3 parseUnityVector3 (string attribute) {
    
    float x, y, z; 
    string[] vArray = attribute.Split (delimiterChars);
    try {
      x = float.Parse (vArray[0], CultureInfo.InvariantCulture);
      y = float.Parse (vArray[1], CultureInfo.InvariantCulture);
      z = float.Parse (vArray[2], CultureInfo.InvariantCulture);
    } catch (Exception e) {
      Debug.Log("UnityVector3 cannot be parsed, format error, returned as default (0,0,0) \nException message: " + e.Message);
      return new Vector3(0,0,0);
    }
    return new Vector3(x,y,z);
  }

  /// <summary>
  /// Only the first field is read, so "2.5,7" gives 2.5. An unparsable first field gives 0.
  /// </summary>
  public static float parseFloat (string attribute) {

    float ret; 
    string[] vArray = attribute.Split (delimiterChars);
    try {
      ret = float.Parse (vArray[0], CultureInfo.InvariantCulture);
    } catch (Exception) {
      return 0;
    }
    return ret;
  }

  /// <summary>
  /// This parser does not split, so "3,4" fails and gives 0, as does any text that is not a whole
  /// integer.
  /// </summary>
  public static int parseInt (string attribute) {
    int ret; 
    try {
      ret = int.Parse (attribute, CultureInfo.InvariantCulture);
    } catch (Exception) {
      return 0;
    }
    return ret;
  }

  /// <summary>
  /// Accepts "true" and "yes" in any case, and everything else, including "1", is false. It reads
  /// both boolValue's "Yes"/"No" and bool.ToString's "True"/"False".
  /// </summary>
  public static bool parseBool (string attribute) {
    if (attribute.Equals ("true", StringComparison.OrdinalIgnoreCase) || attribute.Equals ("yes", StringComparison.OrdinalIgnoreCase)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Keeps every field exactly as written, empty ones included. "a,,b" gives three entries with an
  /// empty middle one, and "" gives a single empty entry.
  /// </summary>
  public static List<string> parseStringList (string attribute) {
    List<string> ret = new List<string>();
    string[] vArray = attribute.Split (delimiterChars);
    foreach (string item in vArray) {
      ret.Add (item);
    }
    return ret;
  }

  public static dtFontInterface parseFont (string attribute) {
    // A font the manager already knows under this name is reused. dtFont.makeFont runs only when
    // that lookup returns null.
    dtFontInterface ret = dtManager.getDTManager().getFont (attribute);
    if (ret == null) {
      ret = dtFont.makeFont (dtManager.getDTManager(), attribute);
    }

    return ret;
  }

  /// <summary>
  /// Keys other than the three layout keys are skipped, and a repeated key keeps its last value.
  /// Absent keys leave type null and both counts 0.
  /// </summary>
  public static void parseRadioButtonGroupAttributes (List<cuiAttributePair> attributes, out string type, out int rows, out int columns) {

    //old format support, weird but serilaizing isn't the way this was implemented

    type = null;
    rows = 0;
    columns = 0;
    foreach (cuiAttributePair item in attributes) {
      switch (item.Key) {
        case "Group Type":
        type = item.Value;
        break;
      case "Columns":
        columns = parseInt (item.Value);
        break;
      case "Rows":
        rows = parseInt (item.Value);
        break;
      }
    }
    return;
  }

  /// <summary>
  /// These writers build attribute pairs in the format the parse helpers above read back. Pairs are
  /// written as "x,y" with invariant-culture numbers, so Vector2i (3,-2) becomes "3,-2".
  /// </summary>
  public static cuiAttributePair makeScrollSizeAttr (Vector2i size) {
    return new cuiAttributePair("ScrollSize", makeVector2i (size));
  }

  public static cuiAttributePair makeScrollPosAttr (Vector2i pos) {
    return new cuiAttributePair("ScrollPos", makeVector2i (pos));
  }

  public static cuiAttributePair makeSizeAttr (Vector2i size) {
    return new cuiAttributePair("Size", makeVector2i (size));
  }

  public static cuiAttributePair makePosAttr (Vector2i pos) {
    return new cuiAttributePair("Pos", pos.x.ToString(CultureInfo.InvariantCulture) + "," + pos.y.ToString(CultureInfo.InvariantCulture));
  }

  /// <summary>
  /// Invariant formatting writes 0.5 as "0.5", so parseVector2f reads it back under any locale.
  /// </summary>
  public static cuiAttributePair makeRelativeSizeAttr (Vector2f size) {
    return new cuiAttributePair("RelativeSize", size.x.ToString(CultureInfo.InvariantCulture) + "," + size.y.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeRelativePosAttr (Vector2f pos) {
    return new cuiAttributePair("RelativePos", makeVector2f (pos));
  }

  public static string makeVector2i (Vector2i pos) {
    string ret = pos.x.ToString(CultureInfo.InvariantCulture) + "," + pos.y.ToString(CultureInfo.InvariantCulture);
    return ret;
  }

  public static string makeVector2f (Vector2f pos) {
    string ret = pos.x.ToString(CultureInfo.InvariantCulture) + "," + pos.y.ToString(CultureInfo.InvariantCulture);
    return ret;
  }

  /// <summary>
  /// The value goes through boolValue as "Yes" or "No", which parseBool understands.
  /// </summary>
  public static cuiAttributePair makeAutoScrollSizeAttr (bool auto) {
    string value = boolValue (auto);
    return  new cuiAttributePair("AutoScrollSize", value);
  }

  public static cuiAttributePair makeDecendantPriorityOverrideAttr (bool priorityOverride) {
    string value = boolValue (priorityOverride);
    return  new cuiAttributePair("DecendantPriorityOverride", value);
  }

  public static cuiAttributePair makeAttr (string key, Vector2i v) {
    return  new cuiAttributePair(key, v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeAttr (string key, Vector2f v) {
    return  new cuiAttributePair(key, v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeAttr (string key, string text) {
    return  new cuiAttributePair(key, text);
  }

  public static cuiAttributePair makeAttr (string key, float x, float y, float z) {
    return  new cuiAttributePair(key, x.ToString(CultureInfo.InvariantCulture) + "," +y.ToString(CultureInfo.InvariantCulture) + "," +z.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeAttr (string key, bool val) {
    // Unlike boolValue, this writes bool.ToString, "True" or "False"; parseBool accepts both
    // forms.
    return  new cuiAttributePair(key, val.ToString());
  }

  public static cuiAttributePair makeAttr (string key, int val) {
    return  new cuiAttributePair(key, val.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeBackgroundAttr (cuiGraphicControl background) {
    // Only the background's resource path is stored.
    return new cuiAttributePair("Background", background.ResourcePath);
  }

  public static cuiAttributePair makeShowAttr (bool show) {
    string value = boolValue (show);
    return  new cuiAttributePair("Show", value);
  }

  /// <summary>
  /// Joins each frame's TexturePath with commas and no trailing separator: frames a, b, c give
  /// "a,b,c", and an empty list gives an empty string. parseStringList splits this form back into a
  /// list.
  /// </summary>
  public static cuiAttributePair makeFrameListAttr (List<cuiTexturedWindow> sequence) {
    string texList = string.Empty;
    int count = sequence.Count;
    for (int i = 0; i < count; i++) {
      texList += sequence[i].TexturePath;
      if (i != (count - 1)) {
        texList += ",";
      }
    }
    return  new cuiAttributePair("FrameList", texList);
  }

  public static cuiAttributePair makeFramerateAttr (float frameRate) {
    return  new cuiAttributePair("FrameRate", frameRate.ToString(CultureInfo.InvariantCulture));
  }

  public static cuiAttributePair makeTexturePathAttr (string path) {
    return  new cuiAttributePair("TexturePath", path);
  }

  public static cuiAttributePair makeResourcePathAttr (string path) {
    return  new cuiAttributePair("ResourcePath", path);
  }

  public static cuiAttributePair makeFitStyleAttr (string style) {
    return  new cuiAttributePair("FitStyle", style);
  }

  public static cuiAttributePair makePrefabPathAttr (string path) {
    return  new cuiAttributePair("PrefabPath", path);
  }

  public static cuiAttributePair makeAlignHorizontalAttr (string style) {
    return  new cuiAttributePair("AlignHorz", style);
  }

  public static cuiAttributePair makeAlignVerticalAttr (string style) {
    return  new cuiAttributePair("AlignVert", style);
  }

  public static cuiAttributePair makeLoopAttr (bool loop) {
    string value = boolValue (loop);
    return  new cuiAttributePair("Loop", value);
  }

  public static cuiAttributePair makeAnimationStateAttr (string state) {
    return  new cuiAttributePair("AnimationState", state);
  }

  public static cuiAttributePair makeTextAttr (string text) {
    return  new cuiAttributePair("Text", text);
  }

  public static cuiAttributePair makeDTTextAttr (dtTextInterface text) {
    // Text and fonts are stored by their UID, not by content.
    return  new cuiAttributePair("dtText", text.getUID());
  }

  public static cuiAttributePair makeFontAttr (dtFontInterface font) {
    return  new cuiAttributePair("Font", font.getUID());
  }

  /// <summary>
  /// Adds one pair for each ButtonState that has a texture, keyed by the state's enum name with the
  /// texture's resource path as value. States without a texture are left out, so a button with no
  /// textures gives an empty list.
  /// </summary>
  public static List <cuiAttributePair> makeButtonTextureList (cuiButton button) {
    List <cuiAttributePair> ret = new List<cuiAttributePair>();
    foreach (cuiButton.ButtonState item in Enum.GetValues(typeof(cuiButton.ButtonState))) {
      if (button.getTexture(item) != null) {
        ret.Add(new cuiAttributePair(item.ToString(), button.getTexture(item).ResourcePath));
      }
    }
    return ret;
  }

  public static cuiAttributePair makeButtonStateAttr (cuiButton.ButtonState state) {
    return  new cuiAttributePair("State", state.ToString());
  }

  public static cuiAttributePair makeReadOnlyAttr (bool readOnly) {
    return  new cuiAttributePair("ReadOnly", readOnly.ToString());
  }

  public static cuiAttributePair makeShowValueLabelAttr (bool showValueLable) {
    return  new cuiAttributePair("ShowValueLabel", showValueLable.ToString());
  }

  //legacy
  public static cuiAttributePair makeGroupTypeAttr (string groupType) {
    // These legacy writers produce the keys parseRadioButtonGroupAttributes reads: "Group Type"
    // with its space, "Columns" and "Rows".
    return new cuiAttributePair ("Group Type", groupType);
  }

  public static cuiAttributePair makeColumnsAttr (int columns) {
    return new cuiAttributePair ("Columns", columns.ToString());
  }

  public static cuiAttributePair makeRowAttr (int rows) {
    return new cuiAttributePair ("Rows", rows.ToString());
  }

  public static cuiAttributePair makeGroupSizeAttr (Vector2i groupSize) {
    return new cuiAttributePair ("GroupSize", groupSize.x.ToString(CultureInfo.InvariantCulture) + "," + groupSize.y.ToString(CultureInfo.InvariantCulture));
  }


  /// <summary>
  /// Produces "Yes" or "No" for the Show, Loop, AutoScrollSize and DecendantPriorityOverride
  /// writers.
  /// </summary>
  private static string boolValue (bool boolToString) {
    string ret;
    if (boolToString) {
      ret = "Yes";
    } else {
      ret = "No";
    }
    return ret;
  }

  public static void makeStyler (cuiStylerDataType stylerDT, cuiWindow window) {
    try {
      // The window is passed to the maker as relativeTo, and the styler's Name comes from the data
      // once the maker returns. Any failure, including an unknown type, is only logged as a
      // warning, so make continues with the remaining stylers; the styler is not returned from
      // here.
      cuiStyler style = getFactory().makeStylerDict[stylerDT.type] (stylerDT.attributes, window);
      style.Name = stylerDT.name;
    } catch (Exception e) {
      Debug.LogWarning(String.Format("cuiFactory.makeStyler could not make styler [{0}] Exception {1}",stylerDT.type, e.Message));
    }
  }

  ////////////////////////////////////////////////////////////////////////////////
  ///Stylers
  ////////////////////////////////////////////////////////////////////////////////
  public static cuiStyler makeStylerAnchor (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    // Each styler maker below constructs its styler and then applies the attributes through
    // cuiStylerSerializable, with the window as relativeTo. The explicit cast throws
    // InvalidCastException for a type that does not implement that interface, and makeStyler would
    // catch and log it.
    cuiStyler ret = new cuiStylerAnchor();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }
  
  public static cuiStyler makeStylerAnchorVector3 (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerAnchorVector3();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }
  
  public static cuiStyler makeStylerAnchorTo (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerAnchorTo();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }
  
  public static cuiStyler makeStylerAnimation (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerAnimation();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

  public static cuiStyler makeStylerRelativeTo (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerRelativeTo();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

  public static cuiStyler makeStylerScreenRelative (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerScreenRelative();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

  public static cuiStyler makeStylerTextWidthSize (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerTextWidthSize();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

  public static cuiStyler makeStylerFontFitToSize (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerFontFitToSize();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

  public static cuiStyler makeStylerSimpleTextSize (List<cuiAttributePair> attributes = null, cuiWindow relativeTo = null) {
    cuiStyler ret = new cuiStylerSimpleTextSize();
    ((cuiStylerSerializable)ret).setSerialAttributes(attributes, relativeTo);
    return ret;
  }

} //end class cuiFactory
} //end namespace Castle
