// Stand-in for Steamworks.NET's SteamManager script: one kept across scenes, it starts the stand-in
// Steam client (UnityStandIn.SteamClient) in its Awake and shuts it down when destroyed.
using UnityEngine;

public class SteamManager : MonoBehaviour {
    static SteamManager instance;

    /// <summary>True once a SteamManager has awoken and the client has started.</summary>
    public static bool Initialized => instance != null && UnityStandIn.SteamClient.Initialized;

    /// <summary>The language of the player's Steam client, e.g. "english"; null if not initialised.</summary>
    public static string GetPlayerLanguage() => Initialized ? UnityStandIn.SteamClient.Language : null;

    void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        UnityStandIn.SteamClient.Init();
    }

    void OnDestroy() {
        if (instance != this) return;
        instance = null;
        UnityStandIn.SteamClient.Shutdown();
    }
}
