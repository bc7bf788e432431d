using UnityEngine;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

using System;

namespace Castle
{
	/// <summary>
	/// Authentication delegate.
	/// Since this class is going to be run in a separate thread we cannot
	/// make Event calls that directly affect GameObjects or any Unity Object
	/// Instead we will just send a AuthenticationSATUS call back
	/// The instance you want to act upon will have to do the polling operation
	/// within either an Update() or a coroutine
	/// 
	/// Again, this works with the SableAPI
	/// </summary>
	public class cmWebConnection_SableAPI_v2 : cmWebConnectionInterface, cmWriter
	{
		/// <summary>
		/// Replies the data store delegate.
		/// </summary>
		public delegate void ReplyDataStoreDelegate(cmPacket sender,cmSableAPI.StoreDatePacketReply reply);
		
		/// <summary>
		/// Replies the data retrieve delegate.
		/// </summary>
		public delegate void ReplyDataRetrieveDelegate(cmPacket sender,cmSableAPI.RetrieveDatePacketReply reply);

		/// <summary>
		/// Replies the data store list delegate.
		/// </summary>
		public delegate void ReplyDataStoreListDelegate(cmPacket sender, cmSableAPI.ListStoreDataPacketReply reply);

		/// <summary>
		/// Return boolean.
		/// Saves if we have authenticated/want to drain the posting queue
		/// </summary>
		private bool authenticationSuccess;

		private string authenticationMessage = string.Empty;


		public event AuthenticationDelegate onAuthentication;

		public bool AuthenticationDone
		{
			get{ return ! ( this.AuthenticationStatus == cmWebConnectionState.ATTEMPT_AUTH ); }
		}

		public bool AuthenticationSuccess
		{
			get{ return authenticationSuccess; }
		}

		/// <summary>
		/// Returns the authentication status of any communication interface.
		/// </summary>
		
		/// <value>
		/// The authentication status.
		/// </value>
		public cmWebConnectionState AuthenticationStatus
		{
			get{ return authenticationStatus; }
		}

		private cmWebConnectionState authenticationStatus;

		public string AuthenticationMessage
		{
			get{ return authenticationMessage; }
		}

		/// <summary>
		/// True if failed to connect due to errors(i.e. cannot find server).
		/// </summary>
		
		/// <value>
		/// <c>true</c> if failed to connect; otherwise, <c>false</c>.
		/// </value>
		
		private bool failedToConnect;
		public bool FailedToConnect
		{
			get{ return failedToConnect; }
		}

		/// <summary>
		/// Returns the url server path.
		/// </summary>
		
		/// <value>
		/// The U.
		/// </value>
		public string URLServer
		{
			get{ return config.AuthenticationURL; }
		}

		/// <summary>
		/// Represents current database
		/// </summary>
		
		/// <value>
		/// The database.
		/// </value>
		public string Database { 
			get{ 
				return this.database; 
			} 
		}


		/// <summary>
		/// Saves the application I.
		/// </summary>
		
		protected string applicationID;

		/// <summary>
		/// Sets the assignment I.
		/// </summary>
		
		protected string assignmentID;

		/// <summary>
		/// The database.
		/// </summary>
		
		protected string database;

		/// <summary>
		/// A session token is composed of the session token we receive after authentication
		/// and the assignmentID that we would like to associate the current logging attempt
		/// with.
		/// </summary>
		protected string sessionToken;

		/// <summary>
		/// A reusable connection that should be thread safe
		/// </summary>
		protected cmHTTPPostJSONRequest_ThreadSafe connection = new cmHTTPPostJSONRequest_ThreadSafe(3000,string.Empty);


		/// <summary>
		/// Last error that we've accumulated from communicating SableAPI
		/// </summary>
		protected string lastError;

		/// <summary>
		/// Used to reconstruct session from database
		/// </summary>
		protected string userName;

		/// <summary>
		/// The client time separation.
		/// </summary>
		private TimeSpan clientTimeSeparation;


		/// <summary>
		/// Initializes a new instance of the <see cref="Castle.cmWebConnection_SableAPI_v2"/> class.
		/// </summary>
		
		/// <param name="config">
		/// Configuration.
		/// </param>
		
		/// <param name='applicationID'>
		/// Saves the application id
		/// </param>
		public cmWebConnection_SableAPI_v2(cmConfiguration config, string applicationID)
		{
			UnityEngine.Debug.LogWarning("cmWebConnection_SableAPI_v2 init");
			this.applicationID = applicationID;
			this.config = config;
			this.connection = new cmHTTPPostJSONRequest_ThreadSafe(3000,config.ProxyURL);
			cmManager.get().addWriter(this);
			SessionLogManager.get();
		}



