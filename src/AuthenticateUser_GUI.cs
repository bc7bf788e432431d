/*
 * Builds and runs a login screen. setupLayout creates a full-viewport window with email and
 * password fields, login, forgot-password, guest and quit buttons, and a hidden message panel.
 * start puts that window on top of the manager, and hides and reparents whatever window was on
 * top; end restores that window. attemptLogin starts authentication on the connection and hooks
 * updateLogin to the window's update event. updateLogin polls the connection state each update
 * until it leaves ATTEMPT_AUTH, then sets status, unhooks itself and raises OnAuthentication. Tab
 * and Enter handling comes from the manager's key event.
 */
using System;
using Castle;
using UnityEngine;
using static Castle.Defines;
using Castle.Units;


public class AuthenticateUser_GUI
{
	/// <summary>
	/// attemptLogin moves the status from INPUT to IN_PROGRESS, and updateLogin moves it to SUCCESS
	/// or FAILED; nothing here sets it back to INPUT.
	/// </summary>
	public enum AuthenticationStatus
	{
        INPUT,          
        IN_PROGRESS,    
        SUCCESS,        
        FAILED
	}

    public delegate void AuthenticateDelegate(bool success);
    /// <summary>
    /// Raised once for each finished attempt. The flag passed is connection.AuthenticationSuccess,
    /// not the status value.
    /// </summary>
    public event AuthenticateDelegate OnAuthentication;

    /********** PUBLIC FUNCTIONS **********/
    /***
     *  Constructor 
     */
    public AuthenticateUser_GUI(cuiWindowManager manager, cmWebConnectionInterface connection) 
    {
        this.mgr = manager;
        // setupLayout reads mgr (viewport size, key event), so mgr must be assigned before this
        // call; connection is not used during layout.
        setupLayout();
        this.connection = connection;
    }

    public void start()
    {
        Debug.Log("Auth.start without message");
        // An empty message means the message panel stays hidden and both fields stay editable.
        start(string.Empty);
    }

    public void start(string message)
    {
        // The previous top window is remembered so end can restore it. Until then it is made a
        // child of topWindow and hidden.
        prevTopWindow = mgr.getTopWindow();
		mgr.setTopWindow(topWindow);

        if (prevTopWindow != null)
        {
            prevTopWindow.Parent = topWindow;
            prevTopWindow.Show = false;
        }

		topWindow.Show = true;
        mgr.setWindowFocus(loginField);
		
		// Any non-empty message shows the panel and locks both fields read-only until its Ok
		// button calls dismissMessage.
		if(message != string.Empty)
		{
            messageLabel.Value = message;
            messageGroup.Show = true;
            loginField.ReadOnly = true;
            passwordField.ReadOnly = true;
		}
    }

    public void end()
    {
        if(prevTopWindow != null)
        {
            prevTopWindow.Parent = null;
            prevTopWindow.Show = true;
        }
        // Called even when no window was on top before, so the manager's top window is set back to
        // null in that case.
        mgr.setTopWindow(prevTopWindow);
        
        topWindow.Show = false;
    }

    public string LoginName 
    {
        get { return loginField.Value; }
    }

    /// <summary>
    /// The value is stored in showQuit and is applied to the button when it exists; setupLayout
    /// also reads it when creating the button.
    /// </summary>
    public bool ShowQuit
    {
        get { return showQuit; }
        set 
        { 
            showQuit = value;
            if(quitButton != null)
            {
                quitButton.Show = showQuit; 
            }
        }
    }

    /********** PRIVATE FUNCTIONS **********/
    /***
     * BUTTON CALLBACKS
     */
    protected void onLogin(cuiButton sender)
    {
        attemptLogin(loginField.Value, passwordField.Value);
    }

    protected void onQuit(cuiButton sender)
    {
        Application.Quit();
    }

    protected void onGuestLogin(cuiButton sender)
    {
        // Both fields are filled so the visible inputs match the credentials being sent.
        loginField.Value = "guest";
        passwordField.Value = "guest";
        attemptLogin("guest","guest");
    }

