using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Castle
{
	/// <summary>
	/// Session log reader_ C sharp XM.
	/// A reader that reads in saved game data using the .NET XMLReader.
	/// </summary>
	public class SessionLogReader_CSharpXML : SessionLogReader, SessionLogReader_Local
	{
		
		/// <summary>
		/// The parsed session list.
		/// </summary>
		private List<SessionLogData> list;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SessionLogReader_CSharpXML"/> class.
		/// </summary>
		public SessionLogReader_CSharpXML ()
		{
		}
		
		 /// <summary>
		 /// Read this instance.
		 /// </summary>
		 /// <returns>
		 /// A <see cref="System.Boolean"/>
		 /// </returns>
		public bool read()
		{
			return (list != null);
		}
		
		/// <summary>
		/// Gets the session log data.
		/// </summary>
		/// <returns>
		/// a list of session lists.
		/// </returns>
		public List<SessionLogData> getSessionLogData()
		{
			return list;
		}
		
		/// <summary>
		/// Loads from path.
		/// </summary>
		/// <param name='path'>
		/// Path.
		/// </param>
		public void loadFromPath(string path)
		{	
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try{
				xmlDoc.Load(path);
				
				list = this.parseXML(xmlDoc);
			}
			catch(Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
			}

		}
		
		

		
		/// <summary>
		/// Loads the value.
		/// </summary>
		/// <param name='xmlString'>
		/// A <see cref="System.String"/>
		/// </param>
		public void loadValue(string xmlString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(xmlString);
			
			
			list = this.parseXML(xmlDoc);
		}
		
		
		
		/// <summary>
		/// Parses the XML.
		/// </summary>
		protected List<SessionLogData> parseXML(XmlDocument xmlDoc)
		{	
			
			List<SessionLogData> sList = new List<SessionLogData>();
			
			// get a list of element with the tag castlesession
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("castlesession");
			
			if(nodeList.Count != 1)
			{
				// we've found a situation where this source document isn't acceptable
				return null;
			}
			
			// go through the list of sldata
			XmlNodeList session_list_data_list = xmlDoc.GetElementsByTagName("sld");
			foreach(XmlNode no in session_list_data_list)
			{
				sList.Add(this.readSLD(no));	
			}
			
			
			
			return sList;
		}
		
		/// <summary>
		/// Reads the SLD.
		/// </summary>
		/// <returns>
		/// The SLD.
		/// </returns>
		/// <param name='node'>
		/// Node.
		/// </param>
		protected SessionLogData readSLD(XmlNode node)
		{
			SessionLogData data = new SessionLogData();
			
			XmlAttributeCollection attributeList = node.Attributes;
			foreach(XmlAttribute attrib in attributeList)
			{
				switch(attrib.Name)
				{
				case "name":
				{
					data.sessionLogUID = attrib.Value;
				}break;
					
				}
			}
			
			// check to see if the data exists
			foreach(XmlNode childNode in node.ChildNodes)
			{
				if(childNode.Name == "sdl-data")
				{
					string key = String.Empty;
					
					foreach(XmlAttribute attrib in childNode.Attributes)
					{
						switch(attrib.Name)
						{
						case "key":
						{
							key = attrib.Value;
						}break;
						}
					}
					
					
					data.data.Add(key,childNode.InnerText);
					
				}
				
			}
			
			return data;
		}
	}
}
