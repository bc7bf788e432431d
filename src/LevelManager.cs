/*
 * Sets up each level. Awake stores this instance for static access, sets the respawn point, saves
 * progress on reaching a new level, respawns Osy and sets the star target to the number of listed
 * coins. Start reports the level and, on the credits scene, returns to the title after ten
 * seconds. GetClosestStar scans the static coin list for the nearest active coin.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour 
{
	
	public static GameObject coinCont;
	public static Transform[] coinList;
	public Transform[] nonStaticCoinList;
	public int maximumBitsOsyCanAdd = 15;

	public static Transform mintarget;
	private static float currentDist;
	private static float mindistance;
	public static PoolManager bitPool;
	public GameObject bitPrefab;
	public Transform pauseCamTrans;
	private static bool firstTime = true;

	private Color currentColor;
	private float j;
	private static LevelManager staticRef;

	public TutorialTrigger[] tutorialTriggers;

	public bool LevelHasMovableCrystals = false;
	
	/// <summary>
	/// Returns 15 when no LevelManager has run Awake yet.
	/// </summary>
	public static int GetNumBitsOsyCanAdd()
	{
		if(staticRef != null)
		{
			return staticRef.maximumBitsOsyCanAdd;
		}
		else {
			return 15;	
		}
	}
	
	/// <summary>
	/// Sets the flag that Global.Update uses to hide the loading screen.
	/// </summary>
	void OnLevelWasLoaded()
	{
		Global.levelWasLoaded = true;
	}
	void Awake()
	{
		staticRef = this;
		Controls.particleTarget = 3;//matching radius only
		Global.startPos = GameObject.FindWithTag("Respawn").transform.position;
		coinList = new Transform[nonStaticCoinList.Length];
		coinList = nonStaticCoinList;
		
		// Only scenes after firstLevel save progress. With levelOffset 1 and saved progress 3,
		// scene 4 calls SaveGame(3), which rewrites 3, while scene 5 saves 4.
		if(Application.loadedLevel > Global.firstLevel)
		{
			if(Application.loadedLevel > Global.CheckProgress())
			{
				MonoBehaviorSingleton<Global>.singleton.SaveGame(Application.loadedLevel - Global.levelOffset);
				}
			Controls.displayParticleAdderGUI = true;
			if(Application.loadedLevelName == "LVL_CREDITS")
			{
				Controls.displayParticleAdderGUI = false;
			}
		} 
		
		// Respawns using the startPos set above, before the star counts are reset.
		Global.RespawnOsy();
		//Initialize Star Count
		Global.starCount = 0;

		// At Start, check for how many stars are present in the level.
		Global.lvlStarNum = coinList.Length;

		if(LevelHasMovableCrystals) {
			Controls.calculateMass = true;
		} else {
			Controls.calculateMass = false;
		}

		Global.OsyDiedOnThisLevel = false;

   		// The pool is static and created only once, so later levels reuse the first level's
   		// bitPrefab.
   		if(bitPool == null){
			bitPool = new PoolManager(bitPrefab);
		}
	}

	IEnumerator Start()
	{
		metricManager.LevelStarted(Application.loadedLevelName);
		GlobalUtils.DebugLog(Application.loadedLevelName);
		if(Application.loadedLevelName == "LVL_CREDITS")
		{
			Global.HideControls();
			Global.cam.SetActive(false);
			yield return new WaitForSeconds(10);
			Global.ResetGame();
		}
		Global.lvlManager = this;
	}
	
	/// <summary>
	/// Compares squared distances to Osy and skips inactive coins; firstTime makes the first active
	/// coin the starting best. Returns null when no coin is active.
	/// </summary>
	public static Transform GetClosestStar()
	{
		firstTime = true;
		mintarget = null;
		foreach(Transform t in coinList)
		{
			//skip non-active items in the list...
			if(!t.gameObject.activeInHierarchy) continue;
			
			if(firstTime)
			{
				mintarget = t;
				mindistance = (Global.osySphere.transform.position - t.position).sqrMagnitude;
				firstTime = false;
			}else if(t != mintarget){
				currentDist = (Global.osySphere.transform.position - t.position).sqrMagnitude;
				if(currentDist < mindistance)
				{
					mintarget = t;
					mindistance = currentDist;	
				}
			}
			
			
		}
			
		return mintarget;
	}

	public void ResetTutorialTriggers()
	{
		GlobalUtils.DebugLog("lvlManager told to reset triggers");
		foreach(TutorialTrigger t in tutorialTriggers)
		{
			t.Reset();
			GlobalUtils.DebugLog("reset tutorial trigger");
		}
	}
}