    protected void onForgotPassword(cuiButton sender)
    {
        Application.OpenURL(connection.ForgotPasswordURL);
    }

    /// <summary>
    /// This handler stays subscribed to the manager from construction on; the Show check makes it
    /// ignore keys while the screen is hidden.
    /// </summary>
    protected void onKeyStroke(cuiKeyEvent ev)
    {
		if(topWindow.Show)
		{
			// Tab moves focus from login field to password field to login button and back to login
			// field; Shift+Tab goes the other way. When focus lands on the login button, it is set
			// to Hover so the focus can be seen.
			if(ev.isKey(Keycode.TAB, cuiKeyEvent.KeyState.PRESS))
			{
				if(ev.keyDown(Keycode.SHIFT_LEFT) || ev.keyDown(Keycode.SHIFT_RIGHT))
				{	
					if(loginField.Focused)
					{
                        cuiWindowManager_Unity.get().setWindowFocus(loginButton);
						loginButton.State = Castle.cuiButton.ButtonState.Hover;
					}
					else if(passwordField.Focused)
					{
                        cuiWindowManager_Unity.get().setWindowFocus(loginField);
					}
					else
					{
                        cuiWindowManager_Unity.get().setWindowFocus(passwordField);
					}
				}
				else
				{
					if(loginField.Focused)
					{	
                        cuiWindowManager_Unity.get().setWindowFocus(passwordField);
					}
					else if(passwordField.Focused)
					{	
                        cuiWindowManager_Unity.get().setWindowFocus(loginButton);
						loginButton.State = Castle.cuiButton.ButtonState.Hover;
					}
					else
					{
                        cuiWindowManager_Unity.get().setWindowFocus(loginField);
					}
				}
			}
			else if(ev.isKey(Keycode.ENTER, cuiKeyEvent.KeyState.PRESS))
			{
				attemptLogin(loginField.Value, passwordField.Value);
			}
		}
    }

    /// <summary>
    /// Hides the message panel and unlocks the fields that start locked when it was shown.
    /// </summary>
    protected void dismissMessage(cuiButton sender)
    {
        messageGroup.Show = false;
        loginField.ReadOnly = false;
        passwordField.ReadOnly = false;
    }

    protected void attemptLogin(string user, string password)
    {
        // The flag drops repeated clicks or Enter presses while an attempt is running. Only
        // updateLogin clears it, when the connection leaves ATTEMPT_AUTH.
        if (attemptingAuth == false)
        {
            attemptingAuth = true;
            connection.startAuthenication(user.Trim(), password.Trim());
            // updateLogin then runs on every update of topWindow until it unhooks itself.
            topWindow.OnUpdateEvent += updateLogin;
            status = AuthenticationStatus.IN_PROGRESS;
            // The immediate call shows "Connecting" at once. It also finishes the attempt right
            // away if the connection has already left ATTEMPT_AUTH.
            updateLogin();
        }    
    }

