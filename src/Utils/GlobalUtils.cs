/*
 * Helpers shared by the game's scripts: log lines, opening a web page, and the edition flags. No
 * purchase or licence can be checked in this build, so it runs as the demo edition of an unlicensed
 * copy: levels past demoModeLevelLimit lead to the Buy menu. The demo holds two levels, and its
 * build's scene list ends at the second, so finishing it also leads to the Buy menu.
 */
using UnityEngine;

namespace Utils
{
	public static class GlobalUtils
	{
		public static readonly bool inDemoMode = true;
		public static readonly int demoModeLevelLimit = 2;
		public static readonly bool pirated = true;

		public static void DebugLog(string message)
		{
			Debug.Log(message);
		}

		public static void DebugLogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		public static void DebugLogWarning(string message, Object context)
		{
			Debug.LogWarning(message, context);
		}

		public static void DebugLogError(string message)
		{
			Debug.LogError(message);
		}

		public static void OpenURL(string url)
		{
			Application.OpenURL(url);
		}
	}
}
