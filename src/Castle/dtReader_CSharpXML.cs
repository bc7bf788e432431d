/*
 * Parses the XML format behind dynamic text sources into plain data lists. A load method fills the
 * shared XmlDocument, and read then walks each castle_dynamictext element, sorting its text, font
 * and fontalias children into three lists. dtManager turns those lists into objects through
 * dtFactory. Entries without a uid are dropped.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

namespace Castle
{
    /// <summary>
    /// Reads dynamic text, font and font alias data from XML.
    /// </summary>
    public class dtReader_CSharpXML : dtReaderInterface
    {
        protected string filePath = string.Empty;
        protected List<dtFontData> fontDataList = new List<dtFontData>();
        protected List<dtFontAliasData> fontAliasDataList = new List<dtFontAliasData>();
        protected List<dtTextData> textDataList = new List<dtTextData>();

        private XmlDocument xmlDoc = null;

        public dtReader_CSharpXML()
        {
            xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while
            // loading.
            xmlDoc.XmlResolver = null;
            // Whitespace nodes are kept, so a text value's InnerXml keeps its spacing and line
            // breaks. Those nodes also appear among ChildNodes and fall to the default cases
            // below.
            xmlDoc.PreserveWhitespace = true;
        }

        public string Path
        {
            get { return filePath; }
        }

        public bool loadFromResource(string filename)
        {
            // The path is recorded even when the resource is missing.
            filePath = filename;
            TextAsset xmlData = (TextAsset)Resources.Load(filename);
            if (xmlData != null)
            {
                try
                {
                    xmlDoc.LoadXml(xmlData.text);
                }
                catch (Exception e)
                {
                    // A parse error is logged, not thrown. The return value only reports whether
                    // the resource was found, so read then walks whatever the document holds.
                    Debug.LogError("dtReader_CSharpXML.LoadFromResource Error in File:" + filename + "\n Error:" + e.Message);
                }
                return true;
            }

            return false;
        }

        public bool loadFromPath(string path)
        {
            filePath = path;
            // Load throws on a missing file or malformed XML; the method returns true whenever it
            // does not throw, and loadValue behaves the same way.
            xmlDoc.Load(path);
            return true;
        }

        public bool loadValue(string xmlString)
        {
            xmlDoc.LoadXml(xmlString);
            return true;
        }

        public bool read()
        {
            
            // Matches castle_dynamictext elements at any depth, and only their direct children are
            // inspected. Calling read again appends the same entries a second time, because the
            // lists are never cleared.
            XmlNodeList list = xmlDoc.GetElementsByTagName("castle_dynamictext");
            foreach (XmlNode node in list)
            {
                foreach (XmlNode node2 in node.ChildNodes)
                {
                    if (node2.Name == "text")
                    {
                        parseText(node2);
                    }
                    if (node2.Name == "font")
                    {
                        parseFont(node2);
                    }
                    if (node2.Name == "fontalias")
                    {
                        parseFontAlias(node2);
                    }
                }
            }

            return true;
        }

        private void parseText(XmlNode node)
        {
            dtTextData data;
            data = new dtTextData();

            foreach (XmlNode childnode in node.ChildNodes)
            {
                switch (childnode.Name)
                {
                    case "uid":
                        // When a child element is repeated, the last one wins.
                        data._uid = childnode.InnerText;
                        break;
                    case "value":
                        // InnerXml keeps markup inside the value as literal text, while uid uses
                        // InnerText. For example, <value>Hi <b>there</b></value> gives "Hi
                        // <b>there</b>".
                        data._value = childnode.InnerXml;
                        break;
                    default:
                        break;
                }
            }

            //store data obj.. for writing later.
            if (!string.IsNullOrEmpty(data._uid))
            {
                textDataList.Add(data);
            }
        }

        private void parseFont(XmlNode node)
        {
            dtFontData data;
            data = new dtFontData();

            foreach (XmlNode childnode in node.ChildNodes)
            {
                switch (childnode.Name)
                {
                    case "uid":
                        data._uid = childnode.InnerText;
                        break;
                    case "file":
                        data._file = childnode.InnerText;
                        break;
                    case "size":
                        // int.Parse rejects a non-integer size such as "12.5" with an exception
                        // that is not caught here.
                        data._size = int.Parse(childnode.InnerText);
                        break;
                    case "color":
                        // Color, style and alignment are lowercased so dtFactory's case-sensitive
                        // keyword checks match; uid and file keep their case.
                        data._color = childnode.InnerText.ToLower();
                        break;
                    case "style":
                        data._style = childnode.InnerText.ToLower();
                        break;
                    case "h-align":
                        data._hAlign = childnode.InnerText.ToLower();
                        break;
                    case "v-align":
                        data._vAlign = childnode.InnerText.ToLower();
                        break;
                    default:
                        break;
                }
            }

            //store data obj.. for writing later.
            if (!string.IsNullOrEmpty(data._uid))
            {
                fontDataList.Add(data);
            }
        }

        private void parseFontAlias(XmlNode node)
        {
            dtFontAliasData data;
            data = new dtFontAliasData();

            foreach (XmlNode childnode in node.ChildNodes)
            {
                switch (childnode.Name)
                {
                    case "uid":
                        data._uid = childnode.InnerText;
                        break;
                    case "alias":
                        // Holds the UID of the target font. The alias resolves it only when
                        // accessed, so the target may come later in the file or from another
                        // source.
                        data._aliasedFont = childnode.InnerText;
                        break;
                    default:
                        break;
                }
            }

            if (!string.IsNullOrEmpty(data._uid))
            {
                //store data obj.. for writing later.
                fontAliasDataList.Add(data);
            }
        }

        /// <summary>
        /// Returns the live lists, not copies; dtManager reads them right after read().
        /// </summary>
        public List<dtFontData> getFonts()
        {
            return fontDataList;
        }
        public List<dtFontAliasData> getFontAliases()
        {
            return fontAliasDataList;
        }
        public List<dtTextData> getTexts()
        {
            return textDataList;
        }
    }
}
