/*
 * Talks to a JSON service with separate authentication, assignment and metric URLs, and batches
 * logged events before posting them. startAuthenication runs authenticate on a thread, which
 * stores the token, the clock offset and the status. requestAssignmentID fetches an assignment ID
 * on another thread and delivers the reply through the window manager's OnUpdateOnce. As a
 * cmWriter, it adds incoming events to bufferQueue, and a SimpleMainThreadTimer calls sendEvents,
 * which posts the buffered events on a thread and returns them to the queue on failure.
 * requestThread is shared by both request kinds, and sendEvents waits while it is set.
 */
using UnityEngine;

using System;
using System.Net;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Castle.Utilities;
using System.Collections.Generic;
using System.Threading;

namespace Castle
{
	/// <summary>
	/// cmWebConnection_SableAPI
	/// </summary>
	public class cmWebConnection_SableAPI : cmWebConnectionInterface, cmWriter
	{
		private string authenticationMessage = string.Empty;
		
		private bool authenticationSuccess = false;
		private cmWebConnectionState authenticationStatus = cmWebConnectionState.ATTEMPT_AUTH;
		private bool failedToConnect = false;
		
		/// <summary>
		/// Created on the first event; sendEvents and the failure paths of sendEventPacket restart
		/// it while events remain unsent.
		/// </summary>
		protected Castle.Utilities.SimpleMainThreadTimer evTimer;
		/// <summary>
		/// Set only when an assignment reply is applied; until then AssignmentID falls back to
		/// SessionLogManager.SessionID.
		/// </summary>
		private bool requestedAssignmentID = false;
		protected string authURL;
		protected string assignmentURL;
		protected string metricURL;
		protected string forgotPasswordURL;
		protected string applicationID;
		protected string assignmentID;
		protected string database;
		protected string sessionToken;
		private bool lockEventBacklog = false;
		
		protected cmEventQueueBuffer bufferQueue = new cmEventQueueBuffer();
		
		protected string userName;
		/// <summary>
		/// Server time minus local time at login, sent with every metric packet. If the server
		/// clock is 5 seconds ahead of the local one, this holds +5 seconds.
		/// </summary>
		private System.TimeSpan clientTimeSeparation;
			
		protected string proxyServer = string.Empty;
		
		protected List<cmEvent> eventBacklog = new List<cmEvent>();
		/// <summary>
		/// Shared by the assignment request and the event post. Each thread method sets it to null
		/// when it finishes, and sendEvents starts a new post only while it is null.
		/// </summary>
		protected Thread requestThread;
		protected Thread authenticationThread;
		private CookieContainer cookieJar;
		
		/// <summary>
		/// Appended to on each sendURL failure and not cleared in this class, so it keeps the whole
		/// failure history.
		/// </summary>
		public string lastError;
		public string lastResponse;
		
		public cmWebConnection_SableAPI(string authURL, string assignmentURL, string metricURL, string forgotPasswordURL, string applicationID)
		{
			UnityEngine.Debug.LogWarning("cmWebConnection_SableAPI init");
			this.authURL = authURL;
			this.assignmentURL = assignmentURL;
			this.metricURL = metricURL;
			this.forgotPasswordURL = forgotPasswordURL;
			this.applicationID = applicationID;
			
			// Replaces the process-wide certificate callback with the DotNet connection's check,
			// which passes only certificates with no policy errors.
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(cmWebConnection_DotNet.AcceptAllCertifications);
			cmManager.get().addWriter(this);
			
			//make sure there is a session manager.
			SessionLogManager.get();
		}
		
		public event AuthenticationDelegate onAuthentication;
		public event AssignmentDelegate onAssignmentRequestReply;
		
		public static cmWebConnectionInterface makeWebConnection(string authURL, string assignmentURL, string metricURL, string forgotPasswordURL, string applicationID)
		{
			return new cmWebConnection_SableAPI(authURL,assignmentURL,metricURL,forgotPasswordURL,applicationID);
		}
		
