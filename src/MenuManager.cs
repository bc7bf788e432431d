/*
 * The menu state machine. MenuTransition hides the menu parents with HideAll, resets time and
 * activates the parent for the requested Menus value. For Start, LevelSelect, Extras and Audio it
 * also moves camAnim to a numbered magnet. It then records the menu being left in the static
 * backMenu and the new one in currentMenu. ClearData and openURL share the YesNoPrompt under
 * deleteDataParent and rewire its yes/no handlers each time. openURL reads urlToOpen, yesNoTitle
 * and yesNoMessage, which callers must set first. Start opens Buy after a finished demo, otherwise
 * the Start menu.
 */
using UnityEngine;

public class MenuManager : MonoBehaviorSingleton<MenuManager>
{
	public enum Menus
	{
		MainMenu,
		LevelSelect,
		Extras,
		HUD,
		Start,
		About,
		Credits,
		Osy,
		iBook,
		Audio,
		ClearData,
		openURL,
		Buy,
		SABLELogin
	};
	/// <summary>
	/// Both are static, so back buttons such as BackButtonDMISelect can read backMenu without a
	/// reference to this instance.
	/// </summary>
	public static Menus currentMenu;
	public static Menus backMenu;
	public GameObject mainMenuParent;
	public MainMenuCamAnim camAnim;
	public GameObject levelSelectParent;
	public GameObject missionBriefingParent;
	public GameObject transporterSelectParent;
	public GameObject creditsParent;
	public GameObject extrasParent;
	public GameObject aboutParent;
	public GameObject osyParent;
	public GameObject iBookParent;
	public GameObject audioSettingsParent;
	public GameObject deleteDataParent;
    public GameObject BuyGameParent;
	public GameObject SableLoginParent;
	public GameObject uiCam;
	public YesNoPrompt ynPrompt;
	public LevelListData lvlListData;
	/// <summary>
	/// These hold the handlers currently attached to the prompt's yes and no items.
	/// </summary>
	private DVDMenu.delegateWithNoParams y;
	private DVDMenu.delegateWithNoParams n;
	
	public string urlToOpen, yesNoTitle, yesNoMessage;
	/// <summary>
	/// This is the menu to return to when the openURL prompt is answered. It is captured when the
	/// prompt opens.
	/// </summary>
	private Menus yesNoReturnToMenu;

	void Start()
    {
        if (Global.finishedDemo)
        {
            MenuManager.backMenu = MenuManager.Menus.Start;
            MenuTransition(Menus.Buy);
            Global.finishedDemo = false;
        }
        else
        {
            MenuTransition(Menus.Start);
        }
    }
	
	public void HideAll()
	{
		mainMenuParent.SetActive(false);
		levelSelectParent.SetActive(false);
		extrasParent.SetActive(false);
		audioSettingsParent.SetActive(false);
		creditsParent.SetActive(false);
		aboutParent.SetActive(false);
		osyParent.SetActive(false);
		iBookParent.SetActive(false);
		deleteDataParent.SetActive(false);
        BuyGameParent.SetActive(false);
		SableLoginParent.SetActive(false);
	}
	
