/*
 * Each instance is one mobile control style option. Selecting it writes its style into the
 * Controls component, saves it to PlayerPrefs and moves the shared selectedCrystal marker onto
 * this option's togglePos. It also starts a coroutine showing a tutorial line for that style.
 * OnEnable re-runs the marker check, so the crystal sits on the active option whenever the menu
 * appears. OnDisable blanks the shared tutorial text and hides its background.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ControlsMenuDMISelect : MonoBehaviour
{
	public Controls osyControls;
	public Controls.MobileControlType mobileControl;
	public GameObject selectedCrystal;
	public GameObject togglePos;
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	// Use this for initialization
	void Start()
	{
		// An osyControls assigned in the inspector is kept; only a missing one is looked up on
		// "Osy_sphere".
		if (osyControls == null) osyControls = GameObject.Find("Osy_sphere").GetComponent<Controls>();
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
	}
	
	void OnEnable()
	{
		CheckSelected();
	}
	
	void OnDisable()
	{
		if (Global.tutorialText != null) Global.tutorialText.text = string.Empty;
		if (Global.blackTutorialTextBackground != null) Global.blackTutorialTextBackground.renderer.enabled = false;
	}
	
	void Select()
	{
		GlobalUtils.DebugLog("Selected Mobile Control Sytle: " + mobileControl);
		
		osyControls.mobileControlType = mobileControl;
		
		CheckSelected();
		
		// The enum is stored as its int value under "MobileControls", so saved values depend on
		// the order of Controls.MobileControlType.
		PreviewLabs.PlayerPrefs.SetInt("MobileControls", (int)mobileControl);
		GlobalUtils.DebugLog("set prefs to: " + mobileControl + " : " + (int)mobileControl);
		GlobalUtils.DebugLog("Switched controls to: " + mobileControl);
		switch (mobileControl)
		{
			case Controls.MobileControlType.Joystick:
				// The coroutine is started on this component, so it stops if this menu's
				// GameObject is deactivated.
				StartCoroutine(osyControls.DisplayTutorialText("To use Joystick style, press your finger on\n the screen and drag to control Osy."));
				break;
			case Controls.MobileControlType.Tap:
				StartCoroutine(osyControls.DisplayTutorialText("To use Touch style, press your finger on the \nscreen. Osy will move towards your finger."));
				break;
			case Controls.MobileControlType.Tilt:
				StartCoroutine(osyControls.DisplayTutorialText("To use Tilt style, hold the device at a comfortable \nviewing angle. After resuming, tilt the device to control Osy."));
				break;
		}
	}
	
	public void CheckSelected()
	{
		// Unity calls OnEnable before Start, so CheckSelected can run before Start has resolved
		// osyControls and must look it up itself.
		if(osyControls == null) osyControls = GameObject.Find("Osy_sphere").GetComponent<Controls>();
		
		// Only the option matching the current style moves the crystal; the non-matching instances
		// leave it where it is.
		if (osyControls.mobileControlType == mobileControl)
		{
			selectedCrystal.transform.position = togglePos.transform.position;
		}
	}
}
