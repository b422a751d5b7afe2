// Stand-in for Steamworks.NET's SteamUserStats: achievements of the stand-in Steam client
// (see SteamClient). Nothing is read or sent while the client is not initialised.
namespace Steamworks {
    public static class SteamUserStats {
        /// <summary>Reads the local state of an achievement; false if the client is not running.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved) {
            pbAchieved = false;
            if (!UnityStandIn.SteamClient.Initialized || string.IsNullOrEmpty(pchName)) return false;
            pbAchieved = UnityStandIn.SteamClient.local.Contains(pchName);
            return true;
        }

        /// <summary>Unlocks an achievement locally; StoreStats sends it.</summary>
        public static bool SetAchievement(string pchName) {
            if (!UnityStandIn.SteamClient.Initialized || string.IsNullOrEmpty(pchName)) return false;
            UnityStandIn.SteamClient.local.Add(pchName);
            return true;
        }

        /// <summary>Locks an achievement again locally; StoreStats sends it.</summary>
        public static bool ClearAchievement(string pchName) {
            if (!UnityStandIn.SteamClient.Initialized || string.IsNullOrEmpty(pchName)) return false;
            UnityStandIn.SteamClient.local.Remove(pchName);
            return true;
        }

        /// <summary>Sends the local achievements to the account.</summary>
        public static bool StoreStats() {
            if (!UnityStandIn.SteamClient.Initialized) return false;
            UnityStandIn.SteamClient.Store();
            return true;
        }
    }
}
