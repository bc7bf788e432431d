/*
 * Builds a Unity Mesh of textured quads from a TextDOM's ordered nodes, with one quad per drawn
 * letter, an extra quad for each underlined letter, and an optional text cursor. Construction runs
 * in a fixed order: scale the font size to the viewport, register for font-atlas rebuilds, request
 * glyphs, lay letters out into wrapped lines, assign atlas UVs, apply per-line horizontal offsets
 * and a shared vertical offset, then write the mesh. Each LetterMesh object is held both in its
 * line list and in one flat list in text order, so layout changes made through either list are
 * seen by both. Changing AvailableHeight, ShowCursor or CursorPosition rebuilds the mesh. A font
 * texture rebuild reaches refreshUV through CharacterMeshFontManager, which regenerates the UVs,
 * rebuilds the mesh and raises onUpdateMeshEvent.
 */
using System;
using System.Collections.Generic;
using Castle.Units;
using UnityEngine;

namespace Castle
{
	public class CharacterMesh
	{ 
		/// <summary>
		/// The cursor quad spans x from cursorWidth*0.5 to cursorWidth*1.5, which is 1 to 3, while
		/// its recorded width is cursorWidth+2, which is 4.
		/// </summary>
		private const int cursorWidth = 2;
		/// <summary>
		/// Reference viewport height at which the style's lineHeight is used unscaled in
		/// calcFontSizeByPixelDensity.
		/// </summary>
		private const float baseHeight = 600.0f;
		/// <summary>
		/// Created once in each constructor, then cleared and refilled by every setMesh call.
		/// </summary>
		public readonly Mesh mesh = null;

		private float viewportHeight;

		private GUIStyle style = null;
		private TextDOM textDom;

		public delegate void UpdateDelegate();
		public event UpdateDelegate onUpdateMeshEvent;

		private float maxWidth;
		/// <summary>
		/// -1 means no height limit, and updateMeshByHeight tests for exactly -1. The setter
		/// rebuilds the mesh on a change but, unlike ShowCursor and CursorPosition, raises no
		/// onUpdateMeshEvent.
		/// </summary>
		private float availableHeight = -1.0f;
		public float AvailableHeight {
			get { return availableHeight; }
			set {
				if (availableHeight != value) {
					availableHeight = value;
					updateMeshByHeight();
				}
			}
		}

		private bool showCursor = false;
		public bool ShowCursor { 
			get { return showCursor; }
			set {
				if (showCursor != value) {
					showCursor = value;
					updateMeshByHeight();
					if (onUpdateMeshEvent != null)
						onUpdateMeshEvent();
				}
			}
		}

		/// <summary>
		/// Counts every character of the text, including line breaks, tabs and glyphs that were not
		/// found. This matches LetterMesh.totalPosition rather than an index into allCharacters.
		/// </summary>
		private int cursorPosition = 0;
		public int CursorPosition {
			get { return cursorPosition; }
			set {
				if (cursorPosition != value) {
					this.setCursorPosition(value);
					updateMeshByHeight();
					if (onUpdateMeshEvent != null)
						onUpdateMeshEvent();
				}
			}
		}

		private bool multiline = true;

		/// <summary>
		/// Both lists hold the same LetterMesh objects, and only glyphs that were found are
		/// included. Unfound glyphs and control characters take up a text position but get no
		/// entry.
		/// </summary>
		protected List<List<LetterMesh>> linesOfCharacters = new List<List<LetterMesh>>();
		protected List<LetterMesh> allCharacters = new List<LetterMesh>();
		protected LetterMesh cursorMesh = new LetterMesh();

		/// <summary>
		/// Through this constructor availableHeight stays -1, so all lines are shown, the cursor is
		/// hidden and the cursor position is 0.
		/// </summary>
		public CharacterMesh(GUIStyle style, TextDOM textDom, float maxWidth, float viewportHeight)
		{
			this.textDom = textDom;

			this.ViewportHeight = viewportHeight;
			// Must run before generateCursor and formatText, which read style.font and the scaled
			// fontSize.
			this.setStyle(style, viewportHeight);

			// formatText returns empty lists if maxWidth is still 0, so this must be set before
			// layout.
			this.maxWidth = maxWidth;

			this.mesh = new Mesh();
			this.mesh.MarkDynamic();

			this.generateCursor();
			// Asks for every node's glyphs up front so that most GetCharacterInfo calls during
			// layout succeed on the first try.
			requestAllCharacter(textDom.TopNode, this.style);
			formatText(textDom.OrderedList, out this.linesOfCharacters, out this.allCharacters);
			this.setUV(this.allCharacters);

			// Reads line widths, so it must follow formatText. It also places the cursor again
			// after the letters receive their offsets.
			this.applyHorzAlignment();

			this.normalizeVertical();

			this.updateMeshByHeight();
		}
		
