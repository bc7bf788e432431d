/*
 * Records the window size and fullscreen flag at startup and drops to windowed mode. On later
 * frames it either restores fullscreen at the desktop size or shrinks a window too big for the
 * desktop, then loads the next scene. Start runs step1 once, and Update calls step2 on every frame
 * after that. step2 does nothing while the screen still reports fullscreen.
 */
using UnityEngine;
//AutoResolutionStartup.cs
//Put in to a -single active- scene just once.
//Sets resolution once at start up, and auto loads the next level.
public class AutoResolutionStartup : MonoBehaviour
{
	bool doneStep1 = false;
	Resolution startupResolution = new Resolution();
	Resolution desktopResolution = new Resolution();
	public bool useAsStartupConfig = true;
	bool startupFullscreen = true;

	void Start()
	{
		doneStep1 = false;
		step1 ();
	}
	
	void Update()
	{
		if(!doneStep1)
		{
			step1();
		}
		else if (doneStep1)
		{
			step2(); 
		}
	}

	void step1()
	{
		startupResolution.width = Screen.width;
		startupResolution.height = Screen.height;
		startupFullscreen = Screen.fullScreen;
		
		Debug.Log ("AutoResolutionStartup.startupResolution: " + startupResolution.width +"," + startupResolution.height);
		if(Screen.fullScreen)
		{
			Screen.SetResolution (startupResolution.width, startupResolution.height, false);
		}
		doneStep1 = true;
	}
	
	void step2()
	{
		if (Screen.fullScreen) 
		{
			// Waits until step1's switch to windowed mode has taken effect; Update retries this on
			// the next frame.
			return;
		}
		desktopResolution.height = Screen.currentResolution.height;
		desktopResolution.width = Screen.currentResolution.width;
		Debug.Log ("AutoResolutionStartup.desktopResolution: " + desktopResolution.width +"," + desktopResolution.height);
		// Example: a 1280x720 fullscreen start goes windowed in step1, then comes back here as
		// fullscreen at the desktop size, e.g. 1920x1080.
		if (startupFullscreen) 
		{
			Debug.Log ("AutoResolutionStartup.Goto Fullscreen");
			Screen.SetResolution (desktopResolution.width, desktopResolution.height, startupFullscreen);
			Debug.Log ("AutoResolutionStartup.Goto Fullscreen Done");
		} 
		else if (startupResolution.width > desktopResolution.width || 
		         startupResolution.height > desktopResolution.height) 
		{
			// A windowed start larger than the desktop, such as 2560x1440 on a 1920x1080 desktop,
			// is shrunk to the desktop size.
			Screen.SetResolution(desktopResolution.width, desktopResolution.height, startupFullscreen);
		}
		
		if (useAsStartupConfig) 
		{
			Debug.Log ("AutoResolutionStartup Load Next Level");
			// Loads the scene one build index after the current one.
			Application.LoadLevel (Application.loadedLevel + 1);
		}
	}
}