	public void MenuTransition(Menus newMenu)
	{
		// HideAll does not touch uiCam, missionBriefingParent or transporterSelectParent, so those
		// keep their state across transitions.
		HideAll();
		// This runs on every transition, so a paused or slowed scene never carries its time
		// settings into a menu.
		ResetTime();
		switch (newMenu)
		{
			case Menus.Start:
				mainMenuParent.SetActive(true);
				// The first argument picks a camera magnet by index: 0 Start, 1 LevelSelect, 2
				// Extras, 3 Audio.
				camAnim.MoveCamToMagnet(0, 0.1f);
				break;
			case Menus.LevelSelect:
				levelSelectParent.SetActive(true);
				camAnim.MoveCamToMagnet(1, 0.1f);
				break;
			case Menus.Extras:
				extrasParent.SetActive(true);
				camAnim.MoveCamToMagnet(2, 0.1f);
				break;
			case Menus.HUD:
				uiCam.SetActive(true);
				break;
			case Menus.Credits:
				creditsParent.SetActive(true);
				break;
			case Menus.About:
				aboutParent.SetActive(true);
				break;
			case Menus.Osy:
				osyParent.SetActive(true);
				break;
			case Menus.iBook:
				iBookParent.SetActive(true);
				break;
			case Menus.Audio:
				audioSettingsParent.SetActive(true);
				camAnim.MoveCamToMagnet(3, 0.1f);
				break;
			case Menus.ClearData:
				GlobalUtils.DebugLog(currentMenu.ToString());
				// The Clear All Data text and handlers are installed only when arriving from Audio
				// or Start. From any other menu the prompt shows its last title and message, with
				// no handlers added here.
				if (currentMenu == Menus.Audio ||
					currentMenu == Menus.Start
					)
				{
					ynPrompt.title = "Clear All Data";
					ynPrompt.message = "Are you sure you want to delete saved progress?";
					
					//add Yes No callbacks
					y = new DVDMenu.delegateWithNoParams(ClearAllData);
					n = new DVDMenu.delegateWithNoParams(ReturnToMainMenu);
					// Nulling before += leaves exactly one handler per button, not one more on
					// each visit.
					ClearYesNoDelegates();
					ynPrompt.yesDMI.Selected	+= y;
					ynPrompt.noDMI.Selected		+= n;
				}
				deleteDataParent.SetActive(true);
				break;
			case Menus.openURL:
				// This is read before currentMenu is overwritten at the end of this method, so No
				// returns to the menu that opened the prompt.
				yesNoReturnToMenu = currentMenu;
				ynPrompt.title = yesNoTitle;
				ynPrompt.message = yesNoMessage;
				
				//add Yes No callbacks
				y = new DVDMenu.delegateWithNoParams(OpenURL);
				n = new DVDMenu.delegateWithNoParams(YesNoReturnToMenu);
				ClearYesNoDelegates();
				ynPrompt.yesDMI.Selected	+= y;
				ynPrompt.noDMI.Selected		+= n;
				deleteDataParent.SetActive(true);
				break;
            case Menus.Buy:
                BuyGameParent.SetActive(true);
                break;
			case Menus.SABLELogin:
				SableLoginParent.SetActive(true);
				break;
		}

        // backMenu keeps its old value when leaving Buy or a yes/no prompt. Back from a menu
        // reached through a prompt therefore never lands on the prompt itself.
        if (currentMenu != Menus.Buy)
        {
            if (currentMenu != Menus.openURL &&
                currentMenu != Menus.ClearData)
            {
                backMenu = currentMenu;
            }
        }
		currentMenu = newMenu;
	}
	
	void OpenURL()
	{
		// Returning first also clears the prompt handlers before the URL is opened.
		YesNoReturnToMenu();
		GlobalUtils.OpenURL(urlToOpen);
	}
	
	void ClearYesNoDelegates()
	{
		ynPrompt.yesDMI.Selected	= null;
		ynPrompt.noDMI.Selected		= null;
	}
	
	void YesNoReturnToMenu()
	{
		// Clearing first removes the handler that is running now from the prompt.
		ClearYesNoDelegates();
		MenuTransition(yesNoReturnToMenu);
	}
	
	void ReturnToMainMenu()
	{
		ClearYesNoDelegates();
		MenuTransition(Menus.Start);
	}
	
	void ClearAllData()
	{
		Global.singleton.ClearAllSaveData();
		ReturnToMainMenu();
		// After the wipe and the return to Start, a logged-in SABLE session requests a new
		// assignment ID.
		if (SableHelper.singleton.LoggedInToSable())
		{
			SableHelper.singleton.RequestNewAssignmentID();
		}
	}
	
	public void ShowMembrane(int membrane)
	{
		if (QualitySettings.GetQualityLevel() > 0)
		{
		}
	}
	
	void ResetTime()
	{
		Time.timeScale = 1.0f;
		// A physics step of 0.02 s gives 50 fixed updates per second at timeScale 1.
		Time.fixedDeltaTime = 0.02f;
	}
}