		public bool AuthenticationDone
		{
			get
			{
				if (this.authenticationThread != null)
				{
					return !this.authenticationThread.IsAlive;
				}
				return false;
			}
		}
		
		public bool AuthenticationSuccess
		{
			get
			{
				if (this.AuthenticationDone)
				{
					return this.authenticationSuccess;
				}
				return false;
			}
		}
		
		public cmWebConnectionState AuthenticationStatus
		{
			get
			{
				if (this.AuthenticationDone)
				{
					return this.authenticationStatus;
				}
				return cmWebConnectionState.ATTEMPT_AUTH;
			}
		}
		
		public string AuthenticationMessage
		{
			get
			{
				return this.authenticationMessage;
			}
		}
		
		public bool FailedToConnect
		{
			get
			{	return this.failedToConnect;
			}
		}
		
		public string URLServer
		{
			get
			{
				return authURL;
			}
		}
		
		public string Database
		{
			get
			{
				return database;
			}
		}
		
		public void startAuthenication(string username, string password)
		{
			this.authenticationSuccess = false;
			this.userName = username;
			this.authenticationThread = new Thread(authenticate);
			// Username, password and application ID reach the thread as a three-item list, which
			// authenticate reads by index.
			List<string> param = new List<string>();
			param.Add(username);
			param.Add(password);
			param.Add(this.applicationID);
			this.authenticationStatus = cmWebConnectionState.ATTEMPT_AUTH;
			this.authenticationThread.Start(param);
		}
		
		public void requestAssignmentID()
		{
			UnityEngine.Debug.Log("cmWebConnection_SableAPI.getAssignmentID start");
			// Does nothing unless the last attempt finished with AUTH_SUCCESS; in that case no
			// reply event fires either.
			if(this.AuthenticationStatus == cmWebConnectionState.AUTH_SUCCESS)
			{
				// Overwrites requestThread; while this request runs, sendEvents postpones event
				// posts.
				requestThread = new Thread(sendRequestAssignmentID);
				List<string> param = new List<string>();
				param.Add(SessionToken);
				param.Add(ApplicationID);
				requestThread.Start(param);	
			}
		}
		
		public void assignAssignmentID(string id)
		{
			assignmentID = id;
			Castle.SessionLogManager.SessionID = id;
		}
		
		public void onNewEvent(cmEvent ev)
		{
			//add event to queue
			List<cmEvent> toAdd = new List<cmEvent>();
			// A single event is wrapped in a list so that it takes the same queue-and-timer path
			// as a batch.
			toAdd.Add(ev);
			
			onNewEventList(toAdd);
		}
		
		public void onNewEventList(List<cmEvent> ev)
		{
			bufferQueue.addToQueue(ev);
			
			//start timer
			if(evTimer == null)
			{
				// The timer calls sendEvents; it is created once and later restarted, not
				// recreated.
				evTimer = new SimpleMainThreadTimer(3000.0f, new Castle.Defines.OnWindowUpdate(this.sendEvents));
			}
			// Starting the timer only when it is stopped keeps one pending tick, however many
			// events arrive before it fires.
			if(evTimer.isRunning() == false)
			{
				UnityEngine.Debug.Log ("cmWebConnection_SableAPI.onNewEventList start send timer");
				evTimer.start ();
			}
		}
		
		protected void sendEvents()
		{
			UnityEngine.Debug.Log ("cmWebConnection_SableAPI.sendEvents");
			
			// Before authentication succeeds this returns without sending or restarting the timer,
			// and the events stay queued.
			if(AuthenticationSuccess == true)
			{
				if(requestThread == null)
				{
					UnityEngine.Debug.Log ("cmWebConnection_SableAPI.sendEvents ready to swap evList");
					// Fills the buffer that sendEventPacket reads with getBuffer and later clears
					// or returns to the queue.
					bufferQueue.addToBuffer();
					
					
					UnityEngine.Debug.Log ("cmWebConnection_SableAPI.sendEvents done swap evList");
					requestThread = new Thread(sendEventPacket);
					// Start(null) matches the parameterized delegate; sendEventPacket ignores its
					// argument.
					requestThread.Start(null);
				}
				else
				{
					UnityEngine.Debug.Log ("cmWebConnection_SableAPI.sendEvents thread not done. restart send timer");
					// A post or assignment request is still running, so this tick is retried later
					// rather than overlapping it.
					evTimer.start();
				}
			}
		}
		
