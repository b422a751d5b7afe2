/*
 * Tracks which scenes have been visited toward a scene-collection achievement and unlocks it once
 * every required scene is in the saved list. IsSceneVisited stores the achievement and scene ids
 * in static fields and loads the progress list. SaveVisitedScene must follow it, because it
 * appends that scene, saves the list and checks completion. The required scenes come from a fixed
 * dictionary rebuilt on each Init; an achievement id it does not know gives an empty set, which
 * never counts as complete.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ScenesVisitedAchievementHelper
{
    #region Fields

    /// <summary>
    /// Scene ids saved so far for achID; Init loads or replaces the list only while that
    /// achievement is locked.
    /// </summary>
    private static List<string> visitedScenesList;

    /// <summary>
    /// Maps each required scene id to a found flag; every value starts false.
    /// </summary>
    private static Dictionary<string, bool> shouldBeVisitedScenesList;

    private static string achID;

    private static string sceneObjectID;

    #endregion

    #region Public Methods

    /// <summary>
    /// Loads the list with the visited scenes for a specific achievement. If there is not a list for it, then a new List<string> will be created.
    /// </summary>
    public static void Init()
    {
        if (AchievementsManager.IsAchievementUnlocked(achID) == false)
        {
            if (StorageManager.Instance.Exists("HelperList_" + achID))
            {
                visitedScenesList = AchievementsManager.GetHelperListForAchievementProgress(achID);
                Debug.Log("<color=green>Visited Scenes Loded for </color>" + achID);
            }
            else
            {
                visitedScenesList = new List<string>();
                Debug.Log("<color=red>New List Created For </color>" + achID);
                // Runs only when no saved list exists yet; for ACH_MIRROR_MASTER, the first check
                // with no saved progress grants ACH_MIRROR_MIRROR.
                UnlockMirrorMirrorAchievement();
            }
        }

        CreateShouldBeVisitedScenesList();
    }

    private static void UnlockMirrorMirrorAchievement()
    {
        if (AchievementsManager.IsAchievementUnlocked("ACH_MIRROR_MIRROR") == false)
        {
            if (achID == "ACH_MIRROR_MASTER")
            {
                if (AchievementsManager.IsAchievementUnlocked("ACH_MIRROR_MIRROR") == false)
                {
                    AchievementsManager.AchievementUnlocked("ACH_MIRROR_MIRROR");
                }
            }
        }
    }

    /// <summary>
    /// Determines whether that scene is already visited during the current playthough
    /// </summary>
    /// <param name="achievementId">The achievement identifier.</param>
    /// <param name="objectId">The object identifier.</param>
    /// <returns>
    ///   <c>true</c> if the specified achievement identifier is scene visited; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSceneVisited(string achievementId, string objectId)
    {
        // These ids stay set for the later SaveVisitedScene call.
        achID = achievementId;
        sceneObjectID = objectId;

        Init();

        // Once the achievement is unlocked, every scene reports not visited.
        if (AchievementsManager.IsAchievementUnlocked(achID) == false)
        {
            if (visitedScenesList.Contains(objectId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Saves the visited scene into the List and saves it to local storage.
    /// </summary>
    public static void SaveVisitedScene()
    {
        if (AchievementsManager.IsAchievementUnlocked(achID) == false)
        {
            visitedScenesList.Add(sceneObjectID);
            // Saves the whole list under achID each time, so progress persists after every scene.
            AchievementsManager.SaveHelperListForAchievementProgress(achID, visitedScenesList);
            Debug.Log(string.Format("<color=yellow>Scene {0} added to the {1} List </color>", sceneObjectID, achID));
        }

        // Runs whether or not the append happened; a null list makes the check return false.
        if (IsAllScenesVisisted())
        {
            AchievementsManager.AchievementUnlocked(achID);
        }
    }
    #endregion

    #region Private Methods

    private static bool IsAllScenesVisisted()
    {
        if (visitedScenesList == null)
        {
            Debug.LogWarning("Failed To Load Visited Scenes Lists!!!");
            return false;
        }

        // The counts must match before entries are compared; for ACH_JAILBIRD with 3 of 5 cellars
        // saved, this logs 3/5 and returns false.
        if (visitedScenesList.Count != shouldBeVisitedScenesList.Count)
        {
            Debug.Log(string.Format("{0} progress: {1}/{2}", achID, visitedScenesList.Count, shouldBeVisitedScenesList.Count));

            if (Player.Instance.IsInDEVMode)
            {
                GameManager.Instance.DisplayOneLiner(string.Format("{0} progress: {1}/{2}", achID, visitedScenesList.Count, shouldBeVisitedScenesList.Count));
            }

            return false;
        }

        // Flags each required scene found in the list and ignores ids not in the dictionary, so a
        // matching count alone does not unlock.
        for (int i = 0; i < visitedScenesList.Count; i++)
        {
            if (shouldBeVisitedScenesList.ContainsKey(visitedScenesList[i]))
            {
                shouldBeVisitedScenesList[visitedScenesList[i]] = true;
            }
        }

        foreach (var scene in shouldBeVisitedScenesList)
        {
            if (scene.Value == false)
            {
                return false;
            }
        }

        // An empty required set returns false even though no flag is false.
        return shouldBeVisitedScenesList.Count > 0;
    }

    private static void CreateShouldBeVisitedScenesList()
    {
        // Rebuilt fresh each time so that flags from an earlier check never carry over.
        shouldBeVisitedScenesList = new Dictionary<string, bool>();

        if (achID == "ACH_MIRROR_MASTER")
        {
            shouldBeVisitedScenesList.Add("Map_MirrorWorld01", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld02", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld03", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld04", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld05", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld06", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld07", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld08", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld09", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorld10", false);
            shouldBeVisitedScenesList.Add("Map_MirrorWorldLimboPrison", false);
        }

        if (achID == "ACH_JAILBIRD")
        {
            shouldBeVisitedScenesList.Add("Map_CellarA", false);
            shouldBeVisitedScenesList.Add("Map_CellarB", false);
            shouldBeVisitedScenesList.Add("Map_CellarC", false);
            shouldBeVisitedScenesList.Add("Map_CellarD", false);
            shouldBeVisitedScenesList.Add("Map_CellarE", false);
        }
    }
    #endregion
}
