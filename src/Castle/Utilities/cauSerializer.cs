/*
 * Static helpers that turn objects into XML and back using XmlSerializer, with extra known types
 * passed in for derived members. Objects can go to and from an XmlNode, a string, a file on disk
 * or a Unity Resources text asset; the file and resource paths build on the node and string forms.
 * Missing input returns default(T), and the file and resource loaders log errors rather than
 * throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Castle.Utilities
{
	public static class cauSerializer
	{

		public static XmlNode serialize<T>(T obj, List<Type> knownTypes = null)
		{
			XmlSerializer xs = null;
			if(knownTypes == null) {
				xs = new XmlSerializer(typeof(T));
			} else {
				xs = new XmlSerializer(typeof(T), knownTypes.ToArray());
			}
			XmlDocument doc = new XmlDocument();
			// A writer from the document's navigator adds the serialized nodes straight into doc,
			// with no text round trip.
			XmlWriter xwriter = doc.CreateNavigator().AppendChild();
			xs.Serialize (xwriter, obj);
			xwriter.Flush ();
			xwriter.Close ();
			// The serialized object is the document's first child node, still owned by doc, which
			// serializeToFile relies on.
			return doc.ChildNodes [0];
		}
		
		public static T deserialize <T> (XmlNode node, List<Type> knownTypes = null)
		{
			T obj = default(T);
			XmlSerializer xs = null;
			if(knownTypes == null) {
				xs = new XmlSerializer(typeof(T));
			} else {
				xs = new XmlSerializer(typeof(T), knownTypes.ToArray());
			}
			XmlReader xreader = new XmlNodeReader (node);
			// Returns default(T) when the node's root element is not one the serializer expects.
			if (xs.CanDeserialize (xreader)) {
				obj = (T)xs.Deserialize (xreader);
			}
			return obj;
		}

		public static string serializeString<T>(T value, List<Type> knownTypes = null) {
			if(value == null) {
				return null;
			}

			XmlSerializer serializer = null;
			if(knownTypes == null) {
				serializer = new XmlSerializer(typeof(T));
			} else {
				serializer = new XmlSerializer(typeof(T), knownTypes.ToArray());
			}

			XmlWriterSettings settings = new XmlWriterSettings();
			// UTF-16 matches the encoding of a .NET string, so the declaration written into the
			// result names the right encoding.
			settings.Encoding = new UnicodeEncoding(false, false); // no BOM in a .NET string
			settings.Indent = false;
			settings.OmitXmlDeclaration = false;
			
			using(StringWriter textWriter = new StringWriter()) {
				// The XmlWriter must be disposed before textWriter is read so all buffered output
				// is flushed into it.
				using(XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings)) {
					serializer.Serialize(xmlWriter, value);
				}
				return textWriter.ToString();
			}
		}

		public static T deserializeString<T>(string xml, List<Type> knownTypes = null) {
			// Null or empty input gives default(T); malformed XML throws from Deserialize.
			if(string.IsNullOrEmpty(xml)) {
				return default(T);
			}
			
			XmlSerializer serializer = null;
			if(knownTypes == null) {
				serializer = new XmlSerializer(typeof(T));
			} else {
				serializer = new XmlSerializer(typeof(T), knownTypes.ToArray());
			}
			
			XmlReaderSettings settings = new XmlReaderSettings();
			// No settings need modifying here
			
			using(StringReader textReader = new StringReader(xml)) {
				using(XmlReader xmlReader = XmlReader.Create(textReader, settings)) {
					return (T) serializer.Deserialize(xmlReader);
				}
			}
		}


		public static void serializeToFile <T> (T obj, string path, List<Type> knownTypes = null)
		{
			XmlNode node = serialize<T> (obj, knownTypes);
			// Saves the whole owning document, not just the node.
			node.OwnerDocument.Save (path);
		}
		
		public static T deserializeFromFile <T> (string path, List<Type> knownTypes = null)
		{
			if (System.IO.File.Exists (path)) {
				try {
					System.IO.StreamReader sr = new System.IO.StreamReader (path);
					XmlDocument doc = new XmlDocument ();
					// With no resolver, external DTDs and entities referenced by the file are not
					// fetched.
					doc.XmlResolver = null;
					doc.Load (sr);
					T rtrnVal = deserialize<T> (doc.DocumentElement, knownTypes);
					sr.Close ();
					return rtrnVal;
				}
				catch (Exception e) {
					// Load or parse failures are logged and default(T) is returned.
					Debug.LogError ("Error Loading: " + e.Message);
				}
			}
			return default(T);
		}

		public static T deserializeFromResources <T> (string path, List<Type> knownTypes = null)
		{
			string ext = System.IO.Path.GetExtension (path);
			// Resources.Load takes paths without an extension, so "Data/levels.xml" becomes
			// "Data/levels".
			if (ext != String.Empty) { //truncate .ext
				path = path.Remove (path.Length - ext.Length);
			}

			TextAsset thing = Resources.Load(path) as TextAsset;
			if(thing != null) {
				return deserializeString<T> (thing.text, knownTypes);
			}
			Debug.LogError ("Could not deserializeFromResources. No file at Path: " + path);
			return default(T);
		}
	}
}
