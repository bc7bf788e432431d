/*
 * Each selection of the attached DVDMenuItem pauses the game or resumes it, depending on
 * Global.paused.
 */
using UnityEngine;

public class PauseButtonDMISelect : MonoBehaviour
{
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	// Use this for initialization
	void Start()
	{
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
	}

	void Select()
	{
		if (Global.paused) Global.UnPause();
		else Global.Pause();
	}
}
