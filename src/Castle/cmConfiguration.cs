/*
 * Holds the chosen server type and its URLs as public fields, and stores them as XML with
 * XmlSerializer. Write serializes a whole object to a path, replacing any existing file. Read
 * returns an object only when the file's root element matches this type; otherwise it returns
 * false and leaves conf null.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace Castle {
	// Configuration parameters
	public class cmConfiguration {
		// Constants
		public const string CONF_NAME = "server.conf";

 		// Enumerators
		public enum ServerType
		{
			/// <summary>
			/// SABLEv2 has value 0, so it is the Server of a new object and of any file that has no
			/// Server element.
			/// </summary>
			SABLEv2,
			SABLE,
			RESEARCH
		};

		// Fields
		public ServerType Server;
		public string ApiVersion;
		public string ServerURL;
		public string AuthenticationURL;
		public string AssignmentURL;
		public string MetricURL;
		public string ForgotPasswordURL;
		public string SaveDataURL;
		public string ProxyURL;
		public string DataSaveURL;
		
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create objects in Read.
		/// </summary>
		public cmConfiguration() {
		}

		public static bool Write(string path, cmConfiguration conf) {
			XmlSerializer serializer = new XmlSerializer(typeof(cmConfiguration));
			TextWriter textWriter = new StreamWriter(path);
			serializer.Serialize(textWriter,conf);
			textWriter.Close();
			return true;
		}
		
		public static bool Read(string path, out cmConfiguration conf) {
			conf = null;
			bool success = false;
			XmlSerializer serializer = new XmlSerializer(typeof(cmConfiguration));
			TextReader textReader = new StreamReader(path);
			XmlTextReader xmlReader = new XmlTextReader(textReader);
			// With no resolver, external DTDs and entities named in the file are not fetched while
			// reading.
			xmlReader.XmlResolver = null;
			if (serializer.CanDeserialize(xmlReader)) {
				conf = (cmConfiguration) serializer.Deserialize(xmlReader);
				success = true;
			}
			textReader.Close();
			return success;
		}
	}
}
