/*
 * Opens the login window at start with CastleSetup's connection and loads the next scene in build
 * order once sign-in succeeds.
 */
using UnityEngine;

using Castle;

public class SableAuthStartup : MonoBehaviour {
	protected AuthenticateUser_GUI loginGUI = null;
	
	public cuiWindowManager_Unity windowMgr = null;
	public CastleSetup setup = null;



	void Start () {
		loginGUI = new AuthenticateUser_GUI(this.windowMgr, setup.castleConnection);
		loginGUI.OnAuthentication += onAuth;
		loginGUI.start();
	}

	private void onAuth(bool success){
		if(success){
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
}
