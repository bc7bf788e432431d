/*
 * Drives the sign-in menu for the learning service. Button and text-box handlers start
 * authentication, and Update then polls the connection status each frame, animating dots while it
 * waits. On success the assignment ID saved under the email is reused to load stored data; if
 * there is none, a new ID is requested. The menu stays in a loading state, with the back button
 * hidden, until DataStoreLoaded runs, either directly from here or when SableHelper hands over the
 * reply.
 */
using UnityEngine;
using Castle;
public class SableDVDMenu : MonoBehaviorSingleton<SableDVDMenu> {
    public DVDMenuItem loginButtonDVDMI;
    public DVDMenuItem logoutButtonDVDMI;
    public DVDMenuItem forgotPasswordButtonDVDMI;

    public TextBoxDMISelect email;
    public TextBoxDMISelect password;
    public TextMesh retryStatusText;
    public TextMesh statusText;
    public GameObject loginControlsParent;
    public GameObject logoutControlsParent;
    DVDMenu.delegateWithNoParams loginButtonSelectCallback;
    DVDMenu.delegateWithNoParams logoutButtonSelectCallback;
    DVDMenu.delegateWithNoParams forgotPasswordButtonSelectCallback;

    /// <summary>
    /// Seconds between ticker dots; the auth ticker and the loading ticker share tickerTimer.
    /// </summary>
    float tickerLength = 0.75f;
    public GameObject backButton;
	void Awake ()
    {

        loginButtonSelectCallback = LoginButtonSelected;
        loginButtonDVDMI.Selected += loginButtonSelectCallback;
        logoutButtonSelectCallback = LogoutButtonSelected;
        logoutButtonDVDMI.Selected += logoutButtonSelectCallback;
        forgotPasswordButtonSelectCallback = ForgotPasswordSelected;
        forgotPasswordButtonDVDMI.Selected += forgotPasswordButtonSelectCallback;
        // Selecting either text box deselects the other, so only one box is selected at a time.
        emailSelected = new DVDMenu.delegateWithNoParams(EmailSelected);
        email.menuItem.Selected += emailSelected;
        passwordSelected = new DVDMenu.delegateWithNoParams(PasswordSelected);
        password.menuItem.Selected += passwordSelected;
    }
    bool attemptingAuth = false;
    float tickerTimer = 0f;
    private DVDMenu.delegateWithNoParams emailSelected;
    private DVDMenu.delegateWithNoParams passwordSelected;

