/*
 * Start reads the mobile control type from Global.controlsComponent once. It then copies the
 * matching inspector string into the TutorialTrigger's mobileTutorialText. A scheme chosen after
 * Start is not reflected.
 */
using UnityEngine;

public class MobileControlTutorialText : MonoBehaviour
{
	Controls.MobileControlType controls;
	public TutorialTrigger trigger;
	public string joystickTut, touchTut, tiltTut;
	
	// Use this for initialization
	void Start()
	{
		controls = Global.controlsComponent.mobileControlType;
		
		Find.ComponentIfNull<TutorialTrigger>(ref trigger, gameObject);
		switch (controls)
		{
			case Controls.MobileControlType.Joystick:
				trigger.mobileTutorialText = joystickTut;
				break;
			case Controls.MobileControlType.Tap:
				trigger.mobileTutorialText = touchTut;
				break;
			case Controls.MobileControlType.Tilt:
				trigger.mobileTutorialText = tiltTut;
				break;
		}
	}
	
	void Update()
	{
	}
}
