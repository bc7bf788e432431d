/*
 * Holds the game's shared state for the persistent player, cameras and HUD. Awake caches those
 * scene objects in static fields, keeps the player and cameras across scene loads, and applies the
 * saved mobile-control preference. Progress is stored in PlayerPrefs under "level". When
 * SableHelper reports a login, progress is also uploaded as a space-separated string, which
 * LoadGameFromDataStoreString reads back. Star pickups go from CoinCollected through AddStar,
 * which loads the next scene once every star is taken. LevelManager then sets levelWasLoaded so
 * that Update hides the loading screen and advances the music. Every other method uses the objects
 * Awake cached, so Awake must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class Global : MonoBehaviorSingleton<Global>
{	
	public static GameObject osySphere;
	public static Rigidbody osyRigidbody;
	public static GameObject cam;
	public static GameObject UIcam;
	public static TextMesh tutorialText;
	public static bool forcedInitialize = false;
	
	/// <summary>
	/// Stars collected in the current level; Update compares this with prevStarCount and refreshes
	/// the counter only when it changes.
	/// </summary>
	public static int starCount;
	private int prevStarCount;
	public static bool OsyDiedOnThisLevel = false;
	public static bool respawning = false;
	public static bool recovering = false;
	public static bool loadingNextLevel = false;
	public static bool finishedDemo = false;
	
	DeviceOrientation lastOrientation;

	public static float tutorialTime = 10f;
	private static float movableCrystalSoundDelay = 10f;

	// for multiple levels
	public AudioClip[] music = new AudioClip[2];
	
	/// <summary>
	/// Highest unlocked level as stored under "level" and refreshed by CheckProgress; LoadGame adds
	/// levelOffset to turn it into a scene index.
	/// </summary>
	public static int savedLevel;
 	
	public static TextMesh counter;
	private static int nextLevel;
	
	public static GameObject starIcon;
	public static GameObject levelTransitionSplash;
	public static GameObject blackTutorialTextBackground;

	private static GameObject plusButton;
	private static GameObject minusButton;
	private static GameObject pauseButton;
	private static GameObject pauseMenu;
	private static GameObject mobileControlsParent;
	
	public static Vector3 startPos;

	private static Vector3 lastStarPos;

	public static Controls controlsComponent;
	
	public static bool inPureWater;
	
	public static int titleMenu = 1;

	/// <summary>
	/// Scene index of the first playable level; Awake hides the controls and pause UI in any scene
	/// below it.
	/// </summary>
	public static int firstLevel = 2;
	public static int levelOffset = 1; //if first level isn't the first content level.

    public static int currentMusic;

	public static bool playedOxyVentSound = false;
    /// <summary>
    /// Time.time when the movable-crystal sound last played, used to throttle
    /// PushingMovableCrystal.
    /// </summary>
    private static float lastMovableCrystalSoundTime = 0;

    public bool debug=false;

	public Material pcCredits;
	public Material pcLvlTransition;

    
	//experimental
	public static float starTimer;

	// to keep track of how many stars are in the level.	
	public static int lvlStarNum; 

	public static LevelManager lvlManager;

	public static bool paused;

	public static Transform trailTransform;

	public static WaterParticleSystemTiler waterTiles;

	public static bool playerCanPause = false;

	private static float levelCompletionTime;

	/// <summary>
	/// Set by LevelManager.OnLevelWasLoaded and cleared by Update once the loading screen is
	/// hidden.
	/// </summary>
	public static bool levelWasLoaded = false;
	
	void Awake()
	{
		currentMusic = 0;
		audio.volume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
		CheckProgress();
		osySphere = GameObject.FindWithTag("Player");

		waterTiles = GameObject.Find("WaterParticleSystemTiler").GetComponent<WaterParticleSystemTiler>();

        cam = GameObject.FindWithTag("MainCamera");
        if (UIcam == null)
        { //only try to find the cam if it hasn't been 
            //assigned in the inspector
            UIcam = GameObject.FindWithTag("UI Camera");
        }
		// Needs UIcam, so it must be assigned in the inspector or found by the "UI Camera" tag
		// above.
		levelTransitionSplash = UIcam.transform.FindChild("Cube").gameObject;
		blackTutorialTextBackground = UIcam.transform.FindChild("black").gameObject;
		tutorialText = GameObject.FindWithTag("tutorialText").GetComponent<TextMesh>();
		minusButton = GameObject.Find ("minus");
		plusButton = GameObject.Find ("plus");
		pauseButton = GameObject.Find ("pause");
		Find.GameobjectIfNull(ref pauseMenu, "PauseMenu");
		starIcon = GameObject.FindWithTag("star");
		counter = starIcon.GetComponentInChildren<TextMesh>();
		EnableStarCounter(false);
		trailTransform = GameObject.Find ("trailAnim").GetComponent<Transform>();

		controlsComponent = osySphere.GetComponent<Controls>();
		
		//pull preference if it exists.
		if(PlayerPrefs.HasKey("MobileControls"))
		{
			SetMobileControlType(PlayerPrefs.GetInt("MobileControls"), false); //don't need to 
			//save back what we just loaded !
		}else{
			// With no stored preference, control type 0 is applied and saved, so the key exists on
			// the next launch.
			SetMobileControlType(0, true);
		}
		
		// These three objects survive scene loads, so ResetGame and BackToMainMenu must destroy
		// them before returning to the title scene.
		DontDestroyOnLoad(cam);
		DontDestroyOnLoad(osySphere);
		DontDestroyOnLoad(UIcam);
				
		// Scenes before firstLevel start with the controls, the pause button and the pause menu
		// hidden.
		if(Application.loadedLevel < firstLevel){
			HideControls();
			EnablePauseButton(false);
			EnablePauseMenu(false);
		}
		
	}

	void Start()
	{
		// SableHelper raises ClearGameData to reset the local saves and LoadFromDataStoreString
		// once dataStoreString holds downloaded progress.
		MonoBehaviorSingleton<SableHelper>.singleton.ClearGameData += ClearAllSaveData;
		MonoBehaviorSingleton<SableHelper>.singleton.LoadFromDataStoreString += LoadGameFromDataStoreString;
	}

	public static void SetMobileControlType(int controlTypeIntVal, bool saveToPlayerPrefs = true)
	{
		// The int is cast straight to Controls.MobileControlType with no range check.
		controlsComponent.mobileControlType = (Controls.MobileControlType)controlTypeIntVal;
		if(saveToPlayerPrefs)
		{
			PlayerPrefs.SetInt("MobileControls", controlTypeIntVal);
		}

		GlobalUtils.DebugLog("setting mobile control preferences: " + (Controls.MobileControlType)controlTypeIntVal + " : " + controlTypeIntVal);
	}

	/// <summary>
	/// Stores the unlocked level and refreshes savedLevel through CheckProgress. On the title scene
	/// it also rebuilds the level list so the menu shows the new value.
	/// </summary>
	public static void SetProgress(int lastUnlockedLevel)
	{
 		PlayerPrefs.SetInt("level", lastUnlockedLevel);
		CheckProgress();
		if(Application.loadedLevel == titleMenu)
		{
			MonoBehaviorSingleton<MenuManager>.singleton.lvlListData.ReloadLevelList();
		}
		GlobalUtils.DebugLog("set level progress to " + lastUnlockedLevel);
	}

	public static int CheckProgress()
	{
		savedLevel = PlayerPrefs.GetInt("level", 1); //retrieves the num after Osy 
		//W_1 = 1, W_2 = 2, etc.
		return savedLevel;
	}

	/// <summary>
	/// Shows the two pirateMessage lines one after the other, and only when GlobalUtils.pirated is
	/// set; otherwise it ends at once.
	/// </summary>
	public IEnumerator piracyCheck() {
		if (GlobalUtils.pirated) {
			yield return StartCoroutine(pirateMessage());
		}
	}

	public IEnumerator pirateMessage() {
		yield return StartCoroutine(controlsComponent.DisplayTutorialText("Osy is very sad that this application has been stolen..."));
		yield return StartCoroutine(controlsComponent.DisplayTutorialText("If you like Osy please support our future development!"));
	}
	
	void Update()
	{
		// While a load is in progress, the transition screen and a freshly picked random tip are
		// reapplied on every frame this runs.
		if(Application.isLoadingLevel)
		{
			ShowLevelTransition(RandomLoadingText());
		}else if(levelWasLoaded && (Time.time - levelCompletionTime > 1))
		{
			levelWasLoaded = false;
			HideLoadingScreen();
			playNextSong();
		}
		// For multiple Music
		if(currentMusic >= music.Length){
			currentMusic = 0;
		}
		
		// The clip is swapped and restarted only when it differs from the selected one, so an
		// unchanged index keeps the current track playing.
		if(currentMusic < music.Length && audio.clip != music[currentMusic]){
			audio.clip = music[currentMusic];
			audio.Play();
		}
		
		starTimer += Time.deltaTime;
		
		if(starCount != prevStarCount && Application.loadedLevel > titleMenu){
			UpdateStarCount();
			prevStarCount = starCount;	
		}

	}
	
	/// <summary>
	/// Hides the controls and pause UI, shows the splash and the black backdrop, forces white
	/// ambient light and writes the text into the tutorial text mesh.
	/// </summary>
	public static void ShowLevelTransition(string text)
	{
		HideControls();
		EnablePauseButton(false);
		EnablePauseMenu(false);
		levelTransitionSplash.renderer.enabled = true;
		RenderSettings.ambientLight = Color.white;
		tutorialText.renderer.enabled = true; //loading text
		blackTutorialTextBackground.renderer.enabled = true; //black background for loading text
		tutorialText.text = text;
	}

	void TransitionCoroutine(string text)
	{
		StartCoroutine(controlsComponent.DisplayTutorialText(text));
	}

	string RandomLoadingText()
	{
		// Random.Range with int bounds excludes the maximum, so the result is 0 to 12.
		int randomTextNum = UnityEngine.Random.Range(0, 13);
		
		GlobalUtils.DebugLog("Random Text int= " + randomTextNum);
		switch(randomTextNum){
		case 0:
			return "The \"a\" key adds bits to Osy. The \"s\" key removes bits from Osy."; 
		case 1:
			return "Osy stops growing/shrinking when her bits match the amount around her."; 
		case 2:
			return "Add more bits than are around Osy and she will swell with water.";
		case 3:
			return "Remove bits from Osy and she will lose water.";
		case 4:
			return "Leave an area with lots of bits to allow Osy to recover.";
		case 5:
			return "Move quickly to grab stars in areas with lots of bits.";
		case 6:
			return "Don't let Osy get too large or too small!";
		case 7:
			return "If Osy touches one of those sharp crystals she'll pop!";
		case 8:
			return "Don't let Osy get too large or too small!";
		case 9:
			return "As Osy grows larger she can move larger objects.";
		case 10:
			return "In pure water, Osy cannot stop swelling.";
		case 11:
			return "When boosting, Osy can push anything.";
		case 12:
			return "Osy doesn't change size when boosting.";
		default:
			return string.Empty;
		}
	}
	
	public static void HideLoadingScreen()
	{


		// Inside a tutorial trigger, the tutorial text, its backdrop and the star counter are left
		// as they are.
		if(!TutorialTrigger.inTrigger)
		{
			Debug.Log("no tutorial triggers");
			tutorialText.text = string.Empty;
			EnableStarCounter(false);
			blackTutorialTextBackground.renderer.enabled = false;
		}
		
		levelTransitionSplash.renderer.enabled = false;
		
		if(Controls.displayParticleAdderGUI)
		{
			ShowControls();
		}
		loadingNextLevel = false;
		UpdateStarCount();
		EnablePauseMenu(false);
		controlsComponent.ResetTiltCenter();
		respawning = false;
		
	}
	
	/// <summary>
	/// Saves locally first. If logged in, it then records a completion event and uploads the
	/// progress. The final Flush commits PlayerPrefs in both cases.
	/// </summary>
	public void SaveGame(int level)
	{
		SetProgress(level);
		GlobalUtils.DebugLog("Saved game at level " + level);

		// save assignment data to datastore

		if(MonoBehaviorSingleton<SableHelper>.singleton.LoggedInToSable())
		{
			// With levelOffset 1, SaveGame(3) records the event "OsyLevel1".
			int lvlMinusOffset = level - 1 - levelOffset;
			GlobalUtils.DebugLog("logged into SABLE, attempting to add event completed level " + lvlMinusOffset);
			CastleSetup.get().eventManager.addEvent(("OsyLevel" + lvlMinusOffset), Castle.cmEvent.EventClass.BLANK, Castle.cmEvent.EventPriority.NORMAL, Castle.cmEvent.EventInstance.COMPLETE, "", "completed");

			// dataStore format: [level#] [mobile control settings] [music volume] [fx volume]
			Castle.cmWebConnection_SableAPI_v2 castleConnection = (Castle.cmWebConnection_SableAPI_v2)CastleSetup.get().castleConnection;
			// For example, level 3 with control type 0 and default volumes gives "3 0 1 1", the
			// four fields LoadGameFromDataStoreString expects.
			string dataStore = level + " " +
								(int)controlsComponent.mobileControlType + " " + 
								PlayerPrefs.GetFloat("MusicVolume", 1.0f) + " " +
								PlayerPrefs.GetFloat("FXVolume", 1.0f);

			Debug.Log(castleConnection.AssignmentID + " " + dataStore);
			Castle.cmWebConnection_SableAPI_v2.ReplyDataStoreDelegate delegateMethod = MonoBehaviorSingleton<SableHelper>.singleton.SaveToDataStoreReplyCallback;
			castleConnection.saveToDataStore(castleConnection.AssignmentID, dataStore, delegateMethod);
		}

		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// With levelOffset 1, savedLevel 3 loads scene 4. A value above levelCount loads the last
	/// scene, and 0 or less falls back to firstLevel.
	/// </summary>
	public static void LoadGame()
	{
		if(savedLevel > Application.levelCount)
		{
			Application.LoadLevel(Application.levelCount - 1);

		}else if(savedLevel > 0)
		{
			Application.LoadLevel(savedLevel + levelOffset);
			metricManager.ContinueGame(savedLevel);
		}else{
			Application.LoadLevel(firstLevel);
			metricManager.ContinueGame(firstLevel);
		}
		starTimer = 0;
		
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Flushing on pause as well as on quit keeps changes made before the app is suspended.
	/// </summary>
	void OnApplicationPause()
	{
		PlayerPrefs.Flush();
	}

	public void LoadGameFromDataStoreString()
	{
		string[] results = MonoBehaviorSingleton<SableHelper>.singleton.dataStoreString.Split(new char[] {' '});
		// A string that does not split into exactly four fields is ignored; a non-numeric field
		// makes Convert.ToInt32 or float.Parse throw.
		if(results.Length == 4)
		{
			SetProgress(System.Convert.ToInt32(results[0]));
			SetMobileControlType(System.Convert.ToInt32(results[1]), true);
			PlayerPrefs.SetFloat("MusicVolume", float.Parse(results[2]));
			PlayerPrefs.SetFloat("FXVolume", float.Parse(results[3]));
			Debug.Log("DataStore save game data loaded");
		}
	}

	/// <summary>
	/// Restores the defaults: level 1, control type 0 and volumes of 1.0. These are written to
	/// PlayerPrefs but not flushed here.
	/// </summary>
	public void ClearAllSaveData()
	{
		SetProgress(1);
		SetMobileControlType(0, true);
		PlayerPrefs.SetFloat("MusicVolume", 1.0f);
		PlayerPrefs.SetFloat("FXVolume", 1.0f);
	}
	 
	public static void NewGame()
	{
		metricManager.StartGame();
		Application.LoadLevel(firstLevel);
		starTimer = 0;
	}
	
	
	
    /// <summary>
    /// The level completes when the count reaches lvlStarNum. With levelCount 10, finishing scene 8
    /// loads scene 9. Finishing scene 9 gives nextLevel 10, which equals levelCount, so the game
    /// returns to the menu instead.
    /// </summary>
    public static void AddStar()
	{
		starCount += 1;
		UpdateStarCount();
		if(starCount == lvlStarNum){
			nextLevel = Application.loadedLevel+1;
						
			if((Application.levelCount) != nextLevel){
				loadingNextLevel = true;
                levelCompletionTime = Time.time;
				metricManager.CompletedLevel(Time.timeSinceLevelLoad);
				GlobalUtils.DebugLog("completed Level in secs: " + Time.timeSinceLevelLoad);
				
				// Clearing lastStarPos makes the first respawn in the next level use its start
				// position.
				lastStarPos = Vector3.zero;
				AchievementManager.CompleteAchievement(Application.loadedLevelName);
				Application.LoadLevel(nextLevel);
			}else{
				if(GlobalUtils.inDemoMode){
					BackToMainMenuDemo();
				}else{
					BackToMainMenu();
				}
			}
		}
	}

	public static void UpdateStarCount()
	{
		counter.text = "" + starCount + "/" + lvlStarNum;
		// The counter is only shown here; HideLoadingScreen and UnPause are where it gets hidden.
		if(starCount > 0){
			EnableStarCounter(true);
		}
		GlobalUtils.DebugLog("Updated starcount");
	}
	
	/// <summary>
	/// A lastStarPos of zero means no star has been taken yet, so Osy goes to startPos. Otherwise
	/// she appears at the last star's x and z, at the start height. The body is kinematic while
	/// moved, then released with zero velocity so no earlier motion carries over.
	/// </summary>
	public static void RespawnOsy()
	{
		if(osyRigidbody == null){
			osyRigidbody = osySphere.GetComponent<Rigidbody>();
		}
		osyRigidbody.isKinematic = true;
		if(lastStarPos == Vector3.zero)
		{
			osySphere.transform.position = startPos;
		}else{
			osySphere.transform.position = new Vector3(lastStarPos.x, startPos.y, lastStarPos.z);
		}

		// also put camera in proper position
		if(Application.loadedLevelName != "LVL_TITLE")
		{
			// The camera goes 17 units up over the start point, the same height UnPause uses over
			// Osy.
			cam.transform.position = new Vector3(startPos.x, 17, startPos.z);
		}
		
		//need to set the motorTorque and spring
		//back to initial values
		controlsComponent.ResetOsy();
		osyRigidbody.isKinematic = false;
		osyRigidbody.velocity = Vector3.zero;
		
		waterTiles.Reset();
		waterTiles.AddRemoveTiles();

		if(lvlManager != null){
			lvlManager.ResetTutorialTriggers();
		}

		EnablePauseButton(true);
		if(Controls.displayParticleAdderGUI)
		{
			ShowControls();
		}
	}
	
	/// <summary>
	/// lastStarPos is set before AddStar so that a level completion inside AddStar can clear it.
	/// starTimer measures the time since the previous star and is reset after each report.
	/// </summary>
	public static void CoinCollected(Vector3 coinPos, CoinTrigger myTrigger)
	{
		lastStarPos = coinPos;
		controlsComponent.PlayCoinCollectSound();
		AddStar();
		metricManager.CollectedStar(starTimer, coinPos);
		starTimer = 0;
	}
	
	public static void HitDeathCrystal()
	{
		controlsComponent.PlayDeathCrystalSound();
		controlsComponent.OsyBurst();
		metricManager.OsyDied("deathCrystal", Controls.myTransformStatic.position);
	}
	
	public static void OverOxyVent()
	{
		controlsComponent.StartBoost();
	}	
	
	public static void ShowControls()
	{
		plusButton.SetActive(true);
		minusButton.SetActive(true);
	}
	
	public static void HideControls()
	{
		plusButton.SetActive(false);
		minusButton.SetActive(false);
	}
	
	
	/// <summary>
	/// Reports the level time, then destroys the persistent player and cameras and loads the title
	/// scene. Clearing lastStarPos makes the next respawn use the start position.
	/// </summary>
	public static void ResetGame()
	{
		
		metricManager.CompletedLevel(Time.timeSinceLevelLoad);
		Destroy(osySphere.transform.gameObject);
		Destroy(UIcam);
		Application.LoadLevel(titleMenu);
		Destroy(cam);
		
		lastStarPos = new Vector3(0,0,0);
		
	}
	
    public static void playNextSong()
    {
        currentMusic++;
    }

    public static void PushingMovableCrystal()
    {
        // With the 10-second delay, continuous pushing plays the sound at most once every 10
        // seconds.
        if (Time.time > lastMovableCrystalSoundTime + movableCrystalSoundDelay)
        {
            controlsComponent.PlayMovableCrystalSound();
            lastMovableCrystalSoundTime = Time.time;
        }
    }

    public static void EnableStarCounter(bool enable)
	{
		counter.renderer.enabled = enable;
		starIcon.SetActive(enable);
	}

	public static void EnablePauseButton(bool enable)
	{
		playerCanPause = enable;
		pauseButton.SetActive(enable);
	}

	public static void EnablePauseMenu(bool enable)
	{
		// The pause menu is looked up again if the reference is null, and its ControlLayout child
		// is deactivated on every call.
		Find.GameobjectIfNull(ref pauseMenu, "PauseMenu");
		pauseMenu.SetActive(enable);

		//make touchpad menu inactive at start !
		Find.FindGameobjectInChildrenIfNull(pauseMenu, ref mobileControlsParent, "ControlLayout");
		mobileControlsParent.SetActive(false);
	}

	/// <summary>
	/// Time.timeScale 0 stops scaled time and physics. The camera jumps to the level's
	/// pauseCamTrans, so lvlManager must already be set.
	/// </summary>
	public static void Pause() {
		paused = true;
		EnablePauseButton(false);
		Time.timeScale = 0f;
		HideControls();

		if(!counter.renderer.enabled) EnableStarCounter(true);

		cam.transform.position = lvlManager.pauseCamTrans.position;
		
		EnablePauseMenu(true);
	}
	
	/// <summary>
	/// Restores timeScale 1, puts the camera 17 units above Osy, and hides the star counter again
	/// if no star has been taken.
	/// </summary>
	public static void UnPause() {
		EnablePauseButton(true);
		Time.timeScale = 1f;

		if(Controls.displayParticleAdderGUI) ShowControls();

		if(starCount == 0) EnableStarCounter(false);
			
			
		cam.transform.position = new Vector3(osySphere.transform.position.x, 17f, osySphere.transform.position.z);
		EnablePauseMenu(false);
		waterTiles.UnPause();
		controlsComponent.ResetTiltCenter();
		paused = false;
	}
	
	public static void BackToMainMenu()
	{
		lastStarPos = Vector3.zero;
		// UnPause runs first so that timeScale is back to 1 before the title scene loads.
		UnPause();
		
		Destroy(osySphere.transform.gameObject);
		Destroy(UIcam);
		Destroy(cam);
		Destroy(waterTiles.transform.gameObject);
		Application.LoadLevel(titleMenu);
	}
	
	public static void BackToMainMenuDemo()
	{
		finishedDemo = true;
		BackToMainMenu();
	}
}