		public CharacterMesh(GUIStyle style, TextDOM textDom, float maxWidth, float availableHeight, float viewportHeight, bool showCursor, int cursorPosition, bool multiline = true)
		{
			this.textDom = textDom;

			this.ViewportHeight = viewportHeight;
			this.setStyle(style, viewportHeight);

			this.maxWidth = maxWidth;
			// The fields are assigned directly, not through the properties, so the mesh is built
			// only once, at the end.
			this.availableHeight = availableHeight;
			this.showCursor = showCursor;
			this.multiline = multiline;

			this.mesh = new Mesh();
			this.mesh.MarkDynamic();
			this.generateCursor();
			requestAllCharacter(textDom.TopNode, this.style);
			formatText(textDom.OrderedList, out this.linesOfCharacters, out this.allCharacters);
			// Needs allCharacters, so it comes after formatText. applyHorzAlignment places the
			// cursor again from the stored value.
			this.setCursorPosition(cursorPosition);
			this.setUV(this.allCharacters);

			this.applyHorzAlignment();

			this.normalizeVertical();

			this.updateMeshByHeight();
		}

		/// <summary>
		/// Sums glyph advance widths across the whole text as if it were one line, with no
		/// wrapping. Newlines and tabs add nothing, and a glyph missing in both the node's style
		/// and Normal adds nothing. Every node is measured at the scaled base font size, with no
		/// superscript or subscript reduction.
		/// </summary>
		static public float calcWidth(GUIStyle compareStyle, TextDOM textDom, float ViewportHeight)
		{
			float retWidth = 0;

			var testStyle = new GUIStyle(compareStyle);

			testStyle.fontSize = calcFontSizeByPixelDensity(compareStyle, ViewportHeight);
			
			if (testStyle != null && textDom != null)
			{
				foreach (var node in textDom.OrderedList)
				{
					FontStyle curFontStyle = getNodeFontStyle(node);
					char ch;
					foreach (var character in node.text)
					{
						ch = character;
						bool found = false; 
						CharacterInfo characterTest = new CharacterInfo();
						if (ch != '\n' && ch != '\t') {
							if (!testStyle.font.GetCharacterInfo(ch, out characterTest, testStyle.fontSize, curFontStyle)) {
								requestCharacters(node, testStyle, -1);
								found = testStyle.font.GetCharacterInfo(ch, out characterTest, testStyle.fontSize, curFontStyle);
								
								if (!found) {
									Debug.LogWarning("Could not find character for: [" + ch + "] at " + curFontStyle + " with: " + testStyle.font.name);
									found = testStyle.font.GetCharacterInfo(ch, out characterTest, testStyle.fontSize, FontStyle.Normal);
								}
							} else {
								found = true;
							}
						}
						
						if (found) {
							retWidth += characterTest.width;
						}
					}
				}
			}
			
			return retWidth;
		}

		/// <summary>
		/// Example: lineHeight 20 with a viewport of 1200 gives pixels = 20/600*1200 = 40, and
		/// 40/1.16132 ≈ 34.44, which truncates to font size 34.
		/// </summary>
		protected static int calcFontSizeByPixelDensity(GUIStyle style, float ViewportHeight)
		{
			var height = style.lineHeight;
			var pixels = (height / baseHeight) * ViewportHeight;
			return (int)(pixels / 1.161320f);
		}

		protected void setStyle(GUIStyle style, float ViewportHeight)
		{
			// The style is copied so that changing fontSize does not alter the caller's GUIStyle.
			this.style = new GUIStyle(style);

			this.style.fontSize = calcFontSizeByPixelDensity(style, ViewportHeight);

			// Each call adds another registration of refreshUV for this font, and this class never
			// removes one.
			CharacterMeshFontManager.addDelegate(this.style.font, refreshUV);
		}

		protected void setCursorPosition(int value)
		{
			// breaks are not drawn: the first drawn letter at or past the cursor, by its place in the text
			int index = this.allCharacters.FindIndex(letter => letter.totalPosition >= value);
			// With no text, or at position 0, the cursor is centred on the alignment anchor: 0,
			// maxWidth/2 or maxWidth.
			if (value == 0 || this.allCharacters.Count == 0)
			{
				var horzOffset = 0.0f;
				if (this.style.alignment == TextAnchor.LowerLeft ||
				    this.style.alignment == TextAnchor.UpperLeft ||
				    this.style.alignment == TextAnchor.MiddleLeft)
				{
					horzOffset = 0.0f;
				}
				else if (this.style.alignment == TextAnchor.LowerCenter ||
				         this.style.alignment == TextAnchor.UpperCenter ||
				         this.style.alignment == TextAnchor.MiddleCenter)
				{
					horzOffset = this.maxWidth / 2.0f;
				}
				else if (this.style.alignment == TextAnchor.LowerRight ||
				         this.style.alignment == TextAnchor.UpperRight ||
				         this.style.alignment == TextAnchor.MiddleRight)
				{
					horzOffset = this.maxWidth;
				}
				this.cursorMesh.deltaX = horzOffset - this.cursorMesh.width / 2.0f;
				this.cursorMesh.deltaY = 0;
			}
			else if (index == 0 || (index > 0 && allCharacters[index].totalPosition == value))
			{
				cursorMesh.deltaX = allCharacters[index].Vert(LetterMesh.UpperLeft).x - this.cursorMesh.width / 2.0f;
				cursorMesh.deltaY = -1 * allCharacters[index].line * style.lineHeight;	
			}
			else
			{
				// after the last drawn letter before the cursor
				var before = allCharacters[(index < 0 ? this.allCharacters.Count : index) - 1];
				cursorMesh.deltaX = before.Vert(LetterMesh.UpperRight).x;
				cursorMesh.deltaY = -1 * before.line * style.lineHeight;
			}
			cursorPosition = value;
		}

