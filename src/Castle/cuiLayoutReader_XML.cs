/*
 * Reads XML layout descriptions into a tree of cuiWindowDataType nodes. The three load methods
 * take the XML from a Unity resource, a file path or a string and all pass it to parseXML.
 * parseXML hands the first child of the single castleUiLayout element to read, which dispatches on
 * the element name to readWDT, readWDTRef or readWDTStyler, and these recurse through nested
 * elements. Each node is attached to its parent, and a window node read with no parent becomes
 * topWindowDataType, which getTopWindowDataType returns and getTopWindow turns into a window.
 * Reference elements load their target layout with a separate reader and link its root.
 */
using UnityEngine;
using System;
using System.Xml;

using System.Xml.XPath;

namespace Castle {
    public class cuiLayoutReader_XML : cuiLayoutReader {
        /// <summary>
        /// Root of the parsed tree. A load call overwrites it only when a window node is read with
        /// no parent; otherwise it keeps its earlier value.
        /// </summary>
        protected cuiWindowDataType topWindowDataType = null;
        protected bool isResourcePath = false;
        protected string sourcePath = string.Empty;
        
        public cuiLayoutReader_XML() { 
        }

        public cuiWindow getTopWindow() {
            return cuiFactory.make( topWindowDataType, null );
        }

        public cuiWindowDataType getTopWindowDataType() {
            return topWindowDataType;
        }

        /// <summary>
        /// Resources.Load takes a path under a Resources folder without its extension. If the asset
        /// is missing or is not a TextAsset, the cast yields null, reading .text throws, and the
        /// error is logged. parseXML then runs on an empty document and reads nothing.
        /// </summary>
        public void loadFromResource( string filename, cuiWindowDataType parent = null ) {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the XML are not fetched.
            xmlDoc.XmlResolver = null;
            try {
                isResourcePath = true;
                this.sourcePath = filename;
                xmlDoc.LoadXml( ( Resources.Load( filename ) as TextAsset ).text );
            }
            catch ( System.Exception e ) {
                Debug.LogError( "cuiLayoutReader_XML cannot read file: " + filename + " \nError: " + e.Message );
            }
            parseXML( xmlDoc, parent );
        }

        public void loadFromPath( string path, cuiWindowDataType parent = null ) {
            this.sourcePath = path;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Unlike loadFromResource, a missing file or malformed XML throws to the caller here.
            xmlDoc.Load( path );
            parseXML( xmlDoc, parent );
        }

        public void loadValue( string xmlString, cuiWindowDataType parent = null ) {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml( xmlString );
            parseXML( xmlDoc, parent );
        }



        

        /// <summary>
        /// Returns null on both paths, and the result is left in topWindowDataType instead.
        /// Anything other than exactly one castleUiLayout element, such as none or two, reads
        /// nothing.
        /// </summary>
        protected cuiWindowDataType parseXML( XmlDocument xmlDoc, cuiWindowDataType parent = null ) {
            XmlNodeList cuiLayoutNodes = xmlDoc.GetElementsByTagName( "castleUiLayout" );
            if ( cuiLayoutNodes.Count != 1 ) {
                return null;
            }
            // Only the first child node is read. A layout whose first child is an XML comment
            // (named "#comment") reads nothing, and later sibling elements are ignored.
            read( cuiLayoutNodes.Item( 0 ).FirstChild, parent );

            return null;
        }

        /// <summary>
        /// The checks are independent tests of the element name, and unrecognised names are
        /// skipped.
        /// </summary>
        protected void read( XmlNode node, cuiWindowDataType parent ) {
            if ( node.Name == "wdt" ) {
                readWDT( node, parent );
            }
            if ( node.Name == "wdtref" || node.Name == "wdt-ref" ) {
                readWDTRef( node, parent );
            }
            if ( node.Name == "wdt-styler" ) {
                readWDTStyler( node, parent );
            }
        }


