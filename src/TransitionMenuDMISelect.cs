/*
 * On selection, this button calls MenuTransition on menuManager with the menu chosen in the
 * inspector. Start fills an unassigned menuManager through Find.ComponentIfNull with "Main
 * Camera".
 */
using UnityEngine;

[ExecuteInEditMode]
public class TransitionMenuDMISelect : MonoBehaviour
{
	public MenuManager menuManager;
	public MenuManager.Menus menu;
	private DVDMenuItem menuItem;
	private DVDMenu.delegateWithNoParams selectCallback;
	
	void Start()
	{
		Find.ComponentIfNull<MenuManager>(ref menuManager, "Main Camera");
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
	}
	
	private void Select()
	{
		GlobalUtils.DebugLog("clicked transistion: " + menu);
		menuManager.MenuTransition(menu);
	}
}
