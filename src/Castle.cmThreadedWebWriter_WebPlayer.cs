/*
 * Wraps a web connection in a MonoBehaviour-based event writer that posts each event
 * synchronously, with no worker thread. makeThreadedWebWriter finds or withdraws a GameObject,
 * attaches this component and stores the connection, the target page and the base parameters.
 * addEvent then appends the event string and the connection's database name to those parameters
 * and calls sendURL.
 */
using UnityEngine;
using System.Collections;

using Castle;

public class cmThreadedWebWriter_WebPlayer : MonoBehaviour, Castle.cmThreadedWebWriterInterface
{
	protected bool alive;
	protected Castle.cmWebConnectionInterface connect;
	protected string url = string.Empty;
	protected string urlParams = string.Empty;
		
	public cmThreadedWebWriter_WebPlayer ()
	{
	}
	
	public static cmThreadedWebWriter_WebPlayer makeThreadedWebWriter(Castle.cmWebConnectionInterface connect, string url, string urlParams = "")
	{
		Debug.Log("cmThreadedWebWriter_WebPlayer.constructor");
		
		GameObject obj = GameObject.Find("cmThreadedWebWriter_WebPlayer");
		if(GameObject.Find("cmThreadedWebWriter_WebPlayer") == null)
		{
			obj = cauGameObjectPool.Withdraw("cmThreadedWebWriter_WebPlayer");
				
		}
		cmThreadedWebWriter_WebPlayer toReturn = (cmThreadedWebWriter_WebPlayer)obj.AddComponent("cmThreadedWebWriter_WebPlayer");
		toReturn.url = url;
		toReturn.urlParams = urlParams;
		toReturn.connect = connect;
		
		return toReturn;
	}
	
	public void startThread()
	{
		
	}
	
	public void stopThread()
	{
	}
	
	/// <summary>
	/// Reports the connection's authentication result, so the writer counts as alive only once
	/// authentication has finished successfully.
	/// </summary>
	public bool isAlive()
	{
		return connect.AuthenticationSuccess;
	}
	
	public void addEvent(string ev)
	{
		string responseStr;
		string status;
		// With empty urlParams, event "sessionID=s1" and database "castle", the body becomes
		// "&sessionID=s1&db=castle"; the response and status are not read afterwards.
		connect.sendURL(url,urlParams+"&"+ev+"&db="+connect.Database,out responseStr,out status);
	}
	
	protected IEnumerator sendEvent(string url, string param)
	{
		string responseStr;
		string status;
		yield return connect.sendURL(url,param,out responseStr,out status);
	}
}