        /// <summary>
        /// The new node is attached before its attributes and children are read, so siblings keep
        /// document order. Attributes other than name and type are ignored.
        /// </summary>
        protected void readWDT( XmlNode node, cuiWindowDataType parent ) {
            if ( node.Name == "wdt" ) {
                cuiWindowDataType current = new cuiWindowDataType();
                if ( parent == null ) {
                    this.topWindowDataType = current;
                }
                else {
                    parent.children.Add( current );
                }

                XmlAttributeCollection attributes = node.Attributes;
                foreach ( XmlAttribute attribute in attributes ) {
                    switch ( attribute.Name ) {
                        case "name":
                            current.Name = attribute.Value;
                            break;
                        case "type":
                            current.Type = attribute.Value;
                            break;
                    }
                }

                XmlNodeList childNodes = node.ChildNodes;

                foreach ( XmlNode childNode in childNodes ) {
                    if ( childNode.Name == "wdt-attr" ) {
                        // If a wdt-attr has no key attribute, the indexer returns null and .Value
                        // throws.
                        current.attributes.Add( cuiFactory.makeAttr( childNode.Attributes[ "key" ].Value, childNode.InnerText ) );
                    }
                    else {
                        // Any other child, including nested wdt, wdt-ref and wdt-styler elements,
                        // is read with this node as its parent.
                        read( childNode, current );
                    }
                }

            }
        }

        /// <summary>
        /// Builds a cuiWindowReferenceType for a wdt-ref element. When its path is non-empty, it
        /// loads the referenced layout with a fresh reader and links that reader's root as the
        /// dereferenced data type. The path goes through dtText, and its Value is used everywhere.
        /// </summary>
        protected void readWDTRef( XmlNode node, cuiWindowDataType parent ) {
            if ( node.Name == "wdtref" || node.Name == "wdt-ref") {
                
                dtText path = dtText.makeText(string.Empty, string.Empty);
                string prefix = string.Empty;
                string name = string.Empty;

                XmlAttributeCollection attributes = node.Attributes;
                foreach ( XmlAttribute attribute in attributes ) {
                    switch ( attribute.Name ) {
                        case "path":
                            path.RawValue = attribute.Value;
                            break;
                        case "prefix":
                            prefix = attribute.Value;
                            break;
                        case "name":
                            name = attribute.Value;
                            break;
                    }
                }

                cuiWindowReferenceType current = new cuiWindowReferenceType( parent, path.Value, name, prefix );
                
                if ( path.Value != string.Empty ) {
                    cuiLayoutReader_XML reader = new cuiLayoutReader_XML(  );
                    // The path is tried first as a Unity resource. Only if that yields no
                    // TextAsset is it tried as a file path, which throws if the file cannot be
                    // read.
                    TextAsset res = Resources.Load( path.Value ) as TextAsset;
                    
                    if ( res != null ) {
                        reader.loadValue( res.text, null );
                    }
                    else {
                        reader.loadFromPath( path.Value, null );
                    }

                    if ( reader.getTopWindowDataType() == null ) {
                        // Logs the path when the referenced layout produced no root, and that null
                        // is still passed on.
                        Debug.Log( path );
                    }

                    current.setDerefWindowDataType( reader.getTopWindowDataType() );

                    // A reference with an empty path is never attached or made the root, although
                    // its child elements are still read into it.
                    if ( parent != null ) {
                        parent.children.Add( current );
                    }
                    else {
                        topWindowDataType = current;
                    }
                }


                cuiWindowDataType childParent = current;
                if (current == null) childParent = parent;

                XmlNodeList childNodes = node.ChildNodes;
                
                foreach (XmlNode child in childNodes) {
                    if (child.Name == "wdt-attr") {
                        current.attributes.Add( cuiFactory.makeAttr( child.Attributes[ "key" ].Value, child.InnerText ) );
                    }
                    else if ( child.Name == "wdt-replace" ) {
                        string attr;
                        string window = child.Attributes[ "window" ].Value;
                        attr = child.Attributes[ "attr" ].Value;
                        
                        // Records a replacement for the attribute named attr in the window named
                        // window, with the element text as its value. If either attribute is
                        // missing, .Value throws.
                        current.addReplaceAttribute( new cuiAttribute_Replacement( window, attr, child.InnerText ) );
                    }
                    else if ( child.Name == "wdt-add" ) {
                        string window;
                        string[] windowArr;
                        string name_child;

                        dtText innerValue = dtText.makeText(string.Empty, string.Empty);

                        window = child.Attributes[ "window" ].Value;
                        // The window attribute is a colon-separated path. For "panel:ok",
                        // getNearestWDT first finds "panel" starting from this reference, then
                        // "ok" starting from that result, and the added reference goes under the
                        // final match.
                        windowArr = window.Split( ':' );

                        name_child = child.Attributes[ "child" ].Value;
                        innerValue.RawValue = child.InnerText;
                        
                        cuiWindowDataType addWDT = cuiWindowDataType.getNearestWDT( windowArr[ 0 ], current );

                        for ( int i = 1 ; i < windowArr.Length ; i++ ) {
                            addWDT = cuiWindowDataType.getNearestWDT( windowArr[ i ], addWDT );
                        }

                        // The added reference reuses this element's prefix and takes its path from
                        // the element text.
                        cuiWindowReferenceType addRef = new cuiWindowReferenceType( addWDT, innerValue.Value, name_child, prefix );
                        
                        // Loading and attaching the added reference depend on the enclosing
                        // reference's path being non-empty, the same test made earlier.
                        if (  path.Value != string.Empty ) {
                            cuiLayoutReader_XML reader = new cuiLayoutReader_XML(  );
                            TextAsset res = Resources.Load( innerValue.Value ) as TextAsset;

                            if ( res != null ) {
                                reader.loadValue( res.text, null );
                            }
                            else {
                                reader.loadFromPath( innerValue.Value, null );
                            }

                            addRef.setDerefWindowDataType( reader.getTopWindowDataType() );
                            addWDT.children.Add( addRef );
                        }
                    }
                    else {
                        // Other children, such as nested wdt elements, are read with the reference
                        // node as their parent.
                        read(child, childParent );
                    }
                }
            }
        }