		protected void authenticate(object param)
		{
			List<string> args = (List<string>)param;
			
			string responseStr;
			string status;
			// hasErr is true only when sendURL returns false. An HTTP error page read from a
			// WebException still counts as reached and is parsed as a reply.
			bool hasErr = !sendURL(authURL,cmSableAPI.createAuthPacket(args[0],args[1],args[2]), out responseStr, out status);
			
			
			// Parsed before hasErr is checked, with an empty responseStr when nothing arrived.
			cmSableAPI.AuthPacketReply reply = cmSableAPI.parseAuthPacketReply(responseStr,status);
			authenticationSuccess = false;
			if(hasErr == true)
			{
				authenticationStatus = cmWebConnectionState.CANNOT_FIND_SERVER;
				this.authenticationMessage = "Cannot find Server ["+ URLServer + "]";
				UnityEngine.Debug.Log ("Cannot find Server " + URLServer);
			}
			else
			{
				//find message login or error
				if(reply.message.ToLower () == "success")
				{
					authenticationSuccess = true;
					this.authenticationStatus = cmWebConnectionState.AUTH_SUCCESS;
					this.sessionToken = reply.token;
					this.clientTimeSeparation = (reply.serverTime - System.DateTime.Now);
				}
				else
				{
					UnityEngine.Debug.LogWarning("cmWebConnect.authenticate failed for unknown reason");
					this.authenticationStatus = cmWebConnectionState.AUTH_FAILED;
				}
			}
			
			// The parsed reply's message is stored for every outcome, after the branch above has
			// run.
			this.authenticationMessage = reply.message;
			
			// Raised on the authentication thread, not through OnUpdateOnce as the assignment
			// reply is.
			if(this.onAuthentication != null)
			{
				this.onAuthentication(this, this.authenticationStatus);	
			}
		}
		
		protected void sendRequestAssignmentID(object param)
		{
			List<string> args = (List<string>)param;
			
			string responseStr;
			string status;
			
			// args holds the session token and application ID, read on the caller's thread in
			// requestAssignmentID.
			string packet = cmSableAPI.createAssignmentRequestPacket(args[0], args[1]);
			bool hasErr = !sendURL(assignmentURL,packet, out responseStr, out status);
			
			if(hasErr == true)
			{
				UnityEngine.Debug.Log("requestAssignmentID() - Cannot find Server " + assignmentURL);			
				// Every outcome hands the reply to the window manager's OnUpdateOnce instead of
				// raising it on this thread.
				cuiWindowManager_Unity.get().OnUpdateOnce += delegate()
				{
					if(this.onAssignmentRequestReply != null)
					{
						this.onAssignmentRequestReply(this,false,this.AssignmentID);
					}
				};
			}
			else
			{
				cmSableAPI.AssignmentPacketReply reply = cmSableAPI.parseAssignmentRequestPacket(responseStr,status);
				
				if(reply.message.ToLower() == "success")
				{
					// assignmentID is set on this thread, but SessionID and requestedAssignmentID
					// change only when the queued delegate runs; until then AssignmentID still
					// returns the old SessionID.
					assignmentID = reply.assignment_id;
					cuiWindowManager_Unity.get().OnUpdateOnce += delegate() 
					{
						Castle.SessionLogManager.SessionID = assignmentID;
						this.requestedAssignmentID = true;
						if(this.onAssignmentRequestReply != null)
						{
							this.onAssignmentRequestReply(this,true,this.AssignmentID);	
						}
					};
				}
				else
				{
					cuiWindowManager_Unity.get().OnUpdateOnce += delegate() 
					{
						if(this.onAssignmentRequestReply != null)
						{
							this.onAssignmentRequestReply(this,false,this.AssignmentID);	
						}
					};
				}
			}
			// Cleared after the reply is queued so that the next sendEvents tick can start a post.
			requestThread = null;
		}
		
