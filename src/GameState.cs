/*
 * Holds the game's persistent state in static dictionaries: per-object state keyed by object id,
 * main properties such as the current and previous scene, and run params such as death and
 * flashback counters. SaveToDisk and LoadFromDisk move object states and main properties to and
 * from one ES2 save file. Run params are not written into save files; each change goes to their
 * own "RP" storage entry. Saved games are named by a prefix plus a GUID and listed in a time-keyed
 * index that is loaded lazily from storage. LoadLastSavedGame picks the newest indexed save, loads
 * it and then reloads run params.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameState
{
    /// <summary>
    /// These five strings are keys into runParams; the tag strings further down key the save file
    /// and storage instead.
    /// </summary>
    const string RemainingFlashbackCounter = "RemainingFlashbackCounter";
    const string FlashbackCounterSincelastDeath = "FlashbackCounterSincelastDeath";
    const string DeathCounter = "DeathCounter";
    const string DeathCounterItem = "DeathCounterItem";
    const string PhraseAfterLeavingBenedictusDone = "PhraseAfterLeavingBenedictusDone";
    public static bool IsGameLoaded = false;
    public static bool IsNewGameStarted = false;
    public static bool IsGameLaunching = true;
    public static bool PlayerDiedInMirrorWorld = false;
    public static int PlayerHealthAfterResurrection = -1;
    public static bool PlayerDiedInDemonMode = false;

    /// <summary>
    /// Gates CanDoRedemption: DecreaseDeathCounter clears it and only IncreaseDeathCounter(true)
    /// sets it again. It is not persisted, so each launch starts with it true.
    /// </summary>
    static bool canDecreaseDeathCounter = true;

    const string CurrentScene = "CurrentScene";
    const string MainProperties = "MainProperties";
    const string ObjectIds = "ObjectIds";
    const string SavedGameIds = "SavedGameIds";
    const string SavedGamePrefix = "SavedGame_";
    const string PreviousScene = "PreviousScene";

    /// <summary>
    /// Maps an object id to that object's state dictionary. IsSceneVisitedAlready also looks up
    /// scene names here, so it is true only when something was saved under a key equal to the scene
    /// name.
    /// </summary>
    static Dictionary<string, Dictionary<string, object>> objectStates = new Dictionary<string, Dictionary<string, object>>();
    static Dictionary<string, object> mainProperties = new Dictionary<string, object>();
    /// <summary>
    /// Run params live outside save files and are written to the "RP" entry by SaveRunParams.
    /// </summary>
    static Dictionary<string, object> runParams = new Dictionary<string, object>();
    /// <summary>
    /// Index of saved games, mapping file time to save GUID. Null means it has not been read from
    /// storage yet; the save and delete methods load it on first use.
    /// </summary>
    static Dictionary<long, string> savedGamesIds = null;
    /// <summary>
    /// Filled by SaveGameToDisk and read by DeleteLastSavedGame, which does nothing while
    /// lastSaveTime is still -1.
    /// </summary>
    static string lastSaveId = string.Empty;
    static long lastSaveTime = -1;

    public static void StartNewGame()
    {
        // The existing player is destroyed before the state it belongs to is cleared.
        if (Player.Instance != null)
        {
            Player.Instance.DestroyPlayer();
        }

        objectStates.Clear();
        mainProperties.Clear();
        // Deletes every indexed save file and writes an empty index. ResetRunParams then writes
        // default run params to storage, so a new game has no earlier save left to continue.
        DeleteAllSavedGames();
        ResetRunParams();
        IsNewGameStarted = true;
        PlayerHealthAfterResurrection = -1;
        PlayerDiedInDemonMode = false;
        PlayerDiedInMirrorWorld = false;
    }

    /// <summary>
    /// Stores the caller's dictionary instance itself, not a copy, and replaces any earlier entry.
    /// An empty or null id is ignored without a log.
    /// </summary>
    public static void SaveState(string objectId, Dictionary<string, object> currentState)
    {
        if (!string.IsNullOrEmpty(objectId))
        {
            if (objectStates.ContainsKey(objectId))
            {
                objectStates[objectId] = currentState;
            }
            else
            {
                objectStates.Add(objectId, currentState);
            }
        }
    }

    /// <summary>
    /// Returns the stored instance itself, or null for an empty id or an id with nothing saved.
    /// </summary>
    public static Dictionary<string, object> LoadState(string objectId)
    {
        if (!string.IsNullOrEmpty(objectId) && objectStates.ContainsKey(objectId))
        {
            return objectStates[objectId];
        }
        else
        {
            return null;
        }
    }

    public static void SetCurrentScene(string sceneName)
    {
        if (mainProperties.ContainsKey(CurrentScene))
        {
            mainProperties[CurrentScene] = sceneName;
        }
        else
        {
            mainProperties.Add(CurrentScene, sceneName);
        }
    }

    /// <summary>
    /// When no scene was set, as after StartNewGame clears mainProperties, it logs an error and
    /// falls back to "MainMenu".
    /// </summary>
    public static string GetCurrentScene()
    {
        if (mainProperties.ContainsKey(CurrentScene))
        {
            return mainProperties[CurrentScene].ToString();
        }
        else
        {
            Debug.LogError("GameState.GetCurrentScene failed: Not found CurrentScene key in MainProperties");
        }

        return "MainMenu";
    }

    public static bool SaveToDisk(string path)
    {
        Debug.Log("GameState.SaveToDisk start : " + path);

        // The ObjectIds list records every key, so LoadFromDisk knows which per-object tags to
        // read back.
        List<string> saveableObjectIds = new List<string>(objectStates.Keys);

        using (ES2Writer writer = StorageManager.Instance.GetES2Writer(path))
        {
            if (writer == null)
            {
                Debug.LogError("Could not create ES2 writer!");
                return false;
            }
            else
            {
                // PreviousScene is copied into mainProperties here, so saving also changes the
                // in-memory properties that are written just below.
                if (mainProperties.ContainsKey(PreviousScene))
                {
                    mainProperties[PreviousScene] = PersistentStateHelper.PreviousSceneName;
                }
                else
                {
                    mainProperties.Add(PreviousScene, PersistentStateHelper.PreviousSceneName);
                }

                writer.Write(saveableObjectIds, ObjectIds);
                writer.Write(mainProperties, MainProperties);

                foreach (string obId in objectStates.Keys)
                {
                    writer.Write(objectStates[obId], obId);
                }

                writer.Save();

                StorageManager.Instance.HandleSavedES2Writer(writer, path);
            }
        }

        Debug.Log("GameState.SaveToDisk finished : " + path);
        // Returns true only once a writer was created and the file was written.
        return true;
    }

    /// <summary>
    /// Replaces the in-memory object states and main properties with the file's contents. Run
    /// params and the saved-games index are not touched.
    /// </summary>
    public static bool LoadFromDisk(string path)
    {
        Debug.Log("GameState.LoadFromDisk start : " + path);

        if (StorageManager.Instance.Exists(path))
        {
            // Object states are cleared before the reader is checked, so a failed load below
            // returns false with them already empty. A missing ObjectIds tag also leaves
            // mainProperties already replaced.
            objectStates.Clear();

            using (ES2Reader reader = StorageManager.Instance.GetES2Reader(path))
            {
                if (reader == null)
                {
                    Debug.LogError("Could not create ES2 reader!");
                    return false;
                }
                else
                {
                    if (reader.TagExists(MainProperties))
                    {
                        // The whole dictionary is replaced, not merged, so properties set before
                        // loading are dropped.
                        mainProperties = reader.ReadDictionary<string, object>(MainProperties);

                        if (mainProperties != null && mainProperties.ContainsKey(PreviousScene))
                        {
                            PersistentStateHelper.PreviousSceneName = (string)mainProperties[PreviousScene];
                        }
                    }
                    else
                    {
                        Debug.LogError("Loading failed, MainProperties not found on path: " + path);
                        return false;
                    }

                    if (reader.TagExists(ObjectIds))
                    {
                        List<string> readObjectIds = reader.ReadList<string>(ObjectIds);
                        foreach (string obId in readObjectIds)
                        {
                            Dictionary<string, object> objectState = reader.ReadDictionary<string, object>(obId);
                            // Add cannot collide with an older entry because objectStates was
                            // cleared above. If the ObjectIds list names an id twice, Add throws.
                            objectStates.Add(obId, objectState);
                        }
                    }
                    else
                    {
                        Debug.LogError("Loading failed, ObjectIds not found in path :" + path);
                        return false;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Loading failed, not found: " + path);
            return false;
        }

        // The current player is destroyed only after a successful read.
        if (Player.Instance != null)
        {
            Player.Instance.DestroyPlayer();
        }

        IsGameLoaded = true;

        Debug.Log("GameState.LoadFromDisk successfully finished : " + path);

        return true;
    }

    /// <summary>
    /// Reads only the MainProperties tag and leaves in-memory state untouched. Any failure is
    /// logged and yields an empty string.
    /// </summary>
    public static string GetSceneNameFromSavedGame(string path)
    {
        Debug.Log("GameState.GetSceneNameFromSavedGame start : " + path);

        string sceneName = string.Empty;

        if (StorageManager.Instance.Exists(path))
        {
            using (ES2Reader reader = StorageManager.Instance.GetES2Reader(path))
            {
                if (reader == null)
                {
                    Debug.LogError("Could not create ES2 reader!");
                }
                else if (reader.TagExists(MainProperties))
                {
                    Dictionary<string, object> mainProps = reader.ReadDictionary<string, object>(MainProperties);

                    if (mainProps.ContainsKey(CurrentScene))
                    {
                        sceneName = mainProps[CurrentScene].ToString();
                    }
                    else
                    {
                        Debug.LogError("Failed, MainProperties does not contain CurrentScene!");
                    }
                }
                else
                {
                    Debug.LogError("Failed, MainProperties not found on path: " + path);
                }
            }
        }
        else
        {
            Debug.LogError("Failed, not found: " + path);
        }

        Debug.Log("GameState.GetSceneNameFromSavedGame finished : " + path + ", SceneName: " + sceneName);

        return sceneName;
    }

    /// <summary>
    /// The title is only logged. The save is identified by a new GUID, so each call writes a
    /// separate file.
    /// </summary>
    public static void SaveGameToDisk(string title)
    {
        Debug.Log("SaveGameToDisk started, title: " + title);

        // Lazy load of the index: a missing or unreadable entry starts an empty one, which the
        // first successful save then writes to storage.
        if (savedGamesIds == null)
        {
            if (StorageManager.Instance.Exists(SavedGameIds))
            {
                savedGamesIds = StorageManager.Instance.LoadDictionary<long, string>(SavedGameIds);

                if (savedGamesIds == null)
                {
                    savedGamesIds = new Dictionary<long, string>();
                }
            }
            else
            {
                savedGamesIds = new Dictionary<long, string>();
            }
        }

        // lastSaveId changes even when SaveToDisk fails, but lastSaveTime and the index change
        // only on success.
        lastSaveId = Guid.NewGuid().ToString();
        string path = string.Format("{0}{1}", SavedGamePrefix, lastSaveId);

        Debug.Log("path: " + path);

        if (SaveToDisk(path))
        {
            // The save time is taken only after the file is written, and it becomes the dictionary
            // key; a save in the same file-time tick as the last one takes the next tick, so keys
            // stay unique and in save order.
            lastSaveTime = Math.Max(DateTime.UtcNow.ToFileTime(), lastSaveTime + 1);
            savedGamesIds.Add(lastSaveTime, lastSaveId);
            StorageManager.Instance.Save(savedGamesIds, SavedGameIds);
        }

        Debug.Log("SaveGameToDisk finished, title: " + title);
    }

    /// <summary>
    /// Acts only after a successful save in this session, since lastSaveTime stays -1 until then.
    /// The last-save fields are not cleared afterwards.
    /// </summary>
    public static void DeleteLastSavedGame()
    {
        if (lastSaveId != string.Empty && lastSaveTime > 0)
        {
            DeleteSavedGame(lastSaveTime, lastSaveId);
        }
    }

    /// <summary>
    /// The index entry is found by time and the file by id. The file is deleted even when the time
    /// is not in the index.
    /// </summary>
    public static void DeleteSavedGame(long time, string saveId)
    {
        if (savedGamesIds == null && StorageManager.Instance.Exists(SavedGameIds))
        {
            savedGamesIds = StorageManager.Instance.LoadDictionary<long, string>(SavedGameIds);
        }

        if (savedGamesIds != null && savedGamesIds.ContainsKey(time))
        {
            savedGamesIds.Remove(time);
            StorageManager.Instance.Save(savedGamesIds, SavedGameIds);
        }

        StorageManager.Instance.Delete(string.Format("{0}{1}", SavedGamePrefix, saveId));

        Debug.Log("Deleted savedgame: " + saveId);
    }

    /// <summary>
    /// Only files listed in the index are deleted. When no index exists in memory or storage,
    /// nothing is done and no empty index is written.
    /// </summary>
    public static void DeleteAllSavedGames()
    {
        if (savedGamesIds == null && StorageManager.Instance.Exists(SavedGameIds))
        {
            savedGamesIds = StorageManager.Instance.LoadDictionary<long, string>(SavedGameIds);
        }

        if (savedGamesIds != null)
        {
            string path = string.Empty;

            foreach (string saveId in savedGamesIds.Values)
            {
                path = string.Format("{0}{1}", SavedGamePrefix, saveId);

                if (StorageManager.Instance.Exists(path))
                {
                    StorageManager.Instance.Delete(path);
                }
            }

            savedGamesIds.Clear();
            StorageManager.Instance.Save(savedGamesIds, SavedGameIds);
        }
    }

    /// <summary>
    /// Keeps the ten newest saves by time key and deletes the rest. For 13 entries, the sorted keys
    /// are walked oldest first; counters 0, 1 and 2 pass the test counter &lt; 13 - 10, so the
    /// three oldest files are deleted.
    /// </summary>
    public static void DeleteTooOldSavedGames()
    {
        if (savedGamesIds == null && StorageManager.Instance.Exists(SavedGameIds))
        {
            savedGamesIds = StorageManager.Instance.LoadDictionary<long, string>(SavedGameIds);
        }

        if (savedGamesIds != null && savedGamesIds.Count > 10)
        {
            SortedDictionary<long, string> sortedSavedGamesIds = new SortedDictionary<long, string>(savedGamesIds);
            // Deletions are collected first, so savedGamesIds.Count, which the threshold uses,
            // stays fixed while the sorted keys are walked.
            Dictionary<long, string> deleteableGames = new Dictionary<long, string>();

            int counter = 0;
            foreach (long time in sortedSavedGamesIds.Keys)
            {
                if (counter < savedGamesIds.Count - 10)
                {
                    deleteableGames.Add(time, sortedSavedGamesIds[time]);
                }

                counter++;
            }

            if (deleteableGames.Count > 0)
            {
                string path = string.Empty;

                foreach (long time in deleteableGames.Keys)
                {
                    path = string.Format("{0}{1}", SavedGamePrefix, deleteableGames[time]);
                    StorageManager.Instance.Delete(path);

                    savedGamesIds.Remove(time);
                }

                StorageManager.Instance.Save(savedGamesIds, SavedGameIds);
            }
        }
    }

    public static bool IsSceneVisitedAlready(string sceneName)
    {
        return objectStates.ContainsKey(sceneName);
    }

    /// <summary>
    /// True only when the death counter is above zero and DecreaseDeathCounter has not run since
    /// the last IncreaseDeathCounter(true). A missing counter is created as 0 and persisted.
    /// </summary>
    public static bool CanDoRedemption()
    {
        if (!runParams.ContainsKey(DeathCounter))
        {
            runParams.Add(DeathCounter, 0);
            SaveRunParams();
        }

        return (canDecreaseDeathCounter && ((int)runParams[DeathCounter]) > 0);
    }

    public static void IncreaseDeathCounter(bool unlockRedemption)
    {
        if (!runParams.ContainsKey(DeathCounter))
        {
            runParams.Add(DeathCounter, 0);
        }

        // Always adds exactly one and persists the new value before the unlock flag is considered.
        runParams[DeathCounter] = ((int)runParams[DeathCounter]) + 1;
        SaveRunParams();

        if (unlockRedemption)
        {
            canDecreaseDeathCounter = true;
        }

        Debug.Log(string.Format("DC: Increased by {0}, current value: {1}, candoredemption: {2}", 1, (int)runParams[DeathCounter], canDecreaseDeathCounter));
    }

    public static void DecreaseDeathCounter()
    {
        DecreaseDeathCounter(1);
    }

    /// <summary>
    /// With no counter stored, it only creates the counter as 0 and returns, leaving redemption
    /// enabled. Otherwise the result is clamped at zero: for example, 2 minus 5 gives -3 and is
    /// stored as 0. Redemption is then disabled.
    /// </summary>
    public static void DecreaseDeathCounter(int amount)
    {
        if (!runParams.ContainsKey(DeathCounter))
        {
            runParams.Add(DeathCounter, 0);
            SaveRunParams();
            return;
        }

        int dcValue = ((int)runParams[DeathCounter]);
        dcValue -= amount;

        if (dcValue < 0)
        {
            dcValue = 0;
        }

        runParams[DeathCounter] = dcValue;
        SaveRunParams();

        canDecreaseDeathCounter = false;

        Debug.Log(string.Format("DC: Decreased by {0}, current value: {1}, candoredemption: {2}", amount, dcValue, canDecreaseDeathCounter));
    }

    public static int GetDeathCounter()
    {
        if (!runParams.ContainsKey(DeathCounter))
        {
            runParams.Add(DeathCounter, 0);
            SaveRunParams();
        }

        return ((int)runParams[DeathCounter]);
    }

    public static void DeathCounterOwned()
    {
        if (!runParams.ContainsKey(DeathCounterItem))
        {
            runParams.Add(DeathCounterItem, true);
        }
        else
        {
            runParams[DeathCounterItem] = true;
        }

        SaveRunParams();
    }

    public static bool HasPlayerDeathCounterItem()
    {
        if (runParams.ContainsKey(DeathCounterItem))
        {
            return ((bool)runParams[DeathCounterItem]);
        }

        return false;
    }

    /// <summary>
    /// Creates a missing counter as 0 in memory without persisting it, unlike GetDeathCounter.
    /// </summary>
    public static int GetRemainingFlashbackCounter()
    {
        if (!runParams.ContainsKey(RemainingFlashbackCounter))
        {
            runParams.Add(RemainingFlashbackCounter, 0);
        }

        return ((int)runParams[RemainingFlashbackCounter]);
    }

    public static void IncreaseRemainingFlashbackCounter(int amount)
    {
        int rbc = GetRemainingFlashbackCounter();
        rbc += amount;

        runParams[RemainingFlashbackCounter] = rbc;
        SaveRunParams();

        Debug.Log(string.Format("RFC: Increased by {0}, current value: {1}", amount, rbc));
    }

    public static int GetFlashbackCounterSincelastDeath()
    {
        if (!runParams.ContainsKey(FlashbackCounterSincelastDeath))
        {
            runParams.Add(FlashbackCounterSincelastDeath, 0);
        }

        return ((int)runParams[FlashbackCounterSincelastDeath]);
    }

    /// <summary>
    /// Spends one remaining flashback, clamped at zero, and counts one more since the last death,
    /// with no cap. For example, remaining 0 and since-death 2 become 0 and 3.
    /// </summary>
    public static void FlashBacking()
    {
        int remainingBcAmount = GetRemainingFlashbackCounter();
        int bcSinceLastDeath = GetFlashbackCounterSincelastDeath();

        remainingBcAmount -= 1;
        bcSinceLastDeath += 1;

        if (remainingBcAmount < 0)
        {
            remainingBcAmount = 0;
        }

        runParams[RemainingFlashbackCounter] = remainingBcAmount;
        runParams[FlashbackCounterSincelastDeath] = bcSinceLastDeath;
        SaveRunParams();

        Debug.Log(string.Format("RemainingFlashbackCounter: {0}, FlashbackCounterSincelastDeath: {1}", remainingBcAmount, bcSinceLastDeath));
    }

    /// <summary>
    /// Zeroes only the since-last-death count; the remaining count is kept.
    /// </summary>
    public static void ResetFlashbackCounter()
    {
        GetFlashbackCounterSincelastDeath();

        runParams[FlashbackCounterSincelastDeath] = 0;
        SaveRunParams();
    }

    public static void ResetRemainingFlashbackCounter()
    {
        GetRemainingFlashbackCounter();
        GetFlashbackCounterSincelastDeath();

        runParams[RemainingFlashbackCounter] = 0;
        runParams[FlashbackCounterSincelastDeath] = 0;
        SaveRunParams();

        Debug.Log("GameState Flashback counters reseted!");
    }

    /// <summary>
    /// Every run-param change is written straight to the "RP" entry, separate from save files.
    /// Loading a save therefore does not roll these values back.
    /// </summary>
    static void SaveRunParams()
    {
        if (StorageManager.Instance == null)
        {
            Debug.LogError("GameState.SaveRunParams called without intitialized StoreManager!");
            return;
        }

        StorageManager.Instance.Save(runParams, "RP");
    }

    /// <summary>
    /// Replaces runParams wholesale with the stored entry. When the entry does not exist, the
    /// in-memory values are kept.
    /// </summary>
    public static void LoadRunParams()
    {
        if (StorageManager.Instance == null)
        {
            Debug.LogError("GameState.LoadRunParams called without intitialized StoreManager!");
            return;
        }

        if (StorageManager.Instance.Exists("RP"))
        {
            runParams = StorageManager.Instance.LoadDictionary<string, object>("RP");
        }
    }

    /// <summary>
    /// Uses the same defaults as TotalReset, but these are persisted.
    /// </summary>
    static void ResetRunParams()
    {
        runParams.Clear();
        runParams.Add(RemainingFlashbackCounter, 0);
        runParams.Add(FlashbackCounterSincelastDeath, 0);
        runParams.Add(DeathCounter, 0);
        runParams.Add(DeathCounterItem, false);
        runParams.Add(PhraseAfterLeavingBenedictusDone, false);
        SaveRunParams();
    }

    public static void LoadSavedGamesIds()
    {
        if (StorageManager.Instance.Exists(SavedGameIds))
        {
            savedGamesIds = StorageManager.Instance.LoadDictionary<long, string>(SavedGameIds);
        }
    }

    /// <summary>
    /// Loads the index from storage the first time. Stays false when storage has no index.
    /// </summary>
    public static bool IsThereAnySavedGames()
    {
        if (savedGamesIds == null)
        {
            LoadSavedGamesIds();
        }

        if (savedGamesIds != null && savedGamesIds.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keys sort ascending, so the last key walked is the newest save time. Only that save is
    /// tried; if its file is missing or fails to load, the method returns false without trying
    /// older ones.
    /// </summary>
    public static bool LoadLastSavedGame()
    {
        if (IsThereAnySavedGames())
        {
            SortedDictionary<long, string> sortedSavedGamesIds = new SortedDictionary<long, string>(savedGamesIds);
            int counter = 0;

            foreach (long time in sortedSavedGamesIds.Keys)
            {
                if (counter == sortedSavedGamesIds.Count - 1)
                {
                    string saveId = sortedSavedGamesIds[time];
                    string path = string.Format("{0}{1}", SavedGamePrefix, saveId);

                    if (StorageManager.Instance.Exists(path))
                    {
                        // Run params are reloaded after the save file because LoadFromDisk does
                        // not read them.
                        if (LoadFromDisk(path))
                        {
                            PlayerHealthAfterResurrection = -1;
                            PlayerDiedInDemonMode = false;
                            LoadRunParams();
                            return true;
                        }
                    }
                }

                counter++;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the live index, so changes made by the caller alter it. Returns null when no saves
    /// are indexed.
    /// </summary>
    public static Dictionary<long, string> GetSavedGamesIds()
    {
        if (IsThereAnySavedGames())
        {
            return savedGamesIds;
        }

        return null;
    }

    public static bool SavedGameExists(string id)
    {
        return StorageManager.Instance.Exists(string.Format("{0}{1}", SavedGamePrefix, id));
    }

    public static string GetSavedGamePath(string id)
    {
        return string.Format("{0}{1}", SavedGamePrefix, id);
    }

    /// <summary>
    /// A missing flag is added as false in memory only; SetPhraseAfterLeavingBenedictusDone
    /// persists it.
    /// </summary>
    public static bool IsPhraseAfterLeavingBenedictusDone()
    {
        if (!runParams.ContainsKey(PhraseAfterLeavingBenedictusDone))
        {
            runParams.Add(PhraseAfterLeavingBenedictusDone, false);
        }

        return ((bool)runParams[PhraseAfterLeavingBenedictusDone]);
    }

    public static void SetPhraseAfterLeavingBenedictusDone()
    {
        if (!runParams.ContainsKey(PhraseAfterLeavingBenedictusDone))
        {
            runParams.Add(PhraseAfterLeavingBenedictusDone, true);
        }
        else
        {
            runParams[PhraseAfterLeavingBenedictusDone] = true;
        }

        SaveRunParams();
    }

    /// <summary>
    /// Restores default run params in memory without writing them, and drops the cached index so
    /// the next use reloads it from storage. Object states, main properties and the static flags
    /// are left as they are.
    /// </summary>
    public static void TotalReset()
    {
        runParams.Clear();
        runParams.Add(RemainingFlashbackCounter, 0);
        runParams.Add(FlashbackCounterSincelastDeath, 0);
        runParams.Add(DeathCounter, 0);
        runParams.Add(DeathCounterItem, false);
        runParams.Add(PhraseAfterLeavingBenedictusDone, false);
        savedGamesIds = null;
    }
}
