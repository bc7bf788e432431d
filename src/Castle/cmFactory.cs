/*
 * Finds a server.conf file, loads it, and builds a web connection that matches the configured
 * server type; unmake does the reverse for the SABLE and research connections. searchPaths checks
 * candidates in this order: the application data folder, the persistent data folder, the
 * system-wide folder and the system per-application folder. It returns the first path that exists,
 * after expanding environment variables such as %SystemDrive%.
 */
using System;
using System.IO;

using UnityEngine;

namespace Castle
{
	public class cmFactory
	{
		public cmFactory ()
		{
		}
		
		/// <summary>
		/// Returns true only when a file was found and Read produced an object. A file whose XML
		/// does not match the type leaves config null, so the result is false.
		/// </summary>
		public static bool tryFindConfiguration( string applicationName, out cmConfiguration config)
		{
			config = null;
			
			string filepath = searchPaths( new string[] 
				                              {getAppDataLocation(),
					                           getLocalAppDataLocation(),
					                           getSystemDataLocation(),
					                           getSystemAppDataLocation(applicationName)} );
			if( filepath != string.Empty)
			{
				Debug.Log("cmFactory.tryFindConfiguration - found at "+filepath);
				if(System.IO.File.Exists(filepath))
				{
					cmConfiguration.Read( filepath, out config);
				}
			}
			else
			{
				Debug.Log("cmFactory.tryFindConfiguration - no server.conf found in: \n"+
					getAppDataLocation()+"\n"+
					getLocalAppDataLocation()+"\n"+
					getSystemDataLocation()+"\n"+
					getSystemAppDataLocation(applicationName));
			}
			
			return config != null;
		}
		/// <summary>
		/// RESEARCH and SABLE connections are built from single URLs and then given the proxy;
		/// SABLEv2 gets the whole configuration. Any other value returns null, which callers must
		/// check.
		/// </summary>
		public static cmWebConnectionInterface make(string applicationName, cmConfiguration config)
		{
			cmWebConnectionInterface web = null; 
			switch(config.Server)
			{
				case cmConfiguration.ServerType.RESEARCH:
					web = cmWebConnection_ResearchAPI.makeWebConnection(config.ServerURL, applicationName, "castle");
					web.ProxyServer = config.ProxyURL;
					break;
					
				case cmConfiguration.ServerType.SABLE:
					web = cmWebConnection_SableAPI.makeWebConnection( config.AuthenticationURL, config.AssignmentURL, 
						                                              config.MetricURL, config.ForgotPasswordURL, applicationName);
					web.ProxyServer = config.ProxyURL;
					break;
				case cmConfiguration.ServerType.SABLEv2:
					web = new cmWebConnection_SableAPI_v2(config, applicationName);
					break;
				default:
					web = null;
					break;
			}
			return web;
		}
		/// <summary>
		/// Each branch copies only its own fields. A connection matching neither type comes back as
		/// a fresh configuration, with Server at its default and its URLs null.
		/// </summary>
		public static cmConfiguration unmake(cmWebConnectionInterface web)
		{
			cmConfiguration newConfig = new cmConfiguration();
			if( web is cmWebConnection_SableAPI)
			{
				cmWebConnection_SableAPI sable = (cmWebConnection_SableAPI)web;
				newConfig.Server = cmConfiguration.ServerType.SABLE;
				newConfig.AuthenticationURL = sable.AuthURL;
				newConfig.AssignmentURL = sable.AssignmentURL;
				newConfig.MetricURL = sable.MetricURL;
				newConfig.ProxyURL = sable.ProxyServer;
			}
			if( web is cmWebConnection_ResearchAPI)
			{
				cmWebConnection_ResearchAPI resAPI = (cmWebConnection_ResearchAPI)web;
				newConfig.Server = cmConfiguration.ServerType.RESEARCH;
				newConfig.ServerURL = resAPI.URL;
				newConfig.ProxyURL = resAPI.ProxyServer;
			}
			return newConfig;
		}
		/// <summary>
		/// Empty candidates, such as those returned on Linux, expand to empty strings, which
		/// File.Exists reports as missing, so they are skipped.
		/// </summary>
		private static string searchPaths(string[] list)
		{
			foreach(string path in list)
			{
				string expanded = System.Environment.ExpandEnvironmentVariables(path);
				if(System.IO.File.Exists(expanded))
					return expanded;
			}
			return string.Empty;
		}
		/// <summary>
		/// On Windows, major version 5 uses Documents and Settings and anything newer uses Program
		/// Data. Other systems, Linux included, get an empty path. %SystemDrive% is left unexpanded
		/// here for searchPaths to expand.
		/// </summary>
		public static string getSystemAppDataLocation(string applicationName)
		{
		
			string file = string.Empty;
			if(SystemInfo.operatingSystem.Contains("Mac"))
			{
				file = Path.Combine( Path.Combine( "/Library/Application Support/LORRETOR", applicationName), cmConfiguration.CONF_NAME);
			}
			else if(SystemInfo.operatingSystem.Contains("Windows"))
			{
				if(System.Environment.OSVersion.Version.Major == 5)
				{
					file = "%SystemDrive%\\Documents and Settings\\LORRETOR\\"+applicationName+"\\"+cmConfiguration.CONF_NAME;
				}
				else if(System.Environment.OSVersion.Version.Major > 5)
				{
					file = "%SystemDrive%\\Program Data\\LORRETOR\\"+applicationName+"\\"+cmConfiguration.CONF_NAME;
				}
			}
			else if(SystemInfo.operatingSystem.Contains("Linux"))
			{
			}
			
			return file;
		}
		
		/// <summary>
		/// Both Windows branches build the same Documents and Settings path. Non-Mac, non-Windows
		/// systems get an empty string.
		/// </summary>
		public static string getSystemDataLocation()
		{
			string file = string.Empty;
			if(SystemInfo.operatingSystem.Contains("Mac"))
			{
				file = Path.Combine( "/Library/Application Support/LORRETOR", cmConfiguration.CONF_NAME);
			}
			else if(SystemInfo.operatingSystem.Contains("Windows"))
			{
				if(System.Environment.OSVersion.Version.Major == 5)
				{
					file = "%SystemDrive%\\Documents and Settings\\LORRETOR\\"+cmConfiguration.CONF_NAME;
				}
				else if(System.Environment.OSVersion.Version.Major > 5)
				{
					file = "%SystemDrive%\\Documents and Settings\\LORRETOR\\"+cmConfiguration.CONF_NAME;
				}
			}
			else if(SystemInfo.operatingSystem.Contains("Linux"))
			{
			}
			return file;
		}
		/// <summary>
		/// Application.dataPath is Unity's data folder for the running build; persistentDataPath,
		/// used below, is its per-user writable folder.
		/// </summary>
		public static string getAppDataLocation()
		{
			return Path.Combine(Application.dataPath, cmConfiguration.CONF_NAME);
		}
		public static string getLocalAppDataLocation()
		{
			return Path.Combine(Application.persistentDataPath, cmConfiguration.CONF_NAME);
		}
	}
}