		/// <summary>
		/// Post event to the destination URL.
		/// </summary>
		protected void sendEventPacket(object param)
		{
			String responseStr;
			String status;
			bool hasErr;
			
			// Combines the login token and clock offset with the buffer that sendEvents filled.
			string packet = cmSableAPI.createMetricPacket(sessionToken, AssignmentID, bufferQueue.getBuffer(), clientTimeSeparation);
			hasErr = !sendURL(MetricURL, packet, out responseStr, out status);
			lastResponse = responseStr;
			// A transport failure and a reply whose success flag is false are handled alike: the
			// events return to the queue and the timer retries them.
			if (hasErr == true)
			{
				//failed to send, restore the buffer
				bufferQueue.returnBufferToQueue();
				
				//resend timer
				if(evTimer.isRunning() == false)
				{
					// Restarted only when stopped, so repeated failures do not restart a timer
					// that is already counting down.
					evTimer.start();
				}
			}
			else
			{
				cmSableAPI.MetricPacketReply reply = cmSableAPI.parseMetricPacketReply(responseStr,status);
				
				if(reply.success == false)
				{
					//failed to send, restore the buffer
					bufferQueue.returnBufferToQueue();
					
					//resend timer
					if(evTimer.isRunning() == false)
					{
						evTimer.start();
					}
				}
				else
				{
					//success drop the buffer.
					bufferQueue.clearBuffer();
				}
			}
			
			// Cleared only after the buffer has been cleared or returned to the queue, which lets
			// the next sendEvents tick start another post.
			requestThread = null;
		}
		
		public void onShutdown()
		{
			//nothing
		}
		
		public string AuthURL
		{
			get
			{
				return this.authURL;
			}
		}
		
		public string AssignmentURL
		{
			get
			{
				return this.assignmentURL;
			}
		}
		
		public string MetricURL
		{
			get
			{
				return this.metricURL;
			}
		}
		
		public string ForgotPasswordURL
		{
			get
			{
				return this.forgotPasswordURL;
			}
		}
		
		public string ApplicationID
		{
			get
			{
				return this.applicationID;
			}
		}
		
		public string AssignmentID
		{
			get
			{
				if(this.requestedAssignmentID == true)
				{
					return this.assignmentID;	
				}
				else
				{	
					return SessionLogManager.SessionID;
				}
			}
		}
		
		public string SessionToken
		{
			get
			{
				return this.sessionToken;
			}
		}
		
		
		
		public string ProxyServer
		{
			get
			{
				return proxyServer;
			}
			set
			{
				proxyServer = value;
				UnityEngine.Debug.Log("cmWebConnnection_SableAPI - ProxyServer.Set= " + proxyServer);
			}
		}
		
		public string LastError
		{
			get
			{
				return lastError;
			}
		}
		
