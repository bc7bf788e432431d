/*
 * On selection, the back button asks the MenuManager on the "Menu" object to transition to the
 * static backMenu that MenuTransition records.
 */
using UnityEngine;

public class BackButtonDMISelect : MonoBehaviour
{
	MenuManager menuManager;
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	// Use this for initialization
	void Start()
	{
		menuManager	= GameObject.Find("Menu").GetComponent<MenuManager>();
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
	}
	
	void Select()
	{
		menuManager.MenuTransition(MenuManager.backMenu);
	}
}