		/// <summary>
		/// This updates the mesh in a manner that accounts for AvailableHeight.
		/// </summary>
		protected void updateMeshByHeight()
		{
			if (this.style != null)
			{
				if (AvailableHeight != -1.0f) // if someone actually set it
				{
					List<LetterMesh> availableLines = new List<LetterMesh>();
					float lineSize = 0.0f;

					foreach (var line in this.linesOfCharacters)
					{
						lineSize += this.style.lineHeight;
                        if (lineSize > AvailableHeight + (int)(this.style.lineHeight * 0.1f)) //<<< Workaround The reason for this +0.1*lineHeight is for the possibility of double precision that made 2 lines visible due to a NMathf: clue is that this number is 1, which could mean there's an error to round up using this number on NMathf
							break;
						else
							availableLines.AddRange(line);
					}

					setMesh(availableLines);
				}
				else
				{
					setMesh(this.allCharacters);
				}
			}
		}

		/// <summary>
		/// Returns -1 if no letter's row contains pt.y. A letter on the right row but not under
		/// pt.x sets the result to the position after it, and later letters overwrite that value,
		/// so a point right of a line's end maps just past the last letter checked. The first
		/// letter containing both coordinates wins outright.
		/// </summary>
		public int getCharacterPosByCoord(Vector3 pt)
		{
			int retVal = -1;

			foreach (var character in this.allCharacters)
			{
				bool containsX = character.containsX(pt.x);
				bool containsY = character.containsY(pt.y);
				if (containsY && !containsX)
				{
					retVal = character.totalPosition+1;
				}
				if (containsX && containsY)
				{
					retVal = character.totalPosition;
					break;
				}
			}

			return retVal;
		}

		public int getCharacterPosByTri(int triangleIndex)
		{
			// Integer-divides the index by 4 to pick the letter from allCharacters, so for example
			// 9 gives allCharacters[2].
			return this.allCharacters[triangleIndex/4].totalPosition;
		}

		public int Lines
		{
			get {
				return this.linesOfCharacters.Count;
			}
		}

		public float Height
		{
			get {
				// Example: 3 lines at lineHeight 20 give 60 + 2 = 62.
				return this.Lines * style.lineHeight + style.lineHeight*0.1f;
			}
		}

		public float ViewportHeight 
		{
			get {
				return this.viewportHeight;
			}
			set {
				viewportHeight = value;
			}
		}
		
		/// <summary>
		/// Request all of the characters in the character set so we can get their vert coords.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="style"></param>
		protected static void requestAllCharacter(TextDOM.TextNode node, GUIStyle style)
		{
			if (node != null && style != null && style.font != null)
			{
				var fontStyle = getNodeFontStyle(node);
				var fontSize = getNodeFontSize(node, style);

                /* If you're getting a font error here, you'll need to open the font and convert all the characters.  
                 * Go to Font > Characters and change Dynamic to Font Settings, then click "Update Now"
			     */
				style.font.RequestCharactersInTexture(node.ToString(), fontSize, fontStyle);
			}

			foreach (var child in node.children)
			{
				requestAllCharacter(child, style);
			}

		}

		/// <summary>
		/// A fontSize of -1 means the style's own fontSize is used.
		/// </summary>
		protected static void requestCharacters(TextDOM.TextNode node, GUIStyle style, int fontSize = -1)
		{
			if (node != null && style != null && style.font != null)
			{
				var fontStyle = getNodeFontStyle(node);

				if (fontSize == -1){
					style.font.RequestCharactersInTexture(node.ToString(), style.fontSize, fontStyle);
				}else{
					style.font.RequestCharactersInTexture(node.ToString(), fontSize, fontStyle);
				}
			}
		}

