/*
 * Opens the login window at start with CastleSetup's connection and, once sign-in succeeds, takes
 * the same steps as the game's own sign-in menu (SableHelper.SignedIn) and loads the next scene in
 * build order.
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
			SableHelper.singleton.SignedIn(loginGUI.LoginName.Trim());
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
}
