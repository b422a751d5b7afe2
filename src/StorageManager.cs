/*
 * Wraps the ES2 save library so every save, load, existence check and delete goes through one
 * shared ES2Settings object. That object is set in Awake to store data in PlayerPrefs. The single
 * persistent instance is reached through Instance, and ids are passed straight through as ES2
 * keys. On quit the fullscreen setting is also written to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// To handle es2 saving and loading
/// </summary>
public class StorageManager : MonoBehaviour
{
    public static StorageManager Instance { get { return instance; } }

    private static StorageManager instance;

    /// <summary>
    /// Created in Awake, so calls made before Awake runs get a null settings object.
    /// </summary>
    private ES2Settings es2Settings;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            // A duplicate is destroyed, but it still creates its own settings for the rest of this
            // frame.
            Destroy(gameObject);
        }

        es2Settings = new ES2Settings();
        // With the PlayerPrefs location, every id is stored in PlayerPrefs rather than in a file.
        es2Settings.saveLocation = ES2Settings.SaveLocation.PlayerPrefs;
    }

    void Start()
    {
    }

    public ES2Reader GetES2Reader(string id)
    {
        return ES2Reader.Create(id, es2Settings);
    }

    public bool Exists(string id)
    {
        return ES2.Exists(id, es2Settings);
    }

    public ES2Writer GetES2Writer(string id)
    {
        return ES2Writer.Create(id, es2Settings);
    }

    public void HandleSavedES2Writer(ES2Writer writer, string id)
    {
    }

    public void Save<T>(string id, T value)
    {
        ES2.Save(value, id, es2Settings);
    }

    public void SaveList<T>(string id, List<T> value)
    {
        ES2.Save(value, id, es2Settings);
    }

    public void Save<TKey, TValue>(Dictionary<TKey, TValue> param, string id)
    {
        ES2.Save(param, id, es2Settings);
    }

    public T Load<T>(string id) 
    {
        return ES2.Load<T>(id, es2Settings);
    }

    public List<T> LoadList<T>(string id)
    {
        return ES2.LoadList<T>(id, es2Settings);
    }

    public Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string id) 
    {
        return ES2.LoadDictionary<TKey, TValue>(id, es2Settings);
    }

    public void Delete(string id)
    {
        ES2.Delete(id, es2Settings);
    }

    private void OnApplicationQuit()
    {
        // Writes Settings.IsFullScreen as 1 or 0 under this key when the application quits.
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", Settings.IsFullScreen ? 1 : 0);
    }
}
