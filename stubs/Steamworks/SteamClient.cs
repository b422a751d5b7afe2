// Stand-in for the Steam client and account behind Steamworks.NET; not part of Steamworks. It
// keeps the account's achievements in memory and answers the language from the environment
// variable STEAM_LANGUAGE (else "english"). A SteamManager's Awake starts it; Engine.Reset clears it.
using System;
using System.Collections.Generic;

namespace UnityStandIn {
    public static class SteamClient {
        internal static readonly HashSet<string> local = new HashSet<string>();
        static readonly HashSet<string> account = new HashSet<string>();

        static SteamClient() {
            Engine.Resetting += () => {
                Initialized = false;
                Language = null;
                local.Clear();
                account.Clear();
            };
        }

        /// <summary>True from a SteamManager's Awake until it is destroyed.</summary>
        public static bool Initialized { get; private set; }
        /// <summary>The language read when the client started; null while it is not running.</summary>
        public static string Language { get; private set; }
        /// <summary>The achievements the account holds: those sent by StoreStats, or set by a test before the client starts.</summary>
        public static ICollection<string> Achievements => account;

        internal static void Init() {
            if (Initialized) return;
            string lang = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
            Language = string.IsNullOrWhiteSpace(lang) ? "english" : lang.Trim().ToLowerInvariant();
            local.Clear();
            local.UnionWith(account);
            Initialized = true;
        }

        internal static void Shutdown() {
            Initialized = false;
            Language = null;
            local.Clear();
        }

        internal static void Store() {
            account.Clear();
            account.UnionWith(local);
        }
    }
}
