/*
 * A zone that shows a tutorial text, on the black backdrop, while Osy is inside it: the desktop
 * text, or on mobile the text MobileControlTutorialText picks for the control type. It shows once
 * per life; LevelManager's ResetTutorialTriggers after a respawn arms it again.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public static bool inTrigger = false;
	public string tutorialText;
	public string mobileTutorialText;
	bool shown = false;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == Global.osySphere && !shown)
		{
			shown = true;
			inTrigger = true;
			Global.tutorialText.text = Application.isMobilePlatform ? mobileTutorialText : tutorialText;
			Global.tutorialText.renderer.enabled = true;
			Global.blackTutorialTextBackground.renderer.enabled = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject == Global.osySphere && inTrigger)
		{
			inTrigger = false;
			Global.tutorialText.text = string.Empty;
			Global.tutorialText.renderer.enabled = false;
			Global.blackTutorialTextBackground.renderer.enabled = false;
		}
	}

	public void Reset()
	{
		shown = false;
	}
}
