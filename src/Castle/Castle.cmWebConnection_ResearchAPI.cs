/*
 * Wraps a cmWebConnection_DotNet and forwards authentication, session, proxy and URL members to
 * it. It also acts as a cmWriter, registered with cmManager at construction. Once the wrapped
 * connection reports successful authentication, each event is formatted with the current session
 * ID and passed to a writer created on first use for "/addMetric.php"; events that arrive earlier
 * are dropped. The event subscriptions are forwarded as well, so handlers attach directly to the
 * wrapped connection and receive it, not this wrapper, as sender.
 */
using Castle;

using System;
using System.Collections.Generic;

/// <summary>
/// cmWebConnection using the ResearchAPI.
/// </summary>
namespace Castle
{
	public class cmWebConnection_ResearchAPI : cmWebConnectionInterface, cmWriter
	{
		private string authenticationMessage = string.Empty;
		
		private cmWebConnectionState authenticationStatus = cmWebConnectionState.ATTEMPT_AUTH;
		
		/// <summary>
		/// Created by onNewEvent after authentication succeeds; it stays null until then, which is
		/// why onShutdown checks it.
		/// </summary>
		private cmThreadedWebWriter write;
		
		/// <summary>
		/// The wrapped connection; authentication state and network calls all come from it.
		/// </summary>
		private cmWebConnectionInterface inst;
		
		
		private string url = string.Empty;
		
		public cmWebConnection_ResearchAPI(string url, string applicationID = "none", string database = "castle")
		{
			this.inst = cmWebConnection_DotNet.makeWebConnection(url, applicationID, database);
			this.url = url;
			// Registers for event callbacks at construction, before any login, so events logged
			// before authentication reach onNewEvent and are discarded there.
			cmManager.get ().addWriter(this);
		}
		
		public event AuthenticationDelegate onAuthentication { add { inst.onAuthentication += value; } remove { inst.onAuthentication -= value; } }
		public event AssignmentDelegate onAssignmentRequestReply { add { inst.onAssignmentRequestReply += value; } remove { inst.onAssignmentRequestReply -= value; } }
		
		public static cmWebConnectionInterface makeWebConnection (string url, string applicationID = "none", string database = "castle")
		{
			return new cmWebConnection_ResearchAPI (url, applicationID, database);
		}
		
		public string Database
		{
			get
			{
				return inst.Database;
			}
		}
		
		public string URL
		{
			get
			{
				return this.url;
			}
		}
		
		public bool AuthenticationDone
		{
			get
			{
				return inst.AuthenticationDone;
			}
		}
		
		public bool AuthenticationSuccess
		{
			get
			{
				return inst.AuthenticationSuccess;
			}
		}
		
		public cmWebConnectionState AuthenticationStatus
		{
			get
			{
				if (this.AuthenticationDone)
				{
					return inst.AuthenticationStatus;
				}
				return cmWebConnectionState.ATTEMPT_AUTH;
			}
		}
		
		public string AuthenticationMessage
		{
			get
			{
				// Not assigned in this class, so this stays empty regardless of the wrapped
				// connection's message.
				return this.authenticationMessage;
			}
		}
		
		public bool FailedToConnect
		{
			get
			{
				return inst.FailedToConnect;
			}
		}
		
		public string URLServer
		{
			get
			{
				return inst.URLServer;
			}
		}
		
		public string AuthURL
		{
			get
			{
				return inst.AuthURL;
			}
		}
		
		public string AssignmentURL
		{
			get
			{
				return inst.AssignmentURL;
			}
		}
		
		public string MetricURL
		{
			get
			{
				return inst.MetricURL;
			}
		}
		
		public string ForgotPasswordURL
		{
			get
			{
				return inst.ForgotPasswordURL;
			}
		}
		
		public string ApplicationID
		{
			get
			{
				return this.inst.ApplicationID;
			}
		}
		
		public string AssignmentID
		{
			get
			{
				return this.inst.AssignmentID;
			}
		}
		
		public string SessionToken
		{
			get
			{
				return this.inst.SessionToken;
			}
		}
		
		public void startAuthenication(string username, string password)
		{
			inst.startAuthenication(username,password);
		}
		
		public string ProxyServer
		{
			get
			{
				return inst.ProxyServer;
			}
			set
			{
				inst.ProxyServer = value;
			}
		}
		
		public void requestAssignmentID()
		{
			inst.requestAssignmentID();
		}
		
		public void assignAssignmentID(string id)
		{
			inst.assignAssignmentID(id);
		}
		
		public bool sendURL(string page, string param, out string responseStr, out string status)
		{
			// Both out values are set first because C# requires it; the wrapped call then
			// overwrites them.
			responseStr = string.Empty;
			status = string.Empty;
			return inst.sendURL(page,param,out responseStr,out status);
		}
		
		public string LastError
		{
			get
			{
				return string.Empty;
			}
		}
		
		public void onNewEvent(cmEvent ev)
		{
			// Events are discarded, not queued, while authentication is pending or has failed.
			if(this.AuthenticationSuccess == true)
			{
				if(this.write == null)
				{
					// Passes this wrapper as the connection with a relative page path, and starts
					// the writer before adding the first event.
					this.write = cmThreadedWebWriter.makeThreadedWebWriter(this,"/addMetric.php",string.Empty);
					this.write.startThread();
					this.write.addEvent(composeMessage(ev,SessionLogManager.SessionID));
				}
				else
				{
					this.write.addEvent(composeMessage(ev,SessionLogManager.SessionID));
				}
			}
		}
		
		public void onNewEventList(List<cmEvent> ev)
		{
			// Forwards events one at a time, so each is checked against authentication separately.
			foreach (cmEvent next in ev)
			{
				this.onNewEvent(next);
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
			// For session "s1", time 5 and description "a b", the result starts
			// "sessionID=s1&time=5&" and contains "&description=a%20b"; appending string.Empty has
			// no effect.
			string toReturn = "sessionID=" + sessionID + string.Empty;
				   toReturn+= "&time=" + ev.SafeTime + string.Empty;
				   toReturn+= "&priority="   + ev.SafePriority + string.Empty;
				   toReturn+= "&id="   + ev.SafeID + string.Empty;
				   toReturn+= "&type=" + ev.SafeType + string.Empty;
				   toReturn+= "&description=" + ev.SafeDescription + string.Empty;
				   toReturn+= "&value=" + ev.SafeValue + string.Empty;
				   toReturn+= "&class=" + ev.SafeClass + string.Empty;
			
			// Only spaces are percent-encoded here; any other escaping depends on the Safe*
			// values.
			toReturn = toReturn.Replace(" ","%20");
			return toReturn;
		}
	}
}