		/// <summary>
		/// A non-empty anchor counts as bold, so an italic anchor becomes BoldAndItalic. setUV
		/// repeats this rule inline, so the two must change together.
		/// </summary>
		protected static	FontStyle getNodeFontStyle(TextDOM.TextNode node)
		{
			var fontStyle = FontStyle.Normal;
			if (node.bold && node.italic || 
			    (node.italic && node.anchor != string.Empty))
			{
				fontStyle = FontStyle.BoldAndItalic;
			}
			else if (node.italic)
			{
				fontStyle = FontStyle.Italic;
			}
			else if (node.bold || node.anchor != string.Empty)
			{
				fontStyle = FontStyle.Bold;
			}
			return fontStyle;
		}

		/// <summary>
		/// Example: superscript or subscript at font size 34 gives (int)(34*0.6) = 20.
		/// </summary>
		protected static	int getNodeFontSize(TextDOM.TextNode node, GUIStyle style)
		{
			var fontSize = style.fontSize;
			if (node.superscript || node.subscript)
			{
				fontSize = (int)((float)fontSize * 0.6f);
			}
			return fontSize;
		}

		/// <summary>
		/// Lays letters out left to right from x 0, with each new line one lineHeight lower
		/// (negative y). If the next glyph would pass maxWidth and the line holds more than the
		/// current word, the word is moved down by bumpLine; otherwise the line breaks at the
		/// current character. In single-line mode layout stops at the first break, keeping only the
		/// first line's letters.
		/// </summary>
		protected void formatText(List<TextDOM.TextNode> orderedList, 
		                          out List<List<LetterMesh>> lineList,
		                          out List<LetterMesh> allList)
		{
			lineList = new List<List<LetterMesh>>();
			allList = new List<LetterMesh>();
			if (maxWidth == 0f || style.font == null) { return; }

			CharacterInfo underlineInfo;
			// The '.' glyph supplies the vertical reference for underline strips, both here and in
			// bumpLine.
			if (!style.font.GetCharacterInfo('.', out underlineInfo, style.fontSize, FontStyle.Normal)) {
				style.font.RequestCharactersInTexture(".", style.fontSize, FontStyle.Normal);
				style.font.GetCharacterInfo('.', out underlineInfo, style.fontSize, FontStyle.Normal);
			}

			float currentX = 0;
			float currentY = 0;
			List<LetterMesh> currentLine = new List<LetterMesh>();
			int lineCount = 0;
			int totalPos = 0;

			bool firstUnderlineOnLine = false;
			float lastPointOfUnderline = 0.0f;

			int wordLength = 0;
						
			foreach(var node in orderedList) {
				// nodePos counts only the drawn letters of this node, while totalPos counts every
				// character of the whole text.
				int nodePos = 0;

				FontStyle curFontStyle = getNodeFontStyle(node);
				char ch;
				foreach (var character in node.text)
				{
					
					ch = character;
					bool found = false; 
					LetterMesh letter = new LetterMesh();

					CharacterInfo characterInfo = new CharacterInfo();
					int adjustedFontSize = getNodeFontSize(node, style);
					// These control characters get no glyph and no quad, but they still advance
					// totalPos.
					if (ch != '\0' && ch != '\n' && ch != '\t' && ch != '\r') {
						// On a miss the node's glyphs are requested and the lookup retried, then
						// the lookup falls back to the Normal style.
						if (!style.font.GetCharacterInfo(ch, out characterInfo, adjustedFontSize, curFontStyle)) {
							requestCharacters(node, style, adjustedFontSize);

							found = style.font.GetCharacterInfo(ch, out characterInfo, adjustedFontSize, curFontStyle);
							
							if (!found) {
								found = style.font.GetCharacterInfo(ch, out characterInfo, adjustedFontSize, FontStyle.Normal);
							}
						} else {
							found = true;
						}
					}

					// '\n' and '\r' each force a break, so "\r\n" produces two line breaks.
					if (currentX + characterInfo.width > maxWidth || ch == '\n' || ch == '\r')
					{
						if (!multiline) { lineList.Add(currentLine); return; }
						currentY -= style.lineHeight;
						var nextLine = new List<LetterMesh>();
						// Example: the line holds "foo bar" (7 letters, wordLength 3) and 'x'
						// overflows. 7-3 = 4, so "bar" moves down and 'x' is placed after it on
						// the new line.
						if (currentX + characterInfo.width > maxWidth && wordLength != currentLine.Count && currentLine.Count >= wordLength)
						{
							bumpLine(currentLine.Count - wordLength, ref currentLine, out nextLine, out currentX, currentY, underlineInfo);
						}
						else
						{
							currentX = 0;
						}
						lineList.Add(currentLine);
						currentLine = nextLine;
						lineCount += 1;

						firstUnderlineOnLine = false;
					}
                    // This runs after the break check, so the character that caused a wrap counts
                    // toward the new word. Spaces and hyphens reset the count to 0 and are not
                    // counted themselves.
                    if (ch == ' ' || ch == '-')
                        wordLength = 0;
                    else
						wordLength += 1;
					
					if (found)
					{
						// setup the vertex coordinates
						Castle.Units.Vector2f startPoint, endPoint;
						float fontSizeOffset = 0.0f;
						if (lineCount == 0) {
							fontSizeOffset = -style.lineHeight * 0.1f; //the english font, sadly, doesn't hit below the baseline, in compare to others, which hurts the top-consistancy.  This is a catch-all.   

						}if (node.superscript)
						{
							var superscriptPercentage = 0.90f;
							var height = (characterInfo.vert.height + characterInfo.vert.y) *(superscriptPercentage);
							startPoint = new Vector2f(currentX + characterInfo.vert.x, currentY + characterInfo.vert.y - height + fontSizeOffset);
						}
						else if (node.subscript)
						{
							var subscriptPercentage = 0.15f;
							var height = (characterInfo.vert.height + characterInfo.vert.y)*(subscriptPercentage);
							startPoint = new Vector2f(currentX + characterInfo.vert.x, currentY + characterInfo.vert.y + height + fontSizeOffset);
						}
						else
						{
							startPoint = new Vector2f(currentX + characterInfo.vert.x, currentY + characterInfo.vert.y + fontSizeOffset);
						}

						endPoint = new Vector2f(startPoint.x + characterInfo.vert.width, startPoint.y + characterInfo.vert.height);
                         
						letter.ch = ch;
						letter.line = lineCount;
						letter.width = characterInfo.width;
						// topEdge lies one lineHeight below the line's pen y.
						letter.topEdge = currentY - style.lineHeight;
						letter.characterVertInfo = characterInfo.vert;
					    letter.node = node;
						letter.totalPosition = totalPos;
						letter.nodePosition = nodePos;

						// Corner order is 0 start/start, 1 end x/start y, 2 start x/end y, 3
						// end/end. This matches the triangle order (0,1,2)(2,1,3) in setMesh and
						// the UV order from generateUVs.
						letter.vert[0] = new Vector3(startPoint.x, startPoint.y, 0);
						letter.vert[2] = new Vector3(startPoint.x, endPoint.y, 0);
						letter.vert[1] = new Vector3(endPoint.x, startPoint.y, 0);
						letter.vert[3] = new Vector3(endPoint.x, endPoint.y, 0);
						letter.superscript = node.superscript;
						letter.subscript = node.subscript;

						if (node.underline)
						{
							letter.isUnderlined = true;

							//generate the underline vert coords
							Castle.Units.Vector2f underlineEndPoint = new Castle.Units.Vector2f(endPoint.x, currentY + underlineInfo.vert.y + underlineInfo.vert.height - 2);

							float startX = startPoint.x;
							// When the previous drawn letter on this line was also underlined, the
							// strip starts at that letter's right edge, so the gaps between glyphs
							// stay covered.
							if (firstUnderlineOnLine)
								startX = lastPointOfUnderline;

							letter.underline[0] = new Vector3(startX, underlineEndPoint.y, 0);
							letter.underline[2] = new Vector3(startX, underlineEndPoint.y-1, 0);
							letter.underline[1] = new Vector3(underlineEndPoint.x, underlineEndPoint.y, 0);
							letter.underline[3] = new Vector3(underlineEndPoint.x, underlineEndPoint.y-1, 0);
						}

						currentX += characterInfo.width;
						currentLine.Add(letter);
						allList.Add(letter);
						nodePos+=1;

						if (node.underline)
						{
							firstUnderlineOnLine = true;
							lastPointOfUnderline = endPoint.x;
						}
						else
						{
							firstUnderlineOnLine = false;
						}
					}

					totalPos += 1;
				}
			}
			lineList.Add(currentLine);

		}