		/// <summary>
		/// This callback is sent when a Request Assignment ID call is replied from the server
		/// This might take quite a long time because the reply might be sent inside an event loop.
		/// </summary>
		
		public event AssignmentDelegate onAssignmentRequestReply;


		#region authentication

		/// <summary>
		/// Starts the authentication process
		/// </summary>
		
		/// <param name='attempt'>
		/// Attempt.
		/// </param>
		public void startAuthenication(string username, string password)
		{
			authenticationSuccess = false;
			userName = username;
			this.authenticationStatus = cmWebConnectionState.ATTEMPT_AUTH;

			cmPacket authPacket = new cmPacket();
			authPacket.TargetAddress = config.AuthenticationURL;
			authPacket.SendMessage = cmSableAPI.createAuthPacket(username,password,this.applicationID);
			authPacket.OnReply += handleAuthentication;

			connection.sendPacket(authPacket);

		}

		

		/// <summary>
		/// Handle authentication.
		/// </summary>
		
		/// <param name='attempt'>
		/// Attempt.
		/// </param>
		protected void handleAuthentication(cmPacket sender)
		{
			cmSableAPI.AuthPacketReply reply = cmSableAPI.parseAuthPacketReply(sender.ReplyMessage,sender.ReplyStatus);


			if (sender.Status == cmPacket.STATUS.SUCCESS && reply.message.ToLower() == "success")
			{
				authenticationSuccess = true;
				authenticationStatus = cmWebConnectionState.AUTH_SUCCESS;
				sessionToken = reply.token;

				this.clientTimeSeparation = reply.serverTime - DateTime.Now;

			}
			else
			{
				// WEIRD BUG HAPPENS, CHECK FOR ERRORS AGAINST WEB CONNECTION
				this.authenticationSuccess = false;

				if(sender.ReplyException is WebException)
				{
					this.authenticationStatus = cmWebConnectionState.CANNOT_FIND_SERVER;
                    
                     this.authenticationMessage = "Cannot find Server [" + config.AuthenticationURL + "]";

                    UnityEngine.Debug.Log("Cannot find Server " + config.AuthenticationURL);
				}
				else
				{
					UnityEngine.Debug.LogWarning("cmWebConnect.authenticate failed for unknown reason");
					this.authenticationStatus = cmWebConnectionState.AUTH_FAILED;
				}

				// if there's an exception, save it
				if(sender.ReplyException != null)
				{
					this.lastError = sender.ReplyException.ToString();
				}
			}

            this.authenticationMessage = reply.message;

			if(onAuthentication != null)
			{
				onAuthentication(this,this.authenticationStatus);	
			}

		}

		#endregion


		#region assignmentIDRequest

		/// <summary>
		/// Whether or not we've successfully requested an assignmentID
		/// </summary>
		private bool requestedAssignmentID;

		/// <summary>
		/// Requests the assignment ID.
		/// 
		/// Sends a request to the API that this user and the current MODE wants an ID associated with it
		/// Upon return it'll call the delegate handleRequestAssignmentID
		/// </summary>
		public void	requestAssignmentID()
		{

			UnityEngine.Debug.Log("cmWebConnection_SableAPI.getAssignmentID start");
			UnityEngine.Debug.Log("cmWebConnection_SableAPI AuthenticationStatus= " + this.AuthenticationStatus);

			if(this.AuthenticationStatus == cmWebConnectionState.AUTH_SUCCESS)
			{
				cmPacket assignmentRequestPacket = new cmPacket();

				assignmentRequestPacket.TargetAddress = config.AssignmentURL;

				UnityEngine.Debug.Log("cmWebConnection_SableAPI.getAssignmentID targetAddress= " + assignmentRequestPacket.TargetAddress);

				assignmentRequestPacket.SendMessage = cmSableAPI.createAssignmentRequestPacket(
					this.SessionToken, this.ApplicationID);

				assignmentRequestPacket.OnReply += handleRequestAssignmentID;

				connection.sendPacket(assignmentRequestPacket);
	
			}
		}
		
		/// <summary>
		/// Handles an assignmentID request reply.
		/// It passes back a boolean value that signifies weather the assignmentID succeeded, and an integer ID
		/// that you can use to later save and retrieve data from the ID.
		/// </summary>
		
