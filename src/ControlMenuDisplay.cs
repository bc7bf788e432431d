/*
 * Hides the mobile control options and their parent each time this menu is enabled.
 */
using UnityEngine;

public class ControlMenuDisplay : MonoBehaviour
{
	public GameObject mobileControlsParent;
	public GameObject joystick;
	public GameObject touch;
	public GameObject tilt;
	
	void OnEnable()
	{
		bool active = false;
		mobileControlsParent.SetActive(active);
		joystick.SetActive(active);
		touch.SetActive(active);
		tilt.SetActive(active);
	}
}
