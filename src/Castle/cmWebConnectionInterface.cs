/*
 * Contract for a metric server connection. startAuthenication signs in with a username and
 * password and reports through onAuthentication. After that, an assignment ID can be requested,
 * with the answer reported through onAssignmentRequestReply. Server addresses, the session token
 * and the latest results are read through the properties.
 */
namespace Castle
{
	/// <summary>
	/// State passed with each onAuthentication call. NOT_CONNECTED and ATTEMPT_AUTH come before any
	/// result; the other four are outcomes.
	/// </summary>
	public enum cmWebConnectionState
	{
		NOT_CONNECTED,
		ATTEMPT_AUTH,
		CANNOT_FIND_SERVER,
		PROXY_FAILED,
		AUTH_SUCCESS,
		AUTH_FAILED
	}

	public delegate void AuthenticationDelegate(cmWebConnectionInterface sender, cmWebConnectionState state);
	public delegate void AssignmentDelegate(cmWebConnectionInterface sender, bool success, string assignmentID);

	public interface cmWebConnectionInterface {
		event AssignmentDelegate onAssignmentRequestReply;
		event AuthenticationDelegate onAuthentication;



		string Database { get; }

		bool AuthenticationDone { get; }
		bool AuthenticationSuccess { get; }
		cmWebConnectionState AuthenticationStatus { get; }
		string AuthenticationMessage { get; }
		bool FailedToConnect { get; }
		string LastError { get; }

		string URLServer { get; }
		string ProxyServer { get; set; }
		string AuthURL { get; }
		string AssignmentURL { get; }
		string MetricURL { get; }
		string ForgotPasswordURL { get; }
		string ApplicationID { get; }
		string AssignmentID { get; }
		string SessionToken { get; }


		void startAuthenication( string username, string password );
	    /// <summary>
	    /// Returns a success flag and hands the response text and status back through the two out
	    /// parameters.
	    /// </summary>
	    bool sendURL(string page, string param, out string responseStr, out string status);
		void requestAssignmentID();
		void assignAssignmentID( string id );
	}
}
