/*
 * Authenticates the local user through Unity's Social API when the component starts, and reports
 * achievements to Steam. An achievement is unlocked only when its reported progress equals exactly
 * 100, and stats are stored on every report.
 */
using UnityEngine;
using Steamworks;

public class AchievementManager : MonoBehaviour
{
	private static string achievementID;
	private static double progress;
	
	public static void OpenAchievements()
	{
		SteamFriends.ActivateGameOverlay("Achievements");
	}

	public void Authenticate()
	{ 
		Social.localUser.Authenticate (ProcessAuthentication);
	}

	void Start()
	{
		Utils.GlobalUtils.DebugLog("AchievementManager Start");
		Authenticate();
	}

	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Utils.GlobalUtils.DebugLog("Authenticated, checking achievements");
		}
		else
		{
			Utils.GlobalUtils.DebugLog("Failed to authenticate");
		}
	}

	public static void ReportAchievementProgress(string _achievementID, float _progress)
	{
		achievementID = _achievementID;
		progress = _progress;
		// The float comparison is exact, so 99.9 stores stats without unlocking.
		// CompleteAchievement passes 100.0f to reach the unlock.
		if (progress == 100)
			SteamUserStats.SetAchievement(_achievementID);
		SteamUserStats.StoreStats();
	}

	public static void CompleteAchievement(string _achievementID)
	{
		ReportAchievementProgress(_achievementID, 100.0f);
	}
}
