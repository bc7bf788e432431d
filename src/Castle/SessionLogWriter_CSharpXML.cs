/*
 * Serializes a list of session log entries into one XML document and hands it out as a file or a
 * string. The constructor starts the document with an XML declaration, and write adds a
 * castlesession root holding one sld element per entry. saveToPath and getValue read whatever the
 * document holds at that moment, so they belong after write.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Castle {
  public class SessionLogWriter_CSharpXML: SessionLogWriter, SessionLogWriter_Local {
      protected XmlDocument xmlDoc; // Full representation of the saved variabls

      public SessionLogWriter_CSharpXML() {
          xmlDoc = new XmlDocument();
          XmlNode declaration = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, null);
          xmlDoc.AppendChild(declaration);
      }  // SessionLogWriter_CSharpXML  


      /// <summary>
      /// Call this once per instance: an XmlDocument accepts only one root element, so a second
      /// call throws.
      /// </summary>
      public void write(List<SessionLogData> data) {
        XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "castlesession", null);
        xmlDoc.AppendChild(root);
        foreach (SessionLogData sld in data) {
          writeSLD(root, sld);
        } // foreach
      } // write


      // for the LOCAL interface
      public void saveToPath(string path) {
        xmlDoc.Save(path);
      } // saveToPath
      public string getValue() {
        return xmlDoc.OuterXml;
      }
 
      
      protected XmlNode writeSLD(XmlNode parent, SessionLogData data) {
        XmlNode groupNode = xmlDoc.CreateNode(XmlNodeType.Element, "sld", null);
        parent.AppendChild(groupNode);

        XmlAttribute name = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "name", null);
        name.Value = data.sessionLogUID;
        groupNode.Attributes.Append(name);

        // Each pair becomes an sdl-data child with the key as an attribute and the value as text,
        // which InnerText escapes.
        foreach (KeyValuePair<string, string> item in data.data) {
          XmlNode itemNode = xmlDoc.CreateNode(XmlNodeType.Element, "sdl-data", null);
          
          XmlAttribute key = (XmlAttribute)xmlDoc.CreateNode(XmlNodeType.Attribute, "key", null);
          key.Value = item.Key;
          itemNode.Attributes.Append(key);
          itemNode.InnerText = item.Value;

          groupNode.AppendChild(itemNode);                    
        } // foreach

        return groupNode;
      } // writeSLD


  } //SessionLogWriter_CSharpXML 
} // namespace
