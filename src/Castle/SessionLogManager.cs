using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace Castle
{	
	/// <summary>
	/// 
	/// How this class is to be used
	/// 
	/// SessionLogManager is a singleton.
	/// 
	/// Whenever you want an object's state to be saved, call
	/// SessionLogManager.register(AnySessionLogImplementingObject)
	/// 
	/// The object will then get added to the manager and when you want to save it you can call
	/// SaveSession. LoadSession hands the saved data back to each registered object.
	/// 
	/// </summary>

	public class SessionLogManager : SessionLog
	{	
		

		protected static SessionLogManager mgr = null;

		public static SessionLogManager get()
		{
			if(mgr == null)
			{
				mgr = new SessionLogManager();
				mgr.DefaultSavePath = Application.persistentDataPath;
				mgr.registerSessionLog();
			}
			return mgr;
		}


		public string DefaultSavePath{
			set{
					defaultSavePath = value;
					Debug.Log("Session Default Save Path: "+value);
				}
		}

		public string DefaultSessionSavePath{
			get{ return Path.Combine(defaultSavePath,"session.save"); }
		}

		public string DefaultLayoutSavePath{
			get{ return Path.Combine(defaultSavePath,"layout.save"); }
		}

		public string DefaultDTSavePath{
			get{ return Path.Combine(defaultSavePath,"text.save"); }
		}

		public dtManager DTMgr
		{
			set{
				dtMgr = value;
			}
		}
		
		public cuiWindowManager CUIMgr
		{
			set{
				cuiMgr = value;
			}
		}
		
		protected cuiWindowManager cuiMgr;
		private bool active = false;

		private string sessionID = "None";
		public static string SessionID{
			get{
					SessionLogManager.get();
					return mgr.sessionID;
				}
			set{
					SessionLogManager.get();
					mgr.sessionID = value;
				}
		}
		
		/// <summary>
		/// Register the specified log.
		/// </summary>
		/// <returns>
		/// The register.
		/// </returns>
		/// <param name='log'>
		/// Log.
		/// </param>
		public static void register(SessionLog log)
		{
			SessionLogManager.get();
			mgr.logList.Add(log);
		}
		
		
		/// <summary>
		/// Deregisters.
		/// </summary>
		/// <param name='log'>
		/// Log.
		/// </param>
		public static void deregister(SessionLog log)
		{
			SessionLogManager.get();
			mgr.logList.Remove(log);
		}
		
		/// <summary>
		/// Deregisters all.
		/// </summary>
		public static void deregisterAll()
		{
			SessionLogManager.get() ;
			mgr.logList.Clear();
		}

		/// <summary>
		/// Collects all data from the SessionLog registered.
		/// </summary>
		/// <returns>
		/// The session data.
		/// </returns>
		public static List<SessionLogData> collectSessionData()
		{
			SessionLogManager.get();
			List<SessionLogData> list = new List<SessionLogData>();
			foreach(SessionLog log in mgr.logList)
			{
				list.Add(log.getSessionData());
			}
			
			return list;
		}
		
		/// <summary>
		/// Distributes the session data.
		/// </summary>
		/// <param name='list'>
		/// List.
		/// </param>
		public static void distributeSessionData(List<SessionLogData> list)
		{
			SessionLogManager.get();
			foreach ( SessionLogData sld in list )
			{
				foreach(SessionLog log in mgr.logList)
				{
					try
					{
						if(log.getSessionLogUID() == sld.sessionLogUID)
						{
							log.setSessionData(sld);
						}
					}
					catch(KeyNotFoundException e)
					{
					}
				}
				
			}
		}
		
		/// <summary>
		/// Saves the session to the default directory.
		/// </summary>
		public static void SaveSession()
		{
			SessionLogManager.get() ;

			Debug.Log("SessionManager.SaveSession:" + mgr.DefaultSessionSavePath);

			if(mgr.defaultSavePath == string.Empty)
			{
				return;
			}
			
			if(mgr.active)
			{
				return;
			}
			
			mgr.active = true;
			
			try
			{
				if(!Directory.Exists(mgr.defaultSavePath))
				{
					Directory.CreateDirectory(mgr.defaultSavePath);
				}

				if(Directory.Exists(mgr.defaultSavePath))
				{
					SessionLogWriter_CSharpXML slwriter = new SessionLogWriter_CSharpXML();
					slwriter.write(SessionLogManager.collectSessionData());
					slwriter.saveToPath(mgr.DefaultSessionSavePath);
				}
			}
			catch(Exception e)
			{
            	Castle.cmManager.AddEvent(Castle.cmEvent.makeEvent("Error.SessionLogManager.defaultSaveAllSession", 
			            		Castle.cmEvent.EventClass.APP_ERROR,
			            		Castle.cmEvent.EventPriority.HIGH,
			            		Castle.cmEvent.EventInstance.INSTANCE,
			            		string.Empty,
                        		string.Format("Error Saving Session at [{0}]. Exception Message: [{1}] ",mgr.defaultSavePath,e.Message),
				            	Castle.cmEvent.EventAccess.PRIVATE));
			}
			
			mgr.active = false;
		}
		
		
		/// <summary>
		/// Saves the session.
		/// </summary>
		public static void defaultSaveAllSession()
		{
			SessionLogManager.get() ;
			
			if(mgr.defaultSavePath == string.Empty)
			{
				return;
			}
			
			if(mgr.active)
			{
				return;
			}
			
			mgr.active = true;

			try
			{
				if(!Directory.Exists(mgr.defaultSavePath))
				{
					Directory.CreateDirectory(mgr.defaultSavePath);
				}
				
				if(Directory.Exists(mgr.defaultSavePath))
				{
					SessionLogWriter_CSharpXML slwriter = new SessionLogWriter_CSharpXML();
					slwriter.write(SessionLogManager.collectSessionData());
					slwriter.saveToPath(mgr.DefaultSessionSavePath);
					
					
					cuiLayoutWriter_XML writer = new cuiLayoutWriter_XML();
					writer.write(mgr.cuiMgr.getTopWindow().getWindowData());
					writer.saveToPath(mgr.DefaultLayoutSavePath);
					
					dtWriter_CSharpXML dtWriter = new dtWriter_CSharpXML();
					dtWriter.addText(mgr.dtMgr.getAllText());
					dtWriter.saveToPath(mgr.DefaultDTSavePath);
				}
			}
			catch(Exception e)
			{
            	Castle.cmManager.AddEvent(Castle.cmEvent.makeEvent("Error.SessionLogManager.defaultSaveAllSession", 
			            		Castle.cmEvent.EventClass.APP_ERROR,
			            		Castle.cmEvent.EventPriority.HIGH,
			            		Castle.cmEvent.EventInstance.INSTANCE,
			            		string.Empty,
                        		string.Format("Error Saving Session at [{0}]. Exception Message: [{1}] ",mgr.defaultSavePath,e.Message),
				            	Castle.cmEvent.EventAccess.PRIVATE));
			}
			
			mgr.active = false;
		}
		
		/// <summary>
		/// Loads the session at a default location
		/// </summary>
		public static void LoadSession()
		{
			SessionLogManager.get() ;

			Debug.Log("SessionManager.LoadSession:" + mgr.DefaultSessionSavePath);
			
			if(mgr.active)
			{
				return;
			}
			
			mgr.active = true;


			SessionLogReader_CSharpXML reader = new SessionLogReader_CSharpXML();
			reader.loadFromPath(mgr.DefaultSessionSavePath);
			if(reader.read())
			{
				SessionLogManager.distributeSessionData(reader.getSessionLogData());
			}
			else
			{
				Debug.LogWarning("SessionManager.LoadSession session cannot be read");
			}
			
			mgr.active = false;
		}
		
		/// <summary>
		/// Loads the all session.
		/// Tries to load the significant pieces of the game
		/// 
		/// We are going to assume that the SessionManager class is a singleton
		/// </summary>
		public static void defaultLoadAllSession()
		{
			SessionLogManager.get() ;
			
			if(mgr.active)
			{
				return;
			}
			
			mgr.active = true;
			
			if(mgr.cuiMgr != null)
			{
				mgr.dtMgr.loadSourceFromPath(mgr.DefaultDTSavePath);				
				cuiLayoutReader_XML reader = new cuiLayoutReader_XML();
				SessionLogReader_CSharpXML slreader = new SessionLogReader_CSharpXML();

				reader.loadFromPath(mgr.DefaultLayoutSavePath,null);
				slreader.loadFromPath(mgr.DefaultSessionSavePath);
				
				mgr.cuiMgr.getTopWindow().mergeWindowData(reader.getTopWindowDataType());
				
				if(slreader.read())
				{
					SessionLogManager.distributeSessionData(slreader.getSessionLogData());
				}
			}
			
			mgr.active = false;
		}
		
		/// <summary>
		/// Does the default save exist.
		/// </summary>
		/// <returns>
		/// The default save exist.
		/// </returns>
		public static bool doesDefaultSaveExist()
		{
			SessionLogManager.get() ;
			
			return 
				File.Exists(Path.Combine(mgr.defaultSavePath,"session.save"))
					&& File.Exists(Path.Combine(mgr.defaultSavePath,"layout.save"))
					&& File.Exists(Path.Combine(mgr.defaultSavePath,"text.save"));
		}
		
		protected string defaultSavePath = string.Empty;
		
		public void registerSessionLog()
		{
			register(this);
		}
		
		
		protected List<SessionLog> logList = new List<SessionLog>();
		
		protected dtManager dtMgr = dtManager.getDTManager();


		public string getSessionLogUID()
		{
			return "SessionLogManager";
		}
		
		public SessionLogData getSessionData()
		{
			SessionLogData log = new SessionLogData(this);
			
			log.data["SessionID"] = sessionID;

			return log;
		}
		
		
		public void setSessionData(SessionLogData data)
		{
			sessionID = data.data["SessionID"];
		}


	}
}
