/*
 * Start copies the standalone URL, title and message into private fields. Selection hands them to
 * MenuManager and transitions to openURL. The URL is opened only if the prompt is answered Yes.
 */
using UnityEngine;

public class urlDMISelect : MonoBehaviour
{
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	MenuManager menuManager;
	
	string url, yesNoTitle, yesNoMessage;
	
	public string iOSURL, iOSyesNoTitle, iOSyesNoMessage, androidURL, androidYesNoTitle, androidYesNoMessage, amazonURL, amazonYesNoTitle, amazonYesNoMessage, standaloneURL, standaloneYesNoTitle, standaloneYesNoMessage;
	
	// Use this for initialization
	void Start()
	{
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
		menuItem = this.GetComponent<DVDMenuItem>();
		menuItem.Selected += selectCallback;
		
		Find.ComponentIfNull<MenuManager>(ref menuManager, "Menu");
		url			= standaloneURL;
		yesNoTitle	= standaloneYesNoTitle;
		yesNoMessage= standaloneYesNoMessage;
	}
	
	void Select()
	{
		// MenuTransition uses the title and message at once to fill the prompt, so all three
		// fields must be set first. urlToOpen is used later, on Yes.
		menuManager.urlToOpen = url;
		menuManager.yesNoTitle = yesNoTitle;
		menuManager.yesNoMessage = yesNoMessage;
		menuManager.MenuTransition(MenuManager.Menus.openURL);
	}
}