		/// <param name='request'>
		/// Request.
		/// </param>
		protected void handleRequestAssignmentID(cmPacket sender)
		{

			cmSableAPI.AssignmentPacketReply reply = cmSableAPI.parseAssignmentRequestPacket
				(sender.ReplyMessage,sender.ReplyStatus);


			UnityEngine.Debug.Log("cmWebConnection_SableAPI.getAssignmentID reply= " + sender.ReplyStatus);
			UnityEngine.Debug.Log(sender.Status.ToString() + " " + reply.message.ToLower() + " " + reply.assignment_id);

			if (sender.Status == cmPacket.STATUS.SUCCESS && reply.message.ToLower() == "success")
			{
				
				this.assignmentID = reply.assignment_id;

				cuiWindowManager_Unity.get().OnUpdateOnce+=delegate {


                    SessionLogManager.SessionID = assignmentID;

                    requestedAssignmentID = true;
					
					if(onAssignmentRequestReply != null)
					{
						onAssignmentRequestReply(this,true,this.AssignmentID);
					}
				};
			}
			else
			{

				// an exception has been thrown
				if(sender.ReplyException != null)
				{
					this.lastError = sender.ReplyException.ToString();
				}

				cuiWindowManager_Unity.get().OnUpdateOnce+=delegate {
					
					if(onAssignmentRequestReply != null)
					{
						onAssignmentRequestReply(this,false,this.AssignmentID);
					}
				};


			}
		}
		
		/// <summary>
		/// Associates the assignmentID manually.
		/// </summary>
		
		/// <param name='id'>
		/// Identifier.
		/// </param>
		public void	assignAssignmentID(string id)
		{
			this.assignmentID = id;
			SessionLogManager.SessionID = id;
		}
		
		
		#endregion
		
		#region sendEvent
		public void onNewEvent(cmEvent ev)
		{
            List<cmEvent> l = new List<cmEvent>();
            l.Add(ev);
            onNewEventList(l);
		}

        public void onNewEventList(List<cmEvent> ev)
        {
			cmPacket packet = new cmPacket();

			packet.SendMessage = cmSableAPI.createMetricPacket(this.sessionToken,this.AssignmentID,
				ev,this.clientTimeSeparation);

			packet.TargetAddress = MetricURL;

            packet.OnReply += this.handleNewEvent;
			
            this.connection.sendPacket(packet);

        }
		
		public void handleNewEvent(cmPacket packet)
		{

			cmSableAPI.MetricPacketReply reply = cmSableAPI.parseMetricPacketReply(packet.ReplyMessage, 
			                                                                       packet.ReplyStatus);

			if(packet.Status == cmPacket.STATUS.FAILED || ! reply.success)
			{

				// an exception has been thrown
				if(packet.ReplyException != null)
				{
					this.lastError = packet.ReplyException.ToString();
				}
				// a reply the server refused is not sent again; one that did not arrive is, after a wait
				if(packet.Status != cmPacket.STATUS.FAILED)
				{
					return;
				}
				System.Threading.Thread.Sleep(3000);
				cmPacket resend = new cmPacket(packet.TargetAddress,null,packet.SendMessage);
				resend.OnReply += this.handleNewEvent;
				connection.sendPacket(resend);
			}
		}
		#endregion

		#region inherited Writer Methods
		public void onShutdown()
		{
		}
		#endregion

		#region dataStore

		public void requestDataStoreList(ReplyDataStoreListDelegate del)
		{
			cmPacket packet = new cmPacket();

			packet.TargetAddress = config.DataSaveURL;
			
			packet.SendMessage = cmSableAPI.createDataStoreListPacket(this.SessionToken);

			packet.OnReply += delegate(cmPacket replyPacket) {

				del(replyPacket,
				    cmSableAPI.parseListStoreDataPacketReply(replyPacket.ReplyMessage,
				                                             replyPacket.ReplyStatus)
				    );
			};
			
			connection.sendPacket(packet);
		}


		public void saveToDataStore(string assignment_attempt_id,string data,ReplyDataStoreDelegate del)
		{
			cmPacket packet = new cmPacket();
			
			packet.TargetAddress = config.SaveDataURL;
			
			packet.SendMessage = cmSableAPI.createDataStoreStorePacket(this.SessionToken,
			                                                           assignment_attempt_id,data);

			packet.OnReply += delegate(cmPacket replyPacket) {

				del(replyPacket,
				    cmSableAPI.parseStoreDataPacketReply(replyPacket.ReplyMessage,
				                                       replyPacket.ReplyStatus)
				    );
			};
			
			connection.sendPacket(packet);
		}