        /// <summary>
        /// Searches below parent for a node with the given name and prefers the shallowest match.
        /// Direct children are scanned first, and only if none matches is each child searched
        /// recursively with depth + 1. A later match replaces an earlier one only when it is
        /// strictly shallower, so ties go to the earliest child. On return, depth is the level of
        /// the match or -1 if there is none: starting from 0, a child match gives 0 and a
        /// grandchild match gives 1.
        /// </summary>
        protected cuiWindowDataType findClosestChild ( string name, cuiWindowDataType parent, ref int depth ) {
            cuiWindowDataType closest = null;
            int closestDepth = -1;

            foreach ( cuiWindowDataType wdt in parent.children ) {
                if ( wdt.Name == name ) {
                    closest = wdt;
                    closestDepth = depth;
                    break;
                }
            }

            //didn't find it on the first level
            if ( closest == null ) {
                foreach ( cuiWindowDataType wdt in parent.children ) {
                    int curDepth = depth + 1;
                    cuiWindowDataType wdt2 = findClosestChild( name, wdt, ref curDepth );

                    if ( wdt2 != null ) {
                        if ( closestDepth == -1 ) {
                            closest = wdt2;
                            closestDepth = curDepth;
                        }
                        else {
                            if ( curDepth < closestDepth ) {
                                closest = wdt2;
                                closestDepth = curDepth;
                            }
                            else {
                                //less close
                            }
                        }
                    }
                }

            }

            depth = closestDepth;
            return closest;
        }


        /// <summary>
        /// A styler read with no parent is built but not kept. Only the type and name attributes
        /// and wdt-attr children are used, and other children are not recursed into.
        /// </summary>
        protected void readWDTStyler( XmlNode node, cuiWindowDataType parent ) {
            if ( node.Name == "wdt-styler" ) {
                cuiStylerDataType styler = new cuiStylerDataType();
                
                if ( parent != null ) {
                    parent.stylers.Add( styler );
                }
                
                XmlAttributeCollection attributes = node.Attributes;
                foreach ( XmlAttribute attribute in attributes ) {
                    switch ( attribute.Name ) {
                        case "type":
                            styler.type = attribute.Value;
                            break;
                        case "name":
                            styler.name = attribute.Value;
                            break;                           
                    }
                }

                XmlNodeList childNodes = node.ChildNodes;

                foreach ( XmlNode childNode in childNodes ) {
                    if ( childNode.Name == "wdt-attr" ) {
                        // The key is the element's first attribute, whatever its name, unlike
                        // readWDT, which looks up "key". A wdt-attr with no attributes throws.
                        styler.attributes.Add( cuiFactory.makeAttr( childNode.Attributes[ 0 ].Value, childNode.InnerText ) );
                    }
                }
            }
        }
        
        /// <summary>
        /// Prepends prefix to the name of wdt and of every node below it, depth first. Running it
        /// twice on the same tree adds the prefix twice.
        /// </summary>
        private void applyNamePrefix( cuiWindowDataType wdt, string prefix) {
            wdt.Name = prefix + wdt.Name;
            foreach (cuiWindowDataType child in wdt.children) {
                this.applyNamePrefix(child, prefix);
            }
        
        }

    }

}
