/*
 * Authenticates a user and fetches a session ID from a server base URL by POSTing form-encoded
 * bodies from background threads. startAuthenication runs authenticate on a new thread, which sets
 * authenticationSuccess and authenticationStatus and raises onAuthentication. The
 * AuthenticationDone-gated properties report those values only once that thread has ended.
 * requestAssignmentID runs threadGetSessionID on another thread; it needs a prior successful
 * login, stores the reply in SessionLogManager.SessionID and queues onAssignmentRequestReply on
 * the window manager's OnUpdateOnce. Every request goes through sendURL, which appends a page path
 * to the base URL and reuses one cookie container.
 */
using System;
using Castle;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Collections.Generic;


namespace Castle
{
	public class cmWebConnection_DotNet : cmWebConnectionInterface
	{
		private string authenticationMessage = string.Empty;
		
		/// <summary>
		/// Written by the authentication thread and read from the caller's thread through the
		/// properties below.
		/// </summary>
		private bool authenticationSuccess = false;
		private cmWebConnectionState authenticationStatus = cmWebConnectionState.ATTEMPT_AUTH;
		private bool failedToConnect = false;
		protected string url;
		protected string applicationID;
		protected string database;
		protected string userName;
		protected string proxyServer;
		/// <summary>
		/// Set by startAuthenication; whether it is still alive decides AuthenticationDone.
		/// </summary>
		protected Thread authenticationThread;
		protected Thread sessionThread;
		
		
		/// <summary>
		/// Created on the first sendURL and then reused, so cookies set by the login reply go with
		/// later requests.
		/// </summary>
		private CookieContainer cookieJar;
		
		public cmWebConnection_DotNet(string url, string applicationID = "none", string database = "castle")
		{
			UnityEngine.Debug.LogWarning("cmWebConnection_DotNet init");
			this.url = url;
			this.applicationID = applicationID;
			this.database = database;
			
			// Replaces the process-wide certificate validation callback; AcceptAllCertifications
			// returns true only when validation reported no policy errors.
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
		}
		
		public event AuthenticationDelegate onAuthentication;
		public event AssignmentDelegate onAssignmentRequestReply;
		
		public static cmWebConnectionInterface makeWebConnection(string url, string applicationID = "none", string database = "castle")
		{
			return new cmWebConnection_DotNet(url, applicationID, database);
		}
		
		public string Database
		{
			get
			{
				return this.database;
			}
		}
		
		public bool AuthenticationDone
		{
			get
			{
				// False until startAuthenication has created a thread, then true once that thread
				// has finished, whatever the outcome.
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
				// While an attempt is still running this reads ATTEMPT_AUTH, so callers never see
				// the previous attempt's stored status.
				if (this.AuthenticationDone)
				{
					return this.authenticationStatus;
				}
				return cmWebConnectionState.ATTEMPT_AUTH;
			}
		}
		
		public string URLServer
		{
			get
			{
				return this.url;
			}
		}
		
		public string AuthURL
		{
			get
			{
				return this.url + "/validateLogin.php";
			}
		}
		
		public string AssignmentURL
		{
			get
			{
				return this.url + "/getSession.php";
			}
		}
		
		public string MetricURL
		{
			get
			{
				return this.url + "/addMetric.php";
			}
		}
		
		public string ForgotPasswordURL
		{
			get
			{
				return this.url;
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
				// Returns the same shared SessionLogManager.SessionID as SessionToken, so
				// assignAssignmentID and threadGetSessionID change both values.
				return this.SessionToken;
			}
		}
		