		/// <summary>
		/// Moves line[fromIndex..] into a new line starting at x 0 at offsetY, which is already the
		/// lower line's y. It recomputes the quads and underline runs and increments each letter's
		/// line. offsetX returns the moved letters' total width, so formatText can continue after
		/// them. Because the letters are shared objects, allCharacters sees the changes too.
		/// </summary>
		protected void bumpLine(int fromIndex, ref List<LetterMesh> line, out List<LetterMesh> nextLine, out float offsetX, 
		                        float offsetY, CharacterInfo underlineInfo)
		{
			nextLine = new List<LetterMesh>();
			offsetX = 0;

			var lastUnderlineStartX = 0.0f;
			var firstUnderlineOnLine = false;

			for(var i = fromIndex; i < line.Count; i++)
			{
				var letter = line[i];
				var startPoint = new Vector2f(offsetX + letter.characterVertInfo.x, offsetY + letter.characterVertInfo.y);

				if (letter.superscript)
				{
					var superscriptPercentage = 0.90f;
					var height = (letter.characterVertInfo.height + letter.characterVertInfo.y) *(superscriptPercentage);
					startPoint = new Vector2f(offsetX + letter.characterVertInfo.x, offsetY + letter.characterVertInfo.y - height);
				}
				else if (letter.subscript)
				{
					var subscriptPercentage = 0.15f;
					var height = (letter.characterVertInfo.height + letter.characterVertInfo.y)*(subscriptPercentage);
					startPoint = new Vector2f(offsetX + letter.characterVertInfo.x, offsetY + letter.characterVertInfo.y + height);
				}

				var endPoint = new Vector2f(startPoint.x + letter.characterVertInfo.width, startPoint.y + letter.characterVertInfo.height);

				letter.vert[0] = new Vector3(startPoint.x, startPoint.y, 0);
				letter.vert[2] = new Vector3(startPoint.x, endPoint.y, 0);
				letter.vert[1] = new Vector3(endPoint.x, startPoint.y, 0);
				letter.vert[3] = new Vector3(endPoint.x, endPoint.y, 0);

				offsetX += letter.width;
				letter.line += 1;
				letter.topEdge = offsetY - style.lineHeight;
				nextLine.Add(letter);

				if (letter.isUnderlined)
				{	
					//generate the underline vert coords
					var underlineEndPoint = new Vector2f(endPoint.x, offsetY + underlineInfo.vert.y + underlineInfo.vert.height - 2);
					float startX = startPoint.x;
					if (firstUnderlineOnLine)
						startX = lastUnderlineStartX;
					
					letter.underline[0] = new Vector3(startX, underlineEndPoint.y, 0);
					letter.underline[2] = new Vector3(startX, underlineEndPoint.y-1, 0);
					letter.underline[1] = new Vector3(underlineEndPoint.x, underlineEndPoint.y, 0);
					letter.underline[3] = new Vector3(underlineEndPoint.x, underlineEndPoint.y-1, 0);

					firstUnderlineOnLine = true;
					lastUnderlineStartX = endPoint.x;
					
				}
				else
				{
					firstUnderlineOnLine = false;
				}


			}

			// Truncation comes after the loop, which reads line by index.
			line.RemoveRange(fromIndex, line.Count - fromIndex);
		}