		public void loadFromDataStore(string assignment_attempt_id,ReplyDataRetrieveDelegate del)
		{
			cmPacket packet = new cmPacket();
			
			packet.TargetAddress = config.DataSaveURL;

			packet.SendMessage = cmSableAPI.createDataStoreRetrievePacket(this.SessionToken,
				assignment_attempt_id);
			
			packet.OnReply += delegate(cmPacket replyPacket) {
				
				del(replyPacket,
				    cmSableAPI.parseRetrieveDatePacketReply(replyPacket.ReplyMessage,
				                                            replyPacket.ReplyStatus)
				    );
			};
			
			connection.sendPacket(packet);
		}

		#endregion


		#region send URL bear
		/// <summary>
		/// Sends to a URL using an HTTP POST Request
		/// No verification is done with the page being sent for correctness
		/// </summary>
		
		/// <param name='page'>
		/// Page.
		/// </param>
		
		/// <param name='param'>
		/// Parameter.
		/// </param>
		
		/// <param name='responseStr'>
		/// Response.
		/// </param>
		/// 
		
		/// <returns>
		/// No indication of success for anything except whether or not the operation was successful
		/// </returns>
		public bool sendURL(string page, string param, out string responseStr,out string status)
		{
			
			cmPacket sendURL = new cmPacket(page,null,param);

			connection.sendPacketNow(ref sendURL);
				
			responseStr = sendURL.ReplyMessage;
			status = sendURL.ReplyStatus;

			return sendURL.Status == cmPacket.STATUS.SUCCESS;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Returns the URL of the API
		/// </summary>
		
		/// <value>
		/// The API UR.
		/// </value>
		
		public string AuthURL
		{
			get{return config.AuthenticationURL;}
		}
		
		/// <summary>
		/// Returns the URL of the API to request an assignmentID
		/// </summary>
		
		/// <value>
		/// The URL of the assignment.
		/// </value>
		public string AssignmentURL
		{
			get{return config.AssignmentURL;}
		}
		
		/// <summary>
		/// Returns the URL of the API to submit events to the System
		/// </summary>
		
		/// <value>
		/// The URL of the event.
		/// </value>
		public string MetricURL
		{
			get{return config.MetricURL;}
		}
		
		
		/// <summary>
		/// URL to the HTML page for forgotten passwords
		/// </summary>
		
		/// <value>
		/// The forgot password UR.
		/// </value>
		public string ForgotPasswordURL
		{
			get{return config.ForgotPasswordURL;}
		}
		
		
		/// <summary>
		/// Returns the application ID that we've consistently used to initialize SableAPI
		/// </summary>
		
		/// <value>
		/// The application I.
		/// </value>
		public string ApplicationID
		{
			get{return applicationID;}
		}
		
		/// <summary>
		/// Returns the assignment ID that the user will have, regardless of whether it is to save data or
		/// to additionally log an event metric.
		/// </summary>
		
		/// <value>
		/// The assignment I.
		/// </value>
		public string AssignmentID
		{
			get{ 
				
				if(requestedAssignmentID)
				{
					return assignmentID;
				}
				else
				{
					return SessionLogManager.SessionID;
				}
			}
			
		}
		
		/// <summary>
		/// Returns the session token that we've submitted with the event posts.
		/// 
		/// This is only different from the assignmentID in that it's longer. However, it uniquely identifies a user in
		/// a particular session and so should not be shared.
		/// </summary>
		
		/// <value>
		/// The session token.
		/// </value>
		public string SessionToken
		{
			get{ return sessionToken; }
		}
		
		
		
		
		/// <summary>
		/// Gets or sets the proxy server.
		/// </summary>
		
		/// <value>
		/// The proxy U.
		/// </value>
		public string ProxyServer
		{
			get{return config.ProxyURL;}
			set{config.ProxyURL = value;}
		}
		
		public string LastError
		{
			get{ return lastError; }
		}

		public cmConfiguration Configuration
		{
			get{ return config; }
		}

		/// <summary>
		/// Saves the network configuration.
		/// All URL's are based off of the baseDomain plus different paths
		/// </summary>
		private cmConfiguration config = new cmConfiguration();


		#endregion

	}

}
