/*
 * Tracks which Steam achievements the player has unlocked and drives counted progress toward some
 * of them. A static list of unlocked ids is filled from Steam by Init, and it is null while Steam
 * is not initialized. In that case every unlock query reruns Init and answers false.
 * AchievementUnlocked updates that list and, when Steam is up, sets and stores the achievement.
 * ProgressAchievement keeps a per-achievement counter in StorageManager and schedules the unlock
 * through SuperInvoke once the counter reaches its threshold.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using System.Timers;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AchievementsManager
{
    /// <summary>
    /// Ids that Init checks against Steam and that ClearAchievements resets; an id missing here is
    /// never loaded as unlocked at start and its stored helper data is not deleted.
    /// </summary>
    static List<string> achievementIds = new List<string>{
        "ACH_BEDROOM_ZOMBIE_LADY",
        "ACH_STORAGEROOM_SPIDERKILLS",
        "ACH_FIRST_ZOMBIEKILL",
        "ACH_GHOST_BUSTER",
        "ACH_MIRROR_MASTER",
        "ACH_DOUBLETAP",
        "ACH_REDEEMER",
        "ACH_SINNER",
        "ACH_CLEAN_CARPET",
        "ACH_MASTER_DETECTIVE",
        "ACH_GOOD_BOI",
        "ACH_LORE_MASTER",
        "ACH_NO_MORE_POUNDING",
        "ACH_REFLECTION",
        "ACH_PIANIST",
        "ACH_JAILBIRD",
        "ACH_LOVE_DOCTOR",
        "ACH_JOUST_MASTER",
        "ACH_MASTER_CHEF",
        "ACH_QUIET_DINNER",
        "ACH_ALPINIST",
        "ACH_MIRROR_MIRROR",
        "ACH_FACE_TO_FACE",
        "ACH_BOOKWORM",
        "ACH_JUST_IN_TIME",
	    "ACH_THE_PUNISHER",
	    "ACH_THE_PLAYER",
	    "ACH_VASE_RUNNER"
    };

    /// <summary>
    /// Cache of unlocked ids; null until Init runs or while Steam is not initialized.
    /// </summary>
    static List<string> unlockedAchievements;
    static int counter;
    /// <summary>
    /// Setting this to 2 or more unlocks ACH_DOUBLETAP once; the count itself is neither stored nor
    /// reset here.
    /// </summary>
    public static int HeadShotCounter
    {
        get { return counter; }
        set 
        {
            counter = value;
            if(counter >= 2)
            {
                if (!IsAchievementUnlocked("ACH_DOUBLETAP"))
                {
                    AchievementUnlocked("ACH_DOUBLETAP");
                }
            }
        }
     }

    /// <summary>
    /// Rebuilds the cache by asking Steam about each listed id; without Steam the cache is left
    /// null rather than empty.
    /// </summary>
    public static void Init()
    {
        unlockedAchievements = new List<string>();
        if(SteamManager.Initialized)
        {
            foreach(string ach in achievementIds)
            {
                if (SteamAchievementUnlocked(ach))
                {
                    unlockedAchievements.Add(ach);
                }
            }
        }
        else
        {
            unlockedAchievements = null;
        }
    }

    static bool SteamAchievementUnlocked(string achievementId)
    {
        bool unlocked = false;
        SteamUserStats.GetAchievement(achievementId, out unlocked);
        return unlocked;
    }

    /// <summary>
    /// Lazily calls Init when the cache is null; the second check covers Init leaving it null
    /// because Steam is not initialized.
    /// </summary>
    public static bool IsAchievementUnlocked(string achievementId)
    {
        if (unlockedAchievements == null)
        {
            Init();
        }

        if(unlockedAchievements == null)
        {
            return false;
        }

        return unlockedAchievements.Contains(achievementId);
    }

    /// <summary>
    /// Can be called for an already unlocked id: the cache add is skipped for duplicates, while the
    /// log line and the Steam set and store still run.
    /// </summary>
    public static void AchievementUnlocked(string achievementId)
    {
        Debug.Log(string.Format("Achievement: {0} UNLOCKED!", achievementId));
        if (unlockedAchievements != null && !unlockedAchievements.Contains(achievementId))
        {
            unlockedAchievements.Add(achievementId);
        }
        // The on-screen notice appears only in DEV mode; the null checks let this run when no game
        // or player object exists.
        if (GameManager.Instance != null && Player.Instance != null && Player.Instance.IsInDEVMode)
        {
            GameManager.Instance.DisplayOneLiner(string.Format("Achievement: {0} UNLOCKED", achievementId));
        }

        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(achievementId);
            SteamUserStats.StoreStats();
        }
    }

    // ******************************************
    // Handling Achievement Progress and Storage
    // ******************************************

    const int maxCountACH_SINNER = 5;
    const int maxCountACH_LORE_MASTER = 3;
    const int maxCountACH_THE_PUNISHER = 5;

    /// <summary>
    /// Stores the whole dictionary under the key "Helper_" plus the id;
    /// GetHelperValuesForAchievementProgress reads the same key and returns null when nothing is
    /// stored.
    /// </summary>
    public static void SaveHelperValuesForAchievementProgress(string achievementId, Dictionary<string, object> values)
    {
        StorageManager.Instance.Save(values, string.Format("Helper_{0}", achievementId));
    }

    public static Dictionary<string, object> GetHelperValuesForAchievementProgress(string achievementId)
    {
        if (StorageManager.Instance.Exists(string.Format("Helper_{0}", achievementId)))
        {
            return StorageManager.Instance.LoadDictionary<string, object>(string.Format("Helper_{0}", achievementId)); ;
        }
        return null;
    }

    // ******************************************
    // Saving for achievements which do not hold the information into own variables
    // ******************************************

    public static void SaveHelperListForAchievementProgress(string achievementId, List<string> values)
    {
        StorageManager.Instance.SaveList(string.Format("HelperList_{0}", achievementId), values);
    }

    /// <summary>
    /// Same pattern as the dictionary helpers but under "HelperList_" keys; returns null when no
    /// list is stored.
    /// </summary>
    public static List<string> GetHelperListForAchievementProgress(string achievementId)
    {
        if (StorageManager.Instance.Exists(string.Format("HelperList_{0}", achievementId)))
        {
            return StorageManager.Instance.LoadList<string>(string.Format("HelperList_{0}", achievementId)); ;
        }
        return null;
    }

    /// <summary>
    /// Counts one step toward a counted achievement. The stored value starts at 1 and is read
    /// before being incremented, so the logged and compared count equals the number of calls so
    /// far: for ACH_SINNER (max 5) the fifth call reads 5, saves 6 and schedules the unlock.
    /// </summary>
    public static void ProgressAchievement(string achievementId, float unlockDelay = 0)
    {
        if (!IsAchievementUnlocked(achievementId))
        {
            Dictionary<string, object> values;
            // Ids without a case keep max 0, so their first call already reaches the threshold.
            int max = 0;
            switch (achievementId)
            {
                case "ACH_SINNER":
                    max = maxCountACH_SINNER;
                    break;
                case "ACH_LORE_MASTER":
                    max = maxCountACH_LORE_MASTER;
                    break;
                case "ACH_THE_PUNISHER":
                    max = maxCountACH_THE_PUNISHER;
                    break;
            }

            if (GetHelperValuesForAchievementProgress(achievementId) != null)
            {
                values = GetHelperValuesForAchievementProgress(achievementId);
            }
            else
            {
                values = new Dictionary<string, object>();
            }

            if (!values.ContainsKey(achievementId))
            {
                values.Add(achievementId, 1);
            }

            int counter = (int) values[achievementId];
            values[achievementId] = counter + 1;
            SaveHelperValuesForAchievementProgress(achievementId, values);

            Debug.Log(string.Format("{0} progress: {1}/{2}", achievementId, counter, max));
            if (Player.Instance.IsInDEVMode)
            {
                GameManager.Instance.DisplayOneLiner(string.Format("{0} progress: {1}/{2}", achievementId, counter, max));
            }

            if (counter >= max)
            {
                // The unlock runs after unlockDelay through SuperInvoke; until it fires,
                // IsAchievementUnlocked still reports false.
                SuperInvoke.Run(() => AchievementUnlocked(achievementId), unlockDelay);
            }
        }
    }

    /// <summary>
    /// Resets progress locally and on Steam: the cache is emptied but stays non-null, every listed
    /// id loses its stored helper values and list, and Steam achievements are cleared and stored
    /// only when Steam is initialized.
    /// </summary>
    public static void ClearAchievements()
    {
        if (unlockedAchievements != null)
        {
            unlockedAchievements.Clear();
        }
        
        foreach (string ach in achievementIds)
        {
            if (StorageManager.Instance.Exists(string.Format("HelperList_{0}", ach)))
            {
                StorageManager.Instance.Delete(string.Format("HelperList_{0}", ach));
            }

            if (StorageManager.Instance.Exists(string.Format("Helper_{0}", ach)))
            {
                StorageManager.Instance.Delete(string.Format("Helper_{0}", ach));
            }
        }

        if (SteamManager.Initialized)
        {
            foreach (string ach in achievementIds)
            {
                SteamUserStats.ClearAchievement(ach);
            }
            SteamUserStats.StoreStats();
        }

    }
}