		/// <summary>
		/// Example: with maxWidth 200 and a line of advances totalling 120, centre alignment gives
		/// an offset of 40 and right alignment gives 80. deltaX is overwritten, not added, so
		/// calling this again does not accumulate.
		/// </summary>
		protected void applyHorzAlignment()
		{
			foreach (var line in this.linesOfCharacters)
			{
				var lineWidth = 0.0f;
				foreach (var character in line) {
					lineWidth += character.width;
				}

				var horzOffset = 0.0f;
				if (style.alignment == TextAnchor.LowerLeft ||
				    style.alignment == TextAnchor.UpperLeft ||
				    style.alignment == TextAnchor.MiddleLeft)
				{
					horzOffset = 0.0f;
				}
				else if (style.alignment == TextAnchor.LowerCenter ||
				         style.alignment == TextAnchor.UpperCenter ||
				         style.alignment == TextAnchor.MiddleCenter)
				{
					horzOffset = (maxWidth - lineWidth)/ 2;
				}
				else if (style.alignment == TextAnchor.LowerRight ||
				         style.alignment == TextAnchor.UpperRight ||
				         style.alignment == TextAnchor.MiddleRight)
				{
					horzOffset = maxWidth - lineWidth;
				}

				foreach (var character in line)
				{
					character.deltaX = horzOffset;
				}
			
			}

			this.setCursorPosition(this.cursorPosition);
		}

		/// <summary>
		/// Gives every letter the same deltaY, equal to minus the '|' glyph's vert.y. If the font
		/// lookup throws, the error is logged and the offset uses a default CharacterInfo.
		/// </summary>
		protected void normalizeVertical()
		{
			if (this.textDom == null)
			{
				Debug.Log("Gotcha textDom");
			}
			
			if (this.style == null)
			{
				Debug.Log("Gotcha style");
			}

			CharacterInfo underlineInfo = new CharacterInfo();
			try {
				// Wrapped in try so that a font failure only logs a warning instead of breaking
				// construction.
				if (!style.font.GetCharacterInfo('|', out underlineInfo, style.fontSize, FontStyle.Normal)) { 
						
					style.font.RequestCharactersInTexture("|", style.fontSize, FontStyle.Normal);
					style.font.GetCharacterInfo('|', out underlineInfo, style.fontSize, FontStyle.Normal);
				}
			}catch(Exception e){ Debug.LogWarning(e.ToString()); }

			foreach(var character in this.allCharacters)
			{
				character.deltaY = -1.0f * underlineInfo.vert.y ;
			}
		}

