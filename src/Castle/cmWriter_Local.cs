/*
 * Appends each event as one text row to a per-session file on local disk. Construction picks the
 * directory, which is the application data path unless one is given, builds a timestamped file
 * name and writes a header row. Each later event is appended as a row of backtick-quoted fields,
 * led by the current SessionLogManager.SessionID. Failures are reported as high-priority
 * application error events, not thrown.
 */
using UnityEngine;

using System.IO; 

using System; 

namespace Castle
{
	public class cmWriter_Local : cmWriter
	{
		
		private string applicationID;
		/// <summary>
		/// Stays null if init fails before the name is built; File.Exists(null) is false, so
		/// onNewEvent then writes nothing.
		/// </summary>
		private string filePath = null;

		public cmWriter_Local(string applicationID) 
		{
			init(UnityEngine.Application.dataPath, applicationID);
		}

		public cmWriter_Local(string path, string applicationID)
		{
			init(path, applicationID);
		}

		private void init(string path, string applicationID)
		{
			DateTime now = DateTime.Now;

			try
			{
				// Creating the directory first lets the session file be created inside it below.
				if(!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				// file for this session
				filePath = Path.Combine(path,applicationID
				                        + "_" + now.ToString("yyyy-MM-dd HH.mm.ss") + ".session");

				UnityEngine.Debug.Log("cmWriter_Local create: " + filePath);
				
				this.applicationID = applicationID;
				
				
				// The name carries the time to the second (14:05:09 gives "14.05.09"), so a second
				// writer with the same applicationID started in the same second finds the file
				// already there and appends another header row instead of truncating it.
				if (!File.Exists( filePath)) {
					using (StreamWriter writer = File.CreateText(filePath)) {
						writeColumnLabels(writer);
					}
				} else {
					using (StreamWriter writer = new StreamWriter(filePath, true)) {
						writeColumnLabels(writer);
					}
				}
			}
			catch(Exception e)
			{
            	Castle.cmManager.AddEvent(Castle.cmEvent.makeEvent("Error.cmWriter_Local.init", 
			            		Castle.cmEvent.EventClass.APP_ERROR,
			            		Castle.cmEvent.EventPriority.HIGH,
			            		Castle.cmEvent.EventInstance.INSTANCE,
			            		string.Empty,
                        		string.Format("Error Writing Session at [{0}]. Exception Message: [{1}] ",filePath,e.Message),
				            	Castle.cmEvent.EventAccess.PRIVATE));
			}

		}
		
		/// <summary>
		/// Writes eight quoted labels, each followed by a comma, in the same order onNewEvent
		/// writes its fields.
		/// </summary>
		private static void writeColumnLabels(StreamWriter writer)
		{
			string columnLabels = "'sessionID',";
			columnLabels += "'Time',";
			columnLabels	+= "'Priority',";
			columnLabels	+= "'ID',";
			columnLabels	+= "'Type',";
			columnLabels	+= "'Description',";
			columnLabels	+= "'Value',";
			columnLabels	+= "'Class',";
			
			writer.WriteLine(columnLabels);
		}
		


		public void onNewEvent(cmEvent ev)
		{
			try

			{
				// Each event opens the file in append mode and closes it again, so rows reach disk
				// one at a time.
				if (File.Exists(this.filePath))
				{
					using (StreamWriter writer = new StreamWriter(this.filePath, true))
					{
						string cat = "`"+SessionLogManager.SessionID+"`,";
						
						cat += "`" + ev.SafeTime + "`,";
						cat += "`" + ev.SafePriority + "`,";
						cat += "`" + ev.SafeID + "`,";
						cat += "`" + ev.SafeType + "`,";
						cat += "`" + ev.SafeDescription + "`,";
						cat += "`" + ev.SafeValue + "`,";
						
						cat += "`" + ev.SafeClass + "`\n";
						
						writer.WriteLine(cat);
					}
				}
			}
			catch (Exception e)

			{
            	Castle.cmManager.AddEvent(Castle.cmEvent.makeEvent("Error.cmWriter_Local.onNewEvent", 
			            		Castle.cmEvent.EventClass.APP_ERROR,
			            		Castle.cmEvent.EventPriority.HIGH,
			            		Castle.cmEvent.EventInstance.INSTANCE,
			            		string.Empty,
                        		string.Format("Error Writing Session at [{0}]. Exception Message: [{1}] ",filePath,e.Message),
				            	Castle.cmEvent.EventAccess.PRIVATE));

			}

		}
		
		public void onShutdown()
		{
		}

	}
} 
