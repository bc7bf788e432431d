// Stand-in for the Steamworks store client: achievements are kept, and stored in the file
// "steam_achievements.txt" in Application.persistentDataPath; the overlay prints what it would open.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "steam_achievements.txt"); } }

        /// <summary>Sets the achievement; it is kept by StoreStats.</summary>
        public static bool SetAchievement(string name)
        {
            achieved.Add(name);
            return true;
        }

        /// <summary>Adds the achievements set so far to the stored ones.</summary>
        public static bool StoreStats()
        {
            HashSet<string> stored = new HashSet<string>(File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0]);
            stored.UnionWith(achieved);
            File.WriteAllLines(FilePath, stored);
            return true;
        }
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlay(string dialog) { Debug.Log("Steam overlay: " + dialog); }
    }
}