		/// <summary>
		/// Arrays are sized for the worst case of 8 vertices per letter plus spare slots, then
		/// copied into arrays of the exact used length. Each letter takes 4 vertices, plus 4 more
		/// when underlined. meshVert records each quad's first vertex index.
		/// </summary>
		protected void setMesh(List<LetterMesh> list)
		{
			// Clearing first lets new vertex arrays be assigned even when they are shorter than
			// the previous triangles require.
			mesh.Clear();
			int characterCount = (list.Count + 2); // add 2 for the cursor
			Vector3[] vert = new Vector3[characterCount*8];
			int[] tri = new int[characterCount*12];
			Vector2[] theUV = new Vector2[characterCount*8];
			Vector3[] normals = new Vector3[characterCount*8];
			Color32[] colors = new Color32[characterCount*8];
			int curVert = 0;
			int curTri = 0;
			
			string test = textDom.TopNode.ToString() + "\n";

			foreach(var character in list) {				
				test = test + curVert + " [" + character.ch + "] " + character.Vert(0).ToString() + " " + 
					character.Vert(1).ToString() + " " + character.Vert(2).ToString() + " " + 
					character.Vert(3).ToString() + "\n";
				
				tri[curTri] = curVert;
				tri[curTri+1] =  curVert+1;
				tri[curTri+2] =  curVert+2;
				tri[curTri+3] =  curVert+2;
				tri[curTri+4] =  curVert+1;
				tri[curTri+5] =  curVert+3;
				
				if (character.isUnderlined)
				{ 
					tri[curTri+6] = curVert+4;
					tri[curTri+1+6] =  curVert+1+4;
					tri[curTri+2+6] =  curVert+2+4;
					tri[curTri+3+6] =  curVert+2+4;
					tri[curTri+4+6] =  curVert+1+4;
					tri[curTri+5+6] =  curVert+3+4;
				}
				
				// make sure the vertex color is set to the right color
				var letterColor = dtFactory.makeColor32(character.node.color);	
				character.meshVert = curVert;
				
				for (int j = 0; j < 4; j++)
				{
					normals[curVert + j] = new Vector3(0, 0, 1);
					theUV[curVert + j] = character.uv[j];
					vert[curVert + j] = character.Vert(j);
					colors[curVert+j] = letterColor;
					if (character.isUnderlined)
					{
						normals[curVert + j + 4] = new Vector3(0, 0, 1);
						theUV[curVert + j + 4] = character.underlineuv[j];
						vert[curVert + j + 4] = character.Underline(j);
						colors[curVert+j + 4] = letterColor;
					}
				}

				curVert+=4;
				curTri+=6;
				
				if (character.isUnderlined)
				{ 
					curVert+=4;
					curTri+=6;
				}
			}

			// Both counters skip one quad slot here. Its four vertices stay at zero and its six
			// triangle indices stay 0, which forms degenerate triangles.
			curVert += 4;
			curTri += 6;
			if (ShowCursor)
			{
				tri[curTri] = curVert;
				tri[curTri+1] = curVert+1;
				tri[curTri+2] = curVert+2;
				tri[curTri+3] = curVert+2;
				tri[curTri+4] = curVert+1;
				tri[curTri+5] = curVert+3;

				cursorMesh.meshVert = curVert;

				var whiteColor = dtFactory.makeColor32("white");
				for (int j = 0; j < 4; j++)
				{
					normals[curVert + j] = new Vector3(0, 0, 1);
					theUV[curVert + j] = cursorMesh.uv[j];
					vert[curVert + j] = cursorMesh.Vert(j);
					colors[curVert+j] = whiteColor;
				}
				test = test + curVert + " [" + "|" + "] " + cursorMesh.Vert(0).ToString() + " " + 
					cursorMesh.Vert(0).ToString() + "\n";

				curVert+=4;
				curTri+=6;
			}

			var actualVertCount = curVert;
			var actualTriCount = curTri;
			var finalVert = new Vector3[actualVertCount];
			var finalNormals = new Vector3[actualVertCount];
			var finalTheUV = new Vector2[actualVertCount];
			var finalColors = new Color32[actualVertCount];
			var finalTri = new int[actualTriCount];
			
			for (int i = 0; i < actualVertCount; i++)
			{
				finalVert[i] = vert[i];
				finalNormals[i] = normals[i];
				finalTheUV[i] = theUV[i];
				finalColors[i] = colors[i];
			}
			
			for (int i = 0; i < actualTriCount; i++)
			{
				finalTri[i] = tri[i];
			}
			
			mesh.vertices = finalVert;
			mesh.normals = finalNormals;
			mesh.uv = finalTheUV;
			mesh.colors32 = finalColors;
			mesh.triangles = finalTri;
		}

		/// <summary>
		/// Runs after the font atlas is rebuilt, which changes atlas coordinates. The cursor and
		/// letter UVs are regenerated, the mesh is rebuilt and listeners are told.
		/// </summary>
		protected void refreshUV()
		{
			this.generateCursor();
			this.setUV(this.allCharacters);
			this.updateMeshByHeight();
			if (onUpdateMeshEvent != null)
				onUpdateMeshEvent();
		}