		public string SessionToken
		{
			get
			{
				return SessionLogManager.SessionID;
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
			{
				return this.failedToConnect;
			}
		}
		
		public string LastError
		{
			get
			{
				return string.Empty;
			}
		}
		
		public void startAuthenication(string username, string password)
		{
			// Clears the previous outcome before starting; the stored authenticationStatus is not
			// reset, but AuthenticationStatus masks it as ATTEMPT_AUTH while the new thread runs.
			this.authenticationSuccess = false;
			this.failedToConnect = false;
			this.userName = username;
			
			this.authenticationThread = new Thread(authenticate);
			// Username and password reach the thread as a two-item list, which authenticate reads
			// back by index.
			List<string> param = new List<string>();
			param.Add(username);
			param.Add(password);
			
			UnityEngine.Debug.LogWarning("cmWebConnect.startAuthenication");
			
			this.authenticationThread.Start(param);
		}
		
		protected void authenticate(object param)
		{
			UnityEngine.Debug.LogWarning("cmWebConnect.authenticate");
			
			string responseStr;
			string status;
			List<string> args = (List<string>)(param);
			// Passes only the page path because sendURL prefixes the base URL itself; the address
			// it reaches equals AuthURL.
			bool reached = sendURL("/validateLogin.php",cmResearchAPI.getAuthenticationParamStr(args[0], args[1],database), out responseStr, out status);
			
			
			// Only the exact body "1" counts as success. Any other body from a reached server
			// gives AUTH_FAILED, and an unreached server gives CANNOT_FIND_SERVER with an empty
			// responseStr.
			if(responseStr == "1")
			{
				UnityEngine.Debug.LogWarning("cmWebConnect.authenticate SUCESS!");
				this.authenticationSuccess = true;
				this.authenticationStatus = cmWebConnectionState.AUTH_SUCCESS;
			}
			else if (!reached)
			{
				UnityEngine.Debug.LogWarning("cmWebConnect.authenticate Error: failed to reach auth website");
				failedToConnect = true;
				this.authenticationStatus = cmWebConnectionState.CANNOT_FIND_SERVER;
			}
			else
			{
				UnityEngine.Debug.LogWarning("cmWebConnect.authenticate failed for unknown reason");
				this.authenticationStatus = cmWebConnectionState.AUTH_FAILED;
			}
			
			UnityEngine.Debug.LogWarning("cmWebConnect.authenticate DONE");
			// Raised on the authentication thread itself, not through the window manager as the
			// session reply is.
			if(this.onAuthentication != null)
			{
				this.onAuthentication(this, this.authenticationStatus);
			}
		}
		
		public void requestAssignmentID()
		{
			UnityEngine.Debug.Log("cmWebConnection.getAssignmentID");
			
			// The thread uses the parameterized start delegate; Start() without an argument passes
			// null, which threadGetSessionID ignores.
			this.sessionThread = new Thread(threadGetSessionID);
			this.sessionThread.Start();
		}
		
		public void assignAssignmentID(string id)
		{
			SessionLogManager.SessionID = id;
		}
		
		protected void threadGetSessionID(object param)
		{
			string responseStr;
			string status;
			bool success = false;
			// Reads the raw fields, not the gated properties. If login did not succeed, no request
			// is sent, success stays false and the reply below still fires.
			if((this.authenticationSuccess == true) && (failedToConnect == false))
			{
				if(sendURL("/getSession.php",cmResearchAPI.getSessionParamStr(applicationID, userName, database), out responseStr, out status))
				{
					//success
					SessionLogManager.SessionID = responseStr;
					success = true;
				}
			}
			// Hands the reply to the window manager's OnUpdateOnce instead of raising it on this
			// worker thread; AssignmentID is read when the delegate runs.
			cuiWindowManager_Unity.get().OnUpdateOnce += delegate()
			{
				if(this.onAssignmentRequestReply != null)
				{
					this.onAssignmentRequestReply(this, success, this.AssignmentID);
				}
			};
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
			}
		}
		
		/// <summary>
		/// Sends the URL.
		/// </summary>
		/// <returns>true on success false otherwise</returns>
		/// <param name='page'>
		/// The destination page
		/// </param>
		/// <param name='param'>
		/// The parameters for the request </param>
		/// <param name='responseStr'>
		/// The out response string.
		/// </param>
		/// <param name='status'>
		/// The out status.
		/// </param>
		public bool sendURL(string page, string param, out string responseStr, out string status)
		{
			if(cookieJar == null)
			{
				cookieJar = new CookieContainer();
			}
			
			responseStr = string.Empty;
			
			status = "Error";
			HttpWebRequest request = null;
			try
			{
				// The page is appended to the base URL, so callers pass a path such as
				// "/getSession.php".
				request = (HttpWebRequest)WebRequest.Create (url+page);
				
				request.Credentials = CredentialCache.DefaultCredentials;
				request.CookieContainer = cookieJar;
				request.Method = "POST";
				// Keeps the request's default proxy unless ProxyServer is non-empty.
				request.Proxy = voidTestProxy(request.Proxy as WebProxy);
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception to create HTTPWebRequest. [" + ex.ToString () + "] \n " + ex.Message);
				return false;
			}
			
			byte[] bytes = GetBytes(param);
			
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = bytes.Length;
			// A failure while writing the body is only logged; GetResponse below then decides the
			// return value.
			try
			{
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception to get RequestStream. [" + ex.ToString () + "]");
			}
			
			try
			{
				// GetResponse throws WebException for HTTP error statuses, so those end in the
				// catch below and return false; any response that is received returns true.
				WebResponse response = request.GetResponse ();
				status = ((HttpWebResponse)response).StatusDescription;
				Stream dataStream = response.GetResponseStream();
				StreamReader reader = new StreamReader(dataStream);
				responseStr = reader.ReadToEnd ();
				reader.Close();
				dataStream.Close ();
				response.Close();
				return true;
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError("cmWebConnection - Caught exception when on sendURL. [" + ex.ToString () + "]");
				return false;
			}
		}
		
		private WebProxy voidTestProxy(WebProxy defaultProxy)
		{
			WebProxy toReturn = defaultProxy;
			if(ProxyServer != string.Empty)
			{
				// A non-empty ProxyServer replaces the default proxy with one that does not bypass
				// local addresses and does not use the default credentials.
				toReturn = new WebProxy(ProxyServer,false);
				toReturn.UseDefaultCredentials = false;
			}
			return toReturn;
		}
		
		protected static byte[] GetBytes(string str)
		{
			// UTF8Encoding.GetBytes emits no byte order mark, so the body contains only the
			// encoded parameters.
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			return encoding.GetBytes(str);
		}
		
		public static bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			// Accepts the server certificate only when SslPolicyErrors is None.
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}
	}
}
