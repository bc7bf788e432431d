/*
 * Selecting this level-select entry loads scene levelToLoad + Global.levelOffset, if the level is
 * in range, within the demo limit in demo mode, and unlocked. In demo mode, a level outside those
 * bounds opens the Buy menu instead.
 */
using UnityEngine;

public class SelectLevelDMISelect : MonoBehaviour
{
	public MenuManager manager;
	public int levelToLoad;
	public bool unlocked = false;
	public GameObject lockIcon;

	DVDMenuItem menuItem;
	DVDMenu.delegateWithNoParams selectCallback;
	
	void Start()
	{
		selectCallback = new DVDMenu.delegateWithNoParams(Select);
        menuItem = this.GetComponent<DVDMenuItem>();
        menuItem.Selected += selectCallback;
	}
	
	void Select()
	{
		// The range check uses levelToLoad without Global.levelOffset, while the load adds it.
		if (levelToLoad < Application.levelCount &&
            (!GlobalUtils.inDemoMode || levelToLoad <= GlobalUtils.demoModeLevelLimit))
        {
			// A locked level inside the bounds does nothing; only out-of-bounds picks in demo mode
			// reach Buy.
			if (unlocked == true)
            {
				Global.ShowLevelTransition("Loading Level " + GetComponent<TextMesh>().text);
				Application.LoadLevel(levelToLoad + Global.levelOffset);
			}
		}
        else
        {
            if (GlobalUtils.inDemoMode)
            {
                manager.MenuTransition(MenuManager.Menus.Buy);
            }
        }
	}
}