		/// <summary>
		/// Sends the URL.
		/// </summary>
		/// <returns>true on success false otherwise</returns>
		/// <param name='url'>
		/// The destination url
		/// </param>
		/// <param name='param'>
		/// The parameters for the request </param>
		/// <param name='responseStr'>
		/// The out response string.
		/// </param>
		/// <param name='status'>
		/// The out status.
		/// </param>
		public bool sendURL(string url, string param, out string responseStr, out string status)
		{
			// Shared by every request from any of the threads, so the login's cookies go with
			// later assignment and metric posts.
			if(cookieJar == null)
			{
				cookieJar = new CookieContainer();
			}
			
			responseStr = string.Empty;
			
			status = "Error";
			HttpWebRequest request = null;
			try
			{
				// Takes a full URL, unlike the DotNet connection's page path.
				request = (HttpWebRequest)WebRequest.Create (url);
				
				request.Credentials = CredentialCache.DefaultCredentials;
				request.CookieContainer = cookieJar;
				request.Method = "POST";
				request.Proxy = voidTestProxy(request.Proxy as WebProxy);
			}
			catch(Exception ex)
			{
				lastError += "\nexception on CREATE HTTPWebRequest. [" + ex.ToString ()+ "] \n " + ex.Message;
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception to create HTTPWebRequest. [" + ex.ToString () + "] \n " + ex.Message + "\nProxy:" + ProxyServer);
				return false;
			}
			
			byte[] bytes = GetBytes(param);
			
			request.ContentType = "application/json";
			request.Accept = "application/json";
			request.ContentLength = bytes.Length;
			try
			{
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();
			}
			catch(Exception ex)
			{
				lastError += "\nException on RequestStream. [" + ex.Message + "]";
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception to get RequestStream. [" + ex.ToString () +"] on User " + userName);
				// A failure while writing the body ends the call with false before any response is
				// read.
				return false;
			}
			
			//try normal way
			try
			{
				WebResponse response = null;
				response = request.GetResponse ();
				status = ((HttpWebResponse)response).StatusDescription;
				Stream dataStream = response.GetResponseStream();
				StreamReader reader = new StreamReader(dataStream);
				responseStr = reader.ReadToEnd ();
				reader.Close();
				dataStream.Close ();
				response.Close();	
			}
			//try catching the response
			catch(WebException ex)
			{
				// status takes the WebException status name, for example "ProtocolError" for an
				// HTTP error code. The error page body becomes responseStr so callers can parse
				// the server's message, and the method then returns true.
				status = ex.Status.ToString();
				
				// With no response at all, as on a name-resolution or connection failure, the
				// method returns false.
				if(ex.Response == null)
				{
					lastError += "\nException on WebResponse. [" + ex.Message + "]";
					return false;
				}
				
				//get the error page
				Stream dataStream = ex.Response.GetResponseStream();
				StreamReader reader = new StreamReader(dataStream);
				responseStr = reader.ReadToEnd ();
				reader.Close();
				dataStream.Close ();
			}
			catch(Exception ex)
			{
				lastError += "\nException on WebResponse. [" + ex.Message+ "] Response: " + responseStr;
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception when getting WebResponse. [" + ex.ToString () + "] Response: " + responseStr);
				return false;
			}
			
			return true;
		}
		
		private WebProxy voidTestProxy(WebProxy defaultProxy)
		{
			WebProxy toReturn = defaultProxy;
			// Both an empty string and the literal "none" keep the request's default proxy.
			if ((ProxyServer != string.Empty) && (ProxyServer != "none"))
			{
				UnityEngine.Debug.Log("voidTestProxy setup proxy: [" + ProxyServer + "]");
				toReturn = new WebProxy(ProxyServer,false);
				toReturn.UseDefaultCredentials = false;
				// Assigned after UseDefaultCredentials because setting that property also changes
				// Credentials; the proxy therefore still sends the default credentials.
				toReturn.Credentials = CredentialCache.DefaultCredentials;
			}
			else
			{
				UnityEngine.Debug.Log("voidTestProxy NO PROXY");
			}
			return toReturn;
		}
		
		protected static byte[] GetBytes(string str)
		{
			// UTF8Encoding.GetBytes emits no byte order mark, so the JSON body starts with its
			// first character.
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			return encoding.GetBytes(str);
		}
		
		public static bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// Same rule as the DotNet connection's method: true only when SslPolicyErrors is None.
			// The constructor registers the DotNet version, not this one.
			return sslPolicyErrors == SslPolicyErrors.None;
		}
	}
}