    /// <summary>
    /// Always starts on the email box; control visibility changes only when already logged in.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        email.Select();
        retryStatusText.text = string.Empty;
        if (SableHelper.singleton.LoggedInToSable())
        {
            loginControlsParent.SetActive(false);
            logoutControlsParent.SetActive(true);
            statusText.text = "logged in as\n" + SableHelper.singleton.sessionEmail;
        }
    }
    void EmailSelected()
    {
        password.DeSelect();
    }
    void PasswordSelected()
    {
        email.DeSelect();
    }
    void LoginButtonSelected()
    {
        // Blank or whitespace-only fields fail here without contacting the server.
        if (email.GetText().Trim() == string.Empty || password.GetText().Trim() == string.Empty)
        {
            retryStatusText.text = "login failed\n Please check your username and password";
        }
        else
        {
            // The flag ignores repeat presses while a request is pending; the login controls and
            // back button stay hidden until Update sees a result, or show again at once with no
            // connection.
            if (!attemptingAuth)
            {
                retryStatusText.text = string.Empty;
                attemptingAuth = true;
                loginControlsParent.SetActive(false);
                backButton.SetActive(false);
                if (CastleSetup.get().castleConnection == null)
                {
                    GlobalUtils.DebugLogWarning("null connection on start authentication");
                    attemptingAuth = false;
                    DataStoreLoaded();
                    retryStatusText.text = "Error: Could not connect to server";
                    loginControlsParent.SetActive(true);
                }
                else
                {
                    CastleSetup.get().castleConnection.startAuthenication(email.GetText().Trim(), password.GetText().Trim());
                }
            }
            
        }
    } 
    /// <summary>
    /// DataStoreLoaded stops any loading ticker and shows the back button again before the session
    /// is reset and the fields are cleared.
    /// </summary>
    void LogoutButtonSelected()
    {
        DataStoreLoaded();
        CastleSetup.get().ResetConnection();
        SableHelper.singleton.sessionEmail = string.Empty;
        logoutControlsParent.SetActive(false);
        loginControlsParent.SetActive(true);
        statusText.text = string.Empty;
        email.Clear();
        password.Clear();
        password.DeSelect();
        email.Select();
        if (SableHelper.singleton.ClearGameData != null)
        {
            SableHelper.singleton.ClearGameData();
        }
    }
    void ForgotPasswordSelected()
    {
        if (CastleSetup.get().castleConnection != null)
        {
            Application.OpenURL(CastleSetup.get().castleConnection.ForgotPasswordURL);
        }
    }
    /// <summary>
    /// True from the moment the saved-data request is sent until DataStoreLoaded runs.
    /// </summary>
    bool waitingForDataStoreCallback = false;
	void Update () {
        if (waitingForDataStoreCallback)
        {
            tickerTimer += Time.deltaTime;
            if (tickerTimer > tickerLength)
            {
                tickerTimer = 0f;
                retryStatusText.text += ".";
                // "loading data" has 12 characters, so one dot is added every 0.75 s and the sixth
                // dot brings the length to 18, which resets it at once; the text shows zero to
                // five dots on a 4.5 s cycle.
                if(retryStatusText.text.Length >= 18)
                {
                    retryStatusText.text = "loading data";
                }
            }
        }
        if (attemptingAuth)
        {
            Castle.cmWebConnectionInterface castleConnection = CastleSetup.get().castleConnection;
            if(castleConnection == null)
            {
                // With no connection, attemptingAuth stays true and polling resumes next frame.
                return;
            }
            if (castleConnection.AuthenticationStatus == cmWebConnectionState.ATTEMPT_AUTH)
            {
                tickerTimer += Time.deltaTime;
                if (tickerTimer > tickerLength)
                {
                    tickerTimer = 0f;
                    statusText.text += ".";
                    // Starting from empty, the fifth dot clears the text, so zero to four dots
                    // show.
                    if (statusText.text.Length >= 5)
                    {
                        statusText.text = string.Empty;
                    }
                }
            }
            else
            {
                // Any status other than waiting ends the attempt; the branches below pick the
                // outcome.
                attemptingAuth = false;
                if (castleConnection.AuthenticationStatus == cmWebConnectionState.AUTH_SUCCESS)
                {
                    statusText.text = "logged in as\n"+email.GetText();
                    retryStatusText.text = "loading data";
                    // Set before the load request so the loading ticker runs until
                    // HandleDataStoreData schedules DataStoreLoaded.
                    waitingForDataStoreCallback = true;
                    if (!SableHelper.singleton.SignedIn(email.GetText().Trim()))
                    {
                        // The new ID arrives asynchronously, and with no saved data to wait for,
                        // the loading state ends right away.
                        DataStoreLoaded();
                    }


                    loginControlsParent.SetActive(false);
                    logoutControlsParent.SetActive(true);
                }
                else if (castleConnection.AuthenticationStatus == cmWebConnectionState.AUTH_FAILED)
                {
                    // Shows the back button again, which was hidden when login started.
                    DataStoreLoaded();
                    retryStatusText.text = "login failed\n Please check your username and password";
                    statusText.text = string.Empty;
                    loginControlsParent.SetActive(true);
                    logoutControlsParent.SetActive(false);
                }
                else if (castleConnection.AuthenticationStatus == cmWebConnectionState.CANNOT_FIND_SERVER)
                {
                    DataStoreLoaded();
                    // Errors mentioning "ProxyNameResolution" get a proxy hint that includes the
                    // configured ProxyServer.
                    if (castleConnection.LastError.Contains("ProxyNameResolution"))
                    {
                        retryStatusText.text = "Error: Could not connect to server\n Check Proxy Configuration "+ castleConnection.ProxyServer;
                    }
                    else
                    {
                        retryStatusText.text = "Error: Could not connect to server\n Check Internet Connection.";
                    }

                    statusText.text = string.Empty;
                    loginControlsParent.SetActive(true);
                    logoutControlsParent.SetActive(false);
                }
            }
        }
	}
    public void DataStoreLoaded()
    {
        waitingForDataStoreCallback = false;
        backButton.SetActive(true);
        retryStatusText.text = string.Empty;
    }
}