    protected void updateLogin()
    {
        if (connection.AuthenticationStatus == cmWebConnectionState.ATTEMPT_AUTH)
        {
            errorWindow.Value = "Connecting" + ticker;
            // Elapsed time adds up, and a dot is added each time the total passes 0.75. The label
            // cycles "Connecting", "Connecting.", up to "Connecting....". When the fifth dot would
            // appear the ticker empties, so a full cycle takes about 3.75 seconds. The timer
            // resets to zero, so any time past 0.75 is dropped.
            updateTimer += mgr.getElapsedTime();
            if (updateTimer > 0.75)
            {
                updateTimer = 0.0f;
                ticker += ".";
                if (ticker == ".....")
                {
                    ticker = string.Empty;
                }
            }
        }
        else
        {
            // A state other than these three leaves status at IN_PROGRESS and the label at its
            // last "Connecting" text, but it still ends the attempt below.
            if (connection.AuthenticationStatus == cmWebConnectionState.AUTH_SUCCESS)
            {
                errorWindow.Value = "Connected!";
                status = AuthenticationStatus.SUCCESS;
            }
            else if (connection.AuthenticationStatus == cmWebConnectionState.AUTH_FAILED)
            {
                status = AuthenticationStatus.FAILED;
                errorWindow.Value = "Error: Your login name and password do not match.";
            }
            else if (connection.AuthenticationStatus == cmWebConnectionState.CANNOT_FIND_SERVER)
            {
                status = AuthenticationStatus.FAILED;

                // A LastError that mentions ProxyNameResolution gets the proxy hint, which shows
                // the configured proxy server; every other server-lookup failure gets the
                // internet-connection hint.
                if(connection.LastError.Contains("ProxyNameResolution"))
                {
                    errorWindow.Value = "Error: Could not connect to server [" + connection.URLServer + "] \n Check Proxy Configuration " + connection.ProxyServer ;
				}
				else
                {
                    errorWindow.Value = "Error: Could not connect to server [" + connection.URLServer + "] \n Check Internet Connection.";
                }
			}

            // The event fires before the handler is unhooked, so a subscriber that calls end still
            // runs while attemptingAuth is true.
            if(OnAuthentication != null)
            {
                OnAuthentication(connection.AuthenticationSuccess);
            }

            // Unhooking and clearing the flag lets the next attemptLogin start a new attempt.
            topWindow.OnUpdateEvent -= updateLogin;
            attemptingAuth = false;
        }
    }

    public cuiWindow TopWindow { get { return topWindow; } }
    public bool isOpen()
    {
        // The screen counts as open only when its window is attached to a window manager and
        // shown.
        return (topWindow.WindowManager != null && topWindow.Show);
    }

	public AuthenticationStatus getStatus()
	{
		return status;
	}

    public bool ShowGuestButton
    {
        get { return guestButton.Show; }
        // The guest and forgot-password buttons are placed at the same spot below the login
        // button, so this setter shows one and hides the other.
        set { guestButton.Show = value; forgotPWButton.Show = !value; }
    }

    /// <summary>
    /// Font data must be loaded from the resource before the getFont lookups can find these names.
    /// </summary>
    private void setupLayout()
    {
        // Load up the fonts used
        dtManager.getDTManager().loadSourceFromResource("CastleResources/Data/castleFonts_df");

        dtFontInterface boldFont = dtManager.getDTManager().getFont("Castle.Login.Bold");
        dtFontInterface normFont = dtManager.getDTManager().getFont("Castle.Login");
        dtFontInterface textFont = dtManager.getDTManager().getFont("Castle.Login.Button");
                
        // Set up a group which is the basis of the authentication screen
        topWindow = cuiWindow.makeWindow(null, "Authentication.TopWindow");
		// The top window is sized once, here, to the viewport resolution at construction time.
		topWindow.Size = mgr.getViewport().Resolution;

        cuiWindow loginGroup = cuiWindow.makeWindow(topWindow, "Authentication.LoginGroup");
        // The login group takes 60% by 50% of the screen and is centered. Its border child is 110%
        // of its size and also centered, so it reaches past the group's edges.
        loginGroup.sizeRelativeToParent(0.6f, 0.5f);
        cuiSizer.centerOnParent(loginGroup);
		loginGroup.Background = cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty);
        loginGroup.Background.sizeRelativeToParent(1, 1);
		
		cuiTexturedWindow textureBorder = cuiTexturedWindow.makeTexturedWindow(loginGroup, "CastleResources/Textures/simpleBorder", string.Empty);
		textureBorder.sizeRelativeToParent(1.1f, 1.1f);
		cuiSizer.centerOnParent(textureBorder);
		
        errorWindow = cuiLabel.makeLabel(loginGroup, string.Empty, "Authentication.ErrorLabel");
		errorWindow.sizeRelativeToParent(1, 0.3f);
        errorWindow.Font = boldFont;

