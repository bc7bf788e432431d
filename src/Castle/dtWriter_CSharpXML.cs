/*
 * Collects text, font and font-alias records, either converted from live objects through their
 * get...Data methods or passed in as records, and writes them as one XML document under a
 * castle_dynamictext root. The lists are never cleared, so each saveToPath writes everything added
 * so far. The output lists all texts first, then fonts, then aliases, each in the order they were
 * added.
 */
using System.Xml;
using System.Collections.Generic;

namespace Castle
{
	public class dtWriter_CSharpXML : dtWriterInterface
	{
		List<dtTextData> texts = new List<dtTextData>();
		List<dtFontData> fonts = new List<dtFontData>();
		List<dtFontAliasData> fontAlia = new List<dtFontAliasData>();
		public dtWriter_CSharpXML ()
		{
		}
		
		#region dtWriterInterface implementation
		/// <summary>
		/// For dtText, the record holds the UID and the unexpanded raw value.
		/// </summary>
		public void addText (List<dtTextInterface> addText)
		{
			foreach(dtTextInterface text in addText)
			{
				texts.Add(text.getTextData());
			}
		}
		public void addFont (List<dtFont> addFonts)
		{
			foreach(dtFont fon in addFonts)
			{
				fonts.Add(fon.getFontData());
			}
		}
		public void addFontAlias (List<dtFontAlias> addFontAlia)
		{
			foreach(dtFontAlias fal in addFontAlia)
			{
				fontAlia.Add(fal.getFontAliasData());
			}
		}

		public void addText (List<dtTextData> addText)
		{
			foreach(dtTextData text in addText)
			{
				texts.Add(text);
			}
		}
		public void addFont (List<dtFontData> addFonts)
		{
			foreach(dtFontData fon in addFonts)
			{
				fonts.Add(fon);
			}
		}
		public void addFontAlias (List<dtFontAliasData> addFontAlia)
		{
			foreach(dtFontAliasData fal in addFontAlia)
			{
				fontAlia.Add(fal);
			}
		}
		public void saveToPath (string path)
		{
			XmlDocument doc = generateXmlDoc();
			doc.Save(path);
		}
		#endregion
		private XmlDocument generateXmlDoc()
		{
			XmlDocument doc = new XmlDocument();
			// With whitespace preserved, Save keeps the whitespace inside parsed values and adds
			// no indentation of its own.
			doc.PreserveWhitespace = true;
			XmlNode header = doc.CreateNode(XmlNodeType.XmlDeclaration,string.Empty, null);
			XmlNode root = doc.CreateNode(XmlNodeType.Element,"castle_dynamictext", null);
			// The declaration is appended before the root element so that it is the first node in
			// the document.
			doc.AppendChild(header);
			doc.AppendChild(root);
			
			foreach(dtTextData data in texts)
			{
				makeNode(data, root, doc);
			}
			foreach(dtFontData data in fonts)
			{
				makeNode(data, root, doc);
			}
			foreach(dtFontAliasData data in fontAlia)
			{
				makeNode(data, root, doc);
			}
			
			return doc;
		}
		#region Write Helper Functions
		private static XmlNode makeNode(dtTextData data, XmlNode parent, XmlDocument xmlDoc)
		{
			XmlNode head = xmlDoc.CreateNode(XmlNodeType.Element, "text", null);
			XmlNode uid = xmlDoc.CreateNode(XmlNodeType.Element, "uid", null);
			XmlNode value = xmlDoc.CreateNode(XmlNodeType.Element, "value", null);
			uid.InnerText = data._uid;
			// A value is first parsed as markup, so "<b>hi</b>" becomes a child element. Text that
			// is not well-formed, such as "a < b", raises XmlException and is stored escaped as
			// plain text instead.
			try
			{
				value.InnerXml = data._value;
			}
			catch(XmlException)
			{
				value.InnerText = data._value;
			}
			
			head.AppendChild(uid);
			head.AppendChild(value);
			
			parent.AppendChild(head);
			
			return head;
		}
		/// <summary>
		/// Each font becomes a font element whose children are, in order, uid, file, size, color,
		/// style, h-align and v-align.
		/// </summary>
		private static XmlNode makeNode(dtFontData data, XmlNode parent, XmlDocument xmlDoc)
		{
			XmlNode head = xmlDoc.CreateNode(XmlNodeType.Element, "font", null);
			XmlNode uid = xmlDoc.CreateNode(XmlNodeType.Element, "uid", null);
			XmlNode file = xmlDoc.CreateNode(XmlNodeType.Element, "file", null);
			XmlNode size = xmlDoc.CreateNode(XmlNodeType.Element, "size", null);
			XmlNode color = xmlDoc.CreateNode(XmlNodeType.Element, "color", null);
			XmlNode style = xmlDoc.CreateNode(XmlNodeType.Element, "style", null);
			XmlNode horzAlign = xmlDoc.CreateNode(XmlNodeType.Element, "h-align", null);
			XmlNode vertAlign = xmlDoc.CreateNode(XmlNodeType.Element, "v-align", null);

			uid.InnerText = data._uid;
			file.InnerText = data._file;
			size.InnerText = data._size.ToString();
			color.InnerText = data._color;
			style.InnerText = data._style;
			horzAlign.InnerText = data._hAlign;
			vertAlign.InnerText = data._vAlign;

			head.AppendChild(uid);
			head.AppendChild(file);
			head.AppendChild(size);
			head.AppendChild(color);
			head.AppendChild(style);
			head.AppendChild(horzAlign);
			head.AppendChild(vertAlign);
			parent.AppendChild(head);

			return head;
		}
		/// <summary>
		/// The aliased font's name is written in an alias element next to the alias's own uid.
		/// </summary>
		private static XmlNode makeNode(dtFontAliasData data, XmlNode parent, XmlDocument xmlDoc)
		{
			XmlNode head = xmlDoc.CreateNode(XmlNodeType.Element, "fontalias", null);
			XmlNode uid = xmlDoc.CreateNode(XmlNodeType.Element, "uid", null);
			XmlNode allias = xmlDoc.CreateNode(XmlNodeType.Element, "alias", null);
			uid.InnerText = data._uid;
			allias.InnerText = data._aliasedFont;
			
			head.AppendChild(uid);
			head.AppendChild(allias);

			parent.AppendChild(head);
			
			return head;
		}
		#endregion
	}
}
