/*
 * Implements the web connection as a Unity component that talks to a server through WWW requests
 * run in coroutines. makeWebConnection attaches it to a named scene object and sets the base URL.
 * startAuthenication posts credentials to the login page, and only after success does
 * requestAssignmentID fetch a session id. That id is stored in SessionLogManager.SessionID and
 * read back as both AssignmentID and SessionToken. sendURL only queues a request, and Update
 * starts the queued posts on the next frame.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Castle;

public class cmWebConnection_WebPlayer : MonoBehaviour, cmWebConnectionInterface
{
	public event AuthenticationDelegate onAuthentication;
	public event AssignmentDelegate onAssignmentRequestReply;


	public static cmWebConnectionInterface makeWebConnection(string url, string applicationID = "none",string database="castle")
	{
		Debug.Log("cmWebConnection_WebPlayer.constructor");
		// Reuses an object already in the scene under that name, otherwise takes one from the
		// pool; every call adds another component to that object.
		GameObject obj = GameObject.Find("cmWebConnection_WebPlayer");
		if(GameObject.Find("cmWebConnection_WebPlayer") == null)
		{
			obj = cauGameObjectPool.Withdraw("cmWebConnection_WebPlayer");
		}
		cmWebConnection_WebPlayer con = (cmWebConnection_WebPlayer)obj.AddComponent("cmWebConnection_WebPlayer");
		con.url = url;
		con.applicationID = applicationID;
		con.database = database;
		return con;
	}


	/// <summary>
	/// << We don't support this with WebPlayer
	/// </summary>
	public string ProxyServer{
		get{return proxyServer;}
		set{proxyServer = value;}
	}

	public string Database {
		get{
			return database;
		}
	}

	#region Authenication


	private bool authenticationDone;
	public bool AuthenticationDone{
		get{return authenticationDone;}
	}

	/// <summary>
	/// Both flags are cleared by startAuthenication, so a repeated login reports not done and not
	/// successful until its reply arrives.
	/// </summary>
	private bool authenticationSuccess;
	public bool AuthenticationSuccess{
		get{return AuthenticationDone && authenticationSuccess;}
	}
	
	/// <summary>
	/// Reports ATTEMPT_AUTH until the coroutine finishes, whatever authenticationStatus still holds
	/// from an earlier attempt.
	/// </summary>
	public cmWebConnectionState AuthenticationStatus{
		get{
			if(this.AuthenticationDone)
			{
				return authenticationStatus;		
			}
			else
			{
				return cmWebConnectionState.ATTEMPT_AUTH;
			}
		}
	}

	private cmWebConnectionState authenticationStatus;

	private string authenticationMessage = string.Empty;

	public string AuthenticationMessage{
		get{return authenticationMessage;}
	}



	private bool failedToConnect;
	
	public string URLServer{
		get{return url;}
	}
	
	/// <summary>
	/// URL to EventAPI
	/// </summary>
	/// <value>
	/// The API UR.
	/// </value>
	public string AuthURL{
		get{
			return url + "/validateLogin.php";
		}
	}
	
	public string AssignmentURL{
		get{
			return url + "/getSession.php";		
		}
	}
	
	public string MetricURL{
		get{
			return url + "/addMetric.php";		
		}
	}
	
	
	public string ForgotPasswordURL{
		get{
			return url;		
		}
	}

	protected string url;
	protected string applicationID;
	protected string database;
	protected string username;
	protected string proxyServer;

	protected WWW authenticationWWW;

	public void startAuthenication(string username, string password)
	{
		this.username = username;
		this.authenticationDone = false;
		this.authenticationSuccess = false;
		this.failedToConnect = false;
		StartCoroutine(authentication(username,password));
	}


	protected IEnumerator authentication(string username, string password)
	{
		this.authenticationWWW = new WWW(url+"/validateLogin.php", cmResearchAPI.getAuthenticationParam(username,password,database));
		yield return this.authenticationWWW;
		
		// The login page signals success with the body "1". Any other body is a failure, told
		// apart by whether WWW reported an error: an error gives CANNOT_FIND_SERVER, none gives
		// AUTH_FAILED.
		if (this.authenticationWWW.text == "1")
		{
			Debug.LogWarning("cmWebConnect.authentication SUCCESS!");
			this.authenticationSuccess = true;
			this.authenticationStatus = cmWebConnectionState.AUTH_SUCCESS;
		}
		else
		{
			Debug.LogWarning("cmWebConnect.authentication FAILED "+this.authenticationWWW.text + " ERROR: "+this.authenticationWWW.error);
			this.failedToConnect = this.authenticationWWW.error != null;
			this.authenticationStatus = this.failedToConnect ? cmWebConnectionState.CANNOT_FIND_SERVER : cmWebConnectionState.AUTH_FAILED;
		}
		// From this point AuthenticationStatus switches from ATTEMPT_AUTH to the final status, and
		// listeners are told on the same frame.
		this.authenticationDone = true;
		if(this.onAuthentication != null)
		{
			this.onAuthentication(this, this.authenticationStatus);
		}
		
	}
	#endregion


	public void	requestAssignmentID()
	{
		StartCoroutine(sessionID());
	}

	public void assignAssignmentID(string id)
	{
		SessionLogManager.SessionID = id;
	}
	
	public string ApplicationID
	{
		get{return applicationID;}
	}
	
	public string AssignmentID
	{
		get{ 
			return SessionToken;
		}
		
	}
	
	public string SessionToken
	{
		get{ return SessionLogManager.SessionID; }
	}
	
	
	
	
	public bool FailedToConnect
	{
		get{ return failedToConnect; }
	}
	
	public string LastError
	{
		get{ return string.Empty; }
	}
	
	
	protected IEnumerator sessionID()
	{
		// Without a successful login the coroutine ends at once and onAssignmentRequestReply is
		// not raised.
		if(this.authenticationSuccess && !failedToConnect)
		{
			// start session
			WWW sessionWww = new WWW(url+"/getSession.php",cmResearchAPI.getSessionParam(applicationID, username, database));
			yield return sessionWww;
			
			// Any non-empty body is taken as the session id; an empty body counts as failure, and
			// the callback gets false along with the unchanged SessionID.
			if(sessionWww.size != 0)
			{
				SessionLogManager.SessionID = sessionWww.text;
				Debug.Log("cmWebConnect.sessionID SUCCESS! "+SessionLogManager.SessionID);
			}
			else
			{
				Debug.LogError("cmWebConnect.sessionID FAILED: " + sessionWww.error);
			}
			if(this.onAssignmentRequestReply != null)
			{
				this.onAssignmentRequestReply(this, sessionWww.size != 0, this.AssignmentID);
			}
		}
	}

	private class SendRequest
	{
		public string page;
		public string param;
		public string response;

		public SendRequest(string page, string param, ref string response)
		{
			this.page = page;
			this.param = param;
			this.response = response;
		}
	}



	private Queue<SendRequest> queue = new Queue<SendRequest>();

	/// <summary>
	/// Returns true at once with an empty response and status; the request is only sent when Update
	/// next runs.
	/// </summary>
	public bool sendURL(string page, string param, out string responseStr,out string status)
	{
		responseStr = string.Empty;
		status = string.Empty;
		queue.Enqueue(new SendRequest(page,param,ref responseStr));

		return true;
	}

	public void Update()
	{
		// Drains the whole queue each frame, starting one coroutine per request, so the requests
		// run side by side and may finish in any order.
		while(queue.Count > 0)
		{	
			SendRequest front = queue.Dequeue();
			StartCoroutine(send(front.page,front.param,front.response));
		}
	}
	
	protected IEnumerator send(string page, string param,string responseStr)
	{
		// Posts to the base URL followed by the page path, e.g. url + "/addMetric.php".
		WWW www = new WWW(url+page,cmResearchAPI.GetBytes(param));
		yield return www;		
		responseStr = www.text;
	}
}