		/// <summary>
		/// Looks glyphs up at the scaled base fontSize using the same bold/italic rule as
		/// getNodeFontStyle.
		/// </summary>
		protected void setUV(List<LetterMesh> list)
		{
			foreach (var letter in list) {
				CharacterInfo theChar;
				FontStyle fontStyle = FontStyle.Normal;
				if (letter.node.bold && letter.node.italic || (letter.node.italic && letter.node.anchor != string.Empty)) { 
					fontStyle = FontStyle.BoldAndItalic;
				} else if (letter.node.italic) { 
					fontStyle = FontStyle.Italic;
				}else if (letter.node.bold || letter.node.anchor != string.Empty) { 
					fontStyle = FontStyle.Bold;
				}

				if (!style.font.GetCharacterInfo(letter.ch, out theChar, style.fontSize, fontStyle))
				{
					requestCharacters(letter.node, style, -1);
					style.font.GetCharacterInfo(letter.ch, out theChar, style.fontSize, fontStyle);
				}

				Vector2[] uvs = null; 
				generateUVs(out uvs, theChar);

				letter.setUV(uvs);

				if (letter.isUnderlined)
				{ 

					if (!style.font.GetCharacterInfo('.', out theChar, style.fontSize, FontStyle.Normal)) {
						
						style.font.RequestCharactersInTexture(".", style.fontSize, FontStyle.Normal);
						style.font.GetCharacterInfo('.', out theChar, style.fontSize, FontStyle.Normal);
					}
					
					generateUVs(out uvs, theChar);

					// All four underline corners sample the centre of the '.' glyph, so the strip
					// is filled with that one colour.
					letter.underlineuv[0] = new Vector2((uvs[3].x + uvs[0].x) / 2, (uvs[3].y + uvs[0].y) / 2);
					letter.underlineuv[1] = letter.underlineuv[0];
					letter.underlineuv[2] = letter.underlineuv[0];
					letter.underlineuv[3] = letter.underlineuv[0];
				}

			}

		}

		/// <summary>
		/// Returns the corners in the vertex order 0 top-left, 1 top-right, 2 bottom-left, 3
		/// bottom-right. A flipped glyph is stored rotated in the atlas, so its corners are
		/// permuted to match.
		/// </summary>
		protected void generateUVs(out Vector2[] uvs, CharacterInfo info)
		{
			if (!info.flipped) {
				uvs = new Vector2[]{new Vector2(info.uv.x, (info.uv.y+info.uv.height)), new  Vector2( info.uv.x+ info.uv.width, (info.uv.y+info.uv.height)),
					new Vector2(info.uv.x, info.uv.y), new  Vector2(info.uv.x+ info.uv.width, info.uv.y)};
			}else{
				uvs = new Vector2[]{new Vector2(info.uv.x+ info.uv.width, info.uv.y), new Vector2(info.uv.x+ info.uv.width, (info.uv.y+info.uv.height)),
					new Vector2((info.uv.x), (info.uv.y)), new Vector2((info.uv.x), (info.uv.y+info.uv.height))};
			}
			
		}

		/// <summary>
		/// Builds the cursor quad, which samples the '.' glyph's centre as a solid fill. It extends
		/// from 0.1 lineHeight above the line origin to 0.9 below it, one full lineHeight tall.
		/// </summary>
		protected void generateCursor()
		{
			if(style != null && style.font != null)
			{
				var fontStyle = FontStyle.Normal;

				CharacterInfo theChar;
				if (!style.font.GetCharacterInfo('.', out theChar, style.fontSize, fontStyle))
				{
					style.font.RequestCharactersInTexture(".", style.fontSize, fontStyle);
					style.font.GetCharacterInfo('.', out theChar, style.fontSize, fontStyle);
				}

				Vector2[] uvs = null; 
		        generateUVs(out uvs, theChar);
				uvs[0] = new Vector2((uvs[3].x + uvs[0].x) / 2, (uvs[3].y + uvs[0].y) / 2);
				uvs[1] = uvs[0];
				uvs[2] = uvs[0];
				uvs[3] = uvs[0];
		        
		        this.cursorMesh.setUV(uvs);
		        
		        cursorMesh.vert[0] = new Vector3(cursorWidth * 0.5f, 0.1f * style.lineHeight, 0);
		        cursorMesh.vert[2] = new Vector3(cursorWidth * 0.5f, -style.lineHeight * 0.9f, 0);
		        cursorMesh.vert[1] = new Vector3(cursorWidth * 1.5f, 0.1f * style.lineHeight, 0);
		        cursorMesh.vert[3] = new Vector3(cursorWidth * 1.5f, -style.lineHeight * 0.9f, 0);

		        cursorMesh.width = cursorWidth + 2;
			}

		}
	}
}
