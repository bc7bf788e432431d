/*
 * Turns a cuiWindowDataType tree back into the XML layout form: a castleUiLayout root holding
 * nested wdt elements with name and type attributes, wdt-attr children and wdt-styler elements.
 * write builds the document into xmlDoc and replaces any earlier one. saveToPath and getValue read
 * that field, so both need a prior call to write.
 */
using UnityEngine;

using System;
using System.Xml;


namespace Castle {
    public class cuiLayoutWriter_XML : cuiLayoutWriter {
        protected XmlDocument xmlDoc;

        public cuiLayoutWriter_XML() {
        }

        public void write( cuiWindowDataType topWindow ) {
            xmlDoc = new XmlDocument();

            // The declaration has to be the first node, so it is appended before the
            // castleUiLayout element.
            XmlNode docNode = xmlDoc.CreateNode( XmlNodeType.XmlDeclaration, "", null );
            xmlDoc.AppendChild( docNode );

            xmlDoc.AppendChild( xmlDoc.CreateNode( XmlNodeType.Element, "castleUiLayout", null ) );

            writeWDT( xmlDoc.DocumentElement, topWindow );
        }

        public void saveToPath( string resoursePath ) {
            // Throws if write has not been called yet, because xmlDoc is still null.
            xmlDoc.Save( resoursePath );
        }

        public string getValue() {
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Writes one node and then its subtree, depth first: attribute pairs, then child nodes,
        /// then stylers. The reader handles children in document order, so the order of
        /// wdt.children survives a round trip. Returns the new element, which the recursive calls
        /// ignore.
        /// </summary>
        protected XmlNode writeWDT( XmlNode parent, cuiWindowDataType wdt ) {
            XmlNode wdtNode = xmlDoc.CreateNode( XmlNodeType.Element, "wdt", null );
            parent.AppendChild( wdtNode );

            XmlAttribute attrName = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "name", null );
            attrName.Value = wdt.Name;
            
            XmlAttribute attrType = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "type", null );
            attrType.Value = wdt.Type;


            wdtNode.Attributes.Append( attrName );
            wdtNode.Attributes.Append( attrType );

            foreach ( cuiAttributePair pair in wdt.attributes ) {
                XmlNode pairNode = xmlDoc.CreateNode( XmlNodeType.Element, "wdt-attr", null );

                XmlAttribute attrKey = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "key", null );
                attrKey.Value = pair.Key;
                pairNode.Attributes.Append( attrKey );

                pairNode.InnerText = pair.Value;

                wdtNode.AppendChild( pairNode );
            }

            foreach ( cuiWindowDataType childWdt in wdt.children ) {
                writeWDT( wdtNode, childWdt );
            }

            foreach ( cuiStylerDataType stylerWdt in wdt.stylers ) {
                writeWDTStyler( wdtNode, stylerWdt );
            }

            return wdtNode;
        }


        /// <summary>
        /// Key is the only attribute written on each wdt-attr here, so a reader that takes the
        /// first attribute as the key still gets it. Type is written before name.
        /// </summary>
        protected XmlNode writeWDTStyler( XmlNode parent, cuiStylerDataType wdt ) {
            XmlNode wdtNode = xmlDoc.CreateNode( XmlNodeType.Element, "wdt-styler", null );
            parent.AppendChild( wdtNode );

            XmlAttribute attrType = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "type", null );
            attrType.Value = wdt.type;

            XmlAttribute attrName = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "name", null );
            attrName.Value = wdt.name;

            wdtNode.Attributes.Append( attrType );
            wdtNode.Attributes.Append( attrName );

            foreach ( cuiAttributePair pair in wdt.attributes ) {
                XmlNode pairNode = xmlDoc.CreateNode( XmlNodeType.Element, "wdt-attr", null );

                XmlAttribute attrKey = ( XmlAttribute )xmlDoc.CreateNode( XmlNodeType.Attribute, "key", null );
                attrKey.Value = pair.Key;
                pairNode.Attributes.Append( attrKey );

                pairNode.InnerText = pair.Value;

                wdtNode.AppendChild( pairNode );
            }

            return wdtNode;
        }
        
    }

}
