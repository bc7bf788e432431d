/*
 * Forwards events to a web database through a background writer thread. Either constructor sets
 * the connection; the URL form builds one and starts a guest login at once. The first event starts
 * the threaded writer, and every event is queued as a form-encoded string tagged with the current
 * SessionID.
 */
using System;
using UnityEngine;

namespace Castle
{
	public class cmWriter_WebDb : cmWriter
	{
		
		private cmWebConnectionInterface connection;
		private cmThreadedWebWriter write;

		public cmWriter_WebDb (string url, string applicationID = "none", string database="castle")
		{
			connection = cmWebConnection_ResearchAPI.makeWebConnection(url, applicationID, database);
			connection.startAuthenication("guest","guest");
		}

		public cmWriter_WebDb (cmWebConnectionInterface connection)
		{
			this.connection = connection;
		}


		public void onNewEvent(cmEvent ev)
		{
			if(write == null)
			{
				write = cmThreadedWebWriter.makeThreadedWebWriter(connection,"/addMetric.php");
				write.startThread();
				write.addEvent(composeMessage(ev,SessionLogManager.SessionID));
			}
			else
			{
				write.addEvent(composeMessage(ev,SessionLogManager.SessionID));
			}

		}
		
		
		
		public void onShutdown()
		{
			if(write != null)
			{
				write.stopThread();
			}
		}
		
		private static string composeMessage(cmEvent ev, string sessionID)
		{
			string msg = "sessionID="+sessionID;
			msg	+= "&time="+ev.SafeTime;
			msg	+= "&priority="+ev.SafePriority;
			msg	+= "&id="+ev.SafeID;
			msg	+= "&type="+ev.SafeType;
			msg	+= "&description="+ev.SafeDescription;
			msg	+= "&value="+ev.SafeValue;
			msg	+= "&class="+ev.SafeClass;
			// Only spaces are escaped: a description of "left click" is sent as
			// "description=left%20click".
			msg = msg.Replace(" ","%20");
			return msg;
		}
		


	}
}
