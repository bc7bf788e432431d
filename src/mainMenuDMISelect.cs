/*
 * Subscribes Select to its DVDMenuItem and fills an unassigned manager through
 * Find.ComponentIfNull with "Managers"; selecting it runs no action of its own.
 */
using UnityEngine;

public class mainMenuDMISelect : MonoBehaviour
{
	public MenuManager manager;
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	void Start()
	{
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
        menuItem = this.GetComponent<DVDMenuItem>();
        menuItem.Selected += selectCallback;

		Find.ComponentIfNull<MenuManager>(ref manager, "Managers");
	}
	
	void Select()
	{
	}
}
