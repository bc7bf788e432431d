/*
 * When its DVDMenuItem is selected, this button calls Global.BackToMainMenu.
 */
using UnityEngine;

public class PauseMainMenuButtonDMISelect : MonoBehaviour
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
		Global.BackToMainMenu();
	}
}
