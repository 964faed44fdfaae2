// Stand-in for Steamworks.NET's Steamworks.SteamUserStats (plain): keeps the achievements the game sets for this run in memory; nothing reaches Steam and nothing is unlocked by the stand-in itself.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> Achieved = new HashSet<string>();

        public static bool SetAchievement(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            Achieved.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = name != null && Achieved.Contains(name);
            return !string.IsNullOrEmpty(name);
        }

        public static bool ClearAchievement(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            Achieved.Remove(name);
            return true;
        }

        /// <summary>False: with no Steam client nothing is uploaded; the values stay in memory for this run.</summary>
        public static bool StoreStats()
        {
            SteamAPI.TellNoClient();
            return false;
        }
    }
}
