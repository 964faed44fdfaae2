// Stand-in for Steamworks.NET's Steamworks.SteamAPI (plain): no Steam client runs here, so it never initializes and says so.
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool _told;

        /// <summary>Always false: there is no Steam client to connect to.</summary>
        public static bool Init()
        {
            TellNoClient();
            return false;
        }

        public static bool IsSteamRunning()
        {
            return false;
        }

        internal static void TellNoClient()
        {
            if (_told) return;
            _told = true;
            Debug.Log("[Steamworks stand-in] No Steam client runs here: SteamAPI.Init returns false; achievements set by the game are kept in memory for this run only.");
        }
    }
}
