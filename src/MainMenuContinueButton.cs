/*
 * The label of this start button holds its state. Each enable reads Global.CheckProgress and shows
 * "NEW GAME" at level 1 or "CONTINUE" otherwise. Selecting it picks a transition message from that
 * label, shows it and calls Global.LoadGame.
 */
using UnityEngine;

public class MainMenuContinueButton : MonoBehaviour
{
    int playerProgressLevel;
	TextMesh text3d;

	public MenuManager manager;
	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	void OnEnable()
	{
        playerProgressLevel = Global.CheckProgress();
        GlobalUtils.DebugLog("Player has progressed to level " + playerProgressLevel);
		// The TextMesh is fetched here rather than in Start because OnEnable runs first.
		if(text3d == null) text3d = GetComponent<TextMesh>();
		
        if (playerProgressLevel == 1)
        {
            text3d.text = "NEW GAME";
        }
        else
        {
            text3d.text = "CONTINUE";
        }
	}
	
	// Use this for initialization
	void Start()
    {
		selectCallback	= new DVDMenu.delegateWithNoParams(Select);
		menuItem		= this.GetComponent<DVDMenuItem>();
		
		menuItem.Selected += selectCallback;
		
		Find.ComponentIfNull<MenuManager>(ref manager, "Managers");
	}
	
	void Select()
	{
		string transitionMsg = string.Empty;
		// This compares against the literal set in OnEnable, so the two strings must stay
		// identical.
		if(text3d.text == "NEW GAME")
		{
			transitionMsg = "Osy begins a new journey.";
		} else {
			transitionMsg = "Osy continues her quest.";
		}
		
		Global.ShowLevelTransition(transitionMsg);
		Global.LoadGame();
	}
}
