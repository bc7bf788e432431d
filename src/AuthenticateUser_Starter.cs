/*
 * A Unity component that on Start builds the login screen using castleSetup's connection and shows
 * it. It closes the screen with end only after a successful authentication, so after a failure the
 * screen stays open for another try.
 */
using UnityEngine;
using Castle;
using static Castle.Defines;
using Castle.Units;


public class AuthenticateUser_Starter : MonoBehaviour
{
    public cuiWindowManager_Unity manager;
    public CastleSetup castleSetup;

    protected AuthenticateUser_GUI authGUI;

	// Use this for initialization
	void Start () 
	{
        authGUI = new AuthenticateUser_GUI(manager, castleSetup.castleConnection);
        authGUI.OnAuthentication += onAuth;
        authGUI.start();
	}

    void onAuth(bool success)
    {
        if(success)
        {
            authGUI.end();
        }
    }

    protected interface CastleSetupTemp
    {
        cmWebConnectionInterface castleConnection { get; }
    }
}