        cuiWindow userGroup = cuiWindow.makeWindow(loginGroup);
        userGroup.sizeRelativeToParent(1, 0.3f);
        // Rows sit at one third and two thirds of the group height. For a group 300 high, the
        // email row is at y=100 and the password row at y=200. In each row the field starts at 40%
        // of the width and takes the remaining 60%.
        userGroup.Pos = new Vector2i(0, 1.0f * loginGroup.Size.y / 3);
        cuiLabel userLabel = cuiLabel.makeLabel(userGroup, "Login Email:", string.Empty);
        userLabel.Pos = new Vector2i(0, 0);
        userLabel.sizeRelativeToParent(0.35f, 1);
        userLabel.Font = boldFont;
        loginField = cuiTextField.makeTextField(userGroup, string.Empty, "Authentication.Username");
        loginField.Pos = new Vector2i(0.4f * userGroup.Size.x, 0.0f);
        loginField.sizeRelativeToParent(0.6f, 0.3f);
        loginField.Font = normFont;
		loginField.Background = cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty);
        loginField.Background.sizeRelativeToParent(1,1);        

        cuiWindow pwGroup = cuiWindow.makeWindow(loginGroup);
        pwGroup.sizeRelativeToParent(1, 0.3f);
        pwGroup.Pos = new Vector2i(0, 2 * loginGroup.Size.y / 3);
        cuiLabel pwLabel = cuiLabel.makeLabel(pwGroup, "Password:", string.Empty);
        pwLabel.Pos = new Vector2i(0, 0);
        pwLabel.sizeRelativeToParent(0.35f, 1);
        pwLabel.Font = boldFont;
        passwordField = cuiTextField.makeTextField(pwGroup, string.Empty, "Authentication.Password");
        passwordField.Pos = new Vector2i(0.4f * pwGroup.Size.x, 0.0f);
        passwordField.sizeRelativeToParent(0.6f, 0.3f);
        passwordField.Mode = cuiTextField.TextFieldMode.Password;
        passwordField.Font = normFont;
		passwordField.Background = cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty);
        passwordField.Background.sizeRelativeToParent(1,1);        

        loginButton = cuiButton.makeButton(topWindow, "Login", "Authenication.Login");
        loginButton.sizeRelativeToParent(0.5f, 0.08f);
        // The button sits 5% below the login group's bottom edge. For a group at y=150 with height
        // 300, (150+300)*1.05 = 472.5, which becomes y=472 after the int cast.
        cuiSizer.centerHorizontalOnParent(loginButton, (int)((loginGroup.Pos.y + loginGroup.Size.y) * 1.05f));
        loginButton.onClickDelegate += onLogin;
        loginButton.Font = textFont;
		loginButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty));
    	loginButton.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground_Yellow", string.Empty));
 		loginButton.getTexture(cuiButton.ButtonState.Normal).sizeRelativeToParent(1,1);
 		loginButton.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(1,1);
		
        forgotPWButton = cuiButton.makeButton(topWindow, "Forget your Password?", "Authenication.ForgotPassword");
        forgotPWButton.sizeRelativeToParent(0.5f, 0.08f);
        // Same spacing rule as the login button, but 2% below its bottom edge.
        cuiSizer.centerHorizontalOnParent(forgotPWButton, (int)((loginButton.Pos.y + loginButton.Size.y) * 1.02f));
        forgotPWButton.onClickDelegate += onForgotPassword;
        forgotPWButton.Font = textFont;
		forgotPWButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty));
    	forgotPWButton.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground_Yellow", string.Empty));
 		forgotPWButton.getTexture(cuiButton.ButtonState.Normal).sizeRelativeToParent(1,1);
 		forgotPWButton.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(1,1);
		
		guestButton = cuiButton.makeButton(topWindow, "Login as Guest", "Authenication.GuestLogin");
		guestButton.sizeRelativeToParent(0.5f, 0.08f);
		cuiSizer.centerHorizontalOnParent(guestButton, (int)((loginButton.Pos.y + loginButton.Size.y) * 1.02f));
		guestButton.onClickDelegate += onGuestLogin;
		guestButton.Font = textFont;
		guestButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty));
    	guestButton.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground_Yellow", string.Empty));
 		guestButton.getTexture(cuiButton.ButtonState.Normal).sizeRelativeToParent(1,1);
 		guestButton.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(1,1);
 		// The guest button starts hidden; ShowGuestButton swaps it with the forgot-password
 		// button.
 		guestButton.Show = false;
		
        // The message panel covers the whole top window and is created after the login controls.
        // It stays hidden until start receives a message.
        messageGroup = cuiWindow.makeWindow(topWindow, "Authentication.MessageGroup");
        messageGroup.sizeRelativeToParent(1, 1);
		messageGroup.Background = cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty);
        messageGroup.Background.sizeRelativeToParent(1, 1);
		
		
		textureBorder  = cuiTexturedWindow.makeTexturedWindow(messageGroup, "CastleResources/Textures/simpleBorder", string.Empty);
		textureBorder.sizeRelativeToParent(0.6f, 0.65f);
		cuiSizer.centerHorizontalOnParent(textureBorder, 0.15f);
		
        messageLabel = cuiLabel.makeLabel(textureBorder, string.Empty, string.Empty);
        messageLabel.RelativePos = new Vector2f(0.05f, 0);
        messageLabel.sizeRelativeToParent(0.9f, 0.8f);
        messageLabel.Font = textFont;
        cuiButton dismisser = cuiButton.makeButton(textureBorder, "Ok", string.Empty);
        dismisser.sizeRelativeToParent(0.3f, 0.15f);
        cuiSizer.centerHorizontalOnParent(dismisser, 0.82f);
        dismisser.Font = textFont;
		dismisser.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty));
    	dismisser.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground_Yellow", string.Empty));
 		dismisser.getTexture(cuiButton.ButtonState.Normal).sizeRelativeToParent(1,1);
 		dismisser.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(1,1);
        dismisser.onClickDelegate += dismissMessage;
        messageGroup.Show = false;

        quitButton = cuiButton.makeButton(topWindow, "Quit", "Authenication.Quit");
        quitButton.sizeRelativeToParent(0.25f, 0.08f);
        quitButton.onClickDelegate += onQuit;
        quitButton.Font = textFont;
		quitButton.setTexture(cuiButton.ButtonState.Normal, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground", string.Empty));
    	quitButton.setTexture(cuiButton.ButtonState.Hover, cuiTexturedWindow.makeTexturedWindow(null, "CastleResources/Textures/shadeBackground_Yellow", string.Empty));
 		quitButton.getTexture(cuiButton.ButtonState.Normal).sizeRelativeToParent(1,1);
 		quitButton.getTexture(cuiButton.ButtonState.Hover).sizeRelativeToParent(1,1);
        // Applies showQuit, which is true by its field initializer at this point.
        quitButton.Show = showQuit;

        // The key handler is added once here; onKeyStroke's own Show check gates it.
        mgr.OnKeyEvent += onKeyStroke;

    }
    
    /********** PRIVATE MEMBERS **********/
    /*** BOOLEANS ***/
    private bool attemptingAuth = false;
    private bool showQuit = true;

    /*** CONNECTIONS AND SINGLETONS ***/
    private cmWebConnectionInterface connection;

    /*** FLOATS ***/
    private float updateTimer;

    /*** STRINGS ***/
    private string ticker = string.Empty;

    /*** FIXED OBJECTS ***/
    private cuiWindowManager mgr;
    /// <summary>
    /// Set by start and read by end; null when nothing was on top before start.
    /// </summary>
    private cuiWindow prevTopWindow;


    /*** GUI OBJECTS ***/
	private cuiWindow topWindow;
    private cuiWindow messageGroup;
    private cuiLabel messageLabel;

    private cuiLabel errorWindow;
    private cuiTextField loginField;
    private cuiTextField passwordField;
    private cuiButton loginButton;
    private cuiButton guestButton;
    private cuiButton forgotPWButton;

    private cuiButton quitButton;

    /// <summary>
    /// Read through getStatus; changed only by attemptLogin and updateLogin.
    /// </summary>
    private AuthenticationStatus status = AuthenticationStatus.INPUT;
};
