/*
 * Caches voice clips per VoicePhraseCode for two voices, the normal one and the DemonPadre one.
 * Each voice has a single-clip dictionary and a multi-clip dictionary. PreLoad fills the
 * multi-clip dictionaries from Resources. GetClipByCode picks a clip for the chosen voice and
 * loads single-clip codes on their first request through LoadAudioClip. All of this state is
 * static and shared by every caller.
 */
using System.Collections.Generic;
using UnityEngine;

public static class VoicePhrases {
    /// <summary>
    /// Set by Initialize; until then the dictionaries are treated as unset.
    /// </summary>
    static bool isInitialized = false;
    static Dictionary<VoicePhraseCode, AudioClip[]> multiPhrases = new Dictionary<VoicePhraseCode, AudioClip[]>();
    static Dictionary<VoicePhraseCode, AudioClip> phrases = new Dictionary<VoicePhraseCode, AudioClip>();

    static Dictionary<VoicePhraseCode, AudioClip[]> multiPhrasesDemonPadre = new Dictionary<VoicePhraseCode, AudioClip[]>();

    static Dictionary<VoicePhraseCode, AudioClip> phrasesDemonPadre = new Dictionary<VoicePhraseCode, AudioClip>();

    /// <summary>
    /// Replaces all four dictionaries with empty ones. It runs only while isInitialized is false,
    /// because calling it later would drop every loaded clip.
    /// </summary>
    static void Initialize() {
        multiPhrases = new Dictionary<VoicePhraseCode, AudioClip[]>();
        phrases = new Dictionary<VoicePhraseCode, AudioClip>();
        multiPhrasesDemonPadre = new Dictionary<VoicePhraseCode, AudioClip[]>();
        phrasesDemonPadre = new Dictionary<VoicePhraseCode, AudioClip>();
        isInitialized = true;
    }

    /// <summary>
    /// Each entry is added only when its key is missing, since Dictionary.Add throws on a duplicate
    /// key. A second call to PreLoad therefore skips every entry already present.
    /// </summary>
    public static void PreLoad() {
        Debug.Log("VoicePhrases.PreLoad started");
        if (!isInitialized) {
            Initialize();
        }

        if (!multiPhrases.ContainsKey(VoicePhraseCode.Empty)) {
            // Resources.Load finds assets by path under a Resources folder. The as cast leaves a
            // null element if the asset is missing or is not an AudioClip.
            multiPhrases.Add(VoicePhraseCode.Empty, new AudioClip[] {
                Resources.Load("Audio/Empty") as AudioClip,
            });
        }

        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.Empty)) {
            multiPhrasesDemonPadre.Add(VoicePhraseCode.Empty, new AudioClip[] {
                Resources.Load("Audio/evil_Empty") as AudioClip
            });
        }

        //Enemy Detected
        if (!multiPhrases.ContainsKey(VoicePhraseCode.EnemyDetected)) {
            multiPhrases.Add(VoicePhraseCode.EnemyDetected, new AudioClip[] {
                Resources.Load("Audio/HellsBells") as AudioClip,
                Resources.Load("Audio/HolyCow") as AudioClip,
            });
        }

        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.EnemyDetected)) {
            multiPhrasesDemonPadre.Add(VoicePhraseCode.EnemyDetected, new AudioClip[] {
                Resources.Load("Audio/evil_HellsBells") as AudioClip,
                Resources.Load("Audio/evil_HolyCow") as AudioClip,
            });
        }

        //Nothing
        if (!multiPhrases.ContainsKey(VoicePhraseCode.Nothing)) {
            multiPhrases.Add(VoicePhraseCode.Nothing, new AudioClip[] {
                Resources.Load("Audio/Nothing") as AudioClip,
                Resources.Load("Audio/Nothing2") as AudioClip,
            });
        }

        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.Nothing)) {
            multiPhrasesDemonPadre.Add(VoicePhraseCode.Nothing, new AudioClip[] {
                Resources.Load("Audio/evil_Nothing") as AudioClip,
                Resources.Load("Audio/evil_Nothing2") as AudioClip,
            });
        }

        //KillEventRandom
        if (!multiPhrases.ContainsKey(VoicePhraseCode.KillEventRandom)) {
            // These codes are stored as arrays so that GetClipByCode can pick one clip at random
            // on each request.
            multiPhrases.Add(VoicePhraseCode.KillEventRandom, new AudioClip[] {
                Resources.Load("Audio/BeGoneInTheNameOfGod") as AudioClip,
                Resources.Load("Audio/AskAndYouShallReceive") as AudioClip,
                Resources.Load("Audio/YouAreUnMadeBeast") as AudioClip,
                Resources.Load("Audio/Rest1") as AudioClip,
                Resources.Load("Audio/DontGetUp") as AudioClip,
                Resources.Load("Audio/DieAgain") as AudioClip,
                Resources.Load("Audio/YouAreDeadAgain") as AudioClip,
                Resources.Load("Audio/BackToTheGrave") as AudioClip,
                Resources.Load("Audio/AnotherOneBitesToDust") as AudioClip,
                Resources.Load("Audio/Groovy") as AudioClip,
                Resources.Load("Audio/ThatsTheBeesKnees") as AudioClip,
                Resources.Load("Audio/ItJustNeedAPineOvercoat") as AudioClip,
            });
        }


        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.GotHit)) {
            //GotHit
            multiPhrases.Add(VoicePhraseCode.GotHit, new AudioClip[] {
                Resources.Load("Audio/SonOfAMotherlessGoat") as AudioClip,
                Resources.Load("Audio/JustAFleshwound") as AudioClip,
            });
        }

        //KillEventRandom
        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.KillEventRandom)) {
            multiPhrasesDemonPadre.Add(VoicePhraseCode.KillEventRandom, new AudioClip[] {
                Resources.Load("Audio/evil_BeGoneInTheNameOfGod") as AudioClip,
                Resources.Load("Audio/evil_AskAndYouShallReceive") as AudioClip,
                Resources.Load("Audio/evil_YouAreUnMadeBeast") as AudioClip,
                Resources.Load("Audio/evil_Rest1") as AudioClip,
                Resources.Load("Audio/evil_DontGetUp") as AudioClip,
                Resources.Load("Audio/evil_DieAgain") as AudioClip,
                Resources.Load("Audio/evil_YouAreDeadAgain") as AudioClip,
                Resources.Load("Audio/evil_BackToTheGrave") as AudioClip,
                Resources.Load("Audio/evil_AnotherOneBitesToDust") as AudioClip,
                Resources.Load("Audio/evil_Groovy") as AudioClip,
                Resources.Load("Audio/evil_ThatsTheBeesKnees") as AudioClip,
                Resources.Load("Audio/evil_ItJustNeedAPineOvercoat") as AudioClip,
            });
        }

        if (!multiPhrasesDemonPadre.ContainsKey(VoicePhraseCode.GotHit)) {
            //GotHit
            multiPhrasesDemonPadre.Add(VoicePhraseCode.GotHit, new AudioClip[] {
                Resources.Load("Audio/evil_SonOfAMotherlessGoat") as AudioClip,
                Resources.Load("Audio/evil_JustAFleshwound") as AudioClip,
            });
        }

        Debug.Log("VoicePhrases.PreLoad finished");
    }

    /// <summary>
    /// Lookup order is single clip first, then a random pick from the multi-clip array, each taken
    /// from the dictionary for the chosen voice. A code found in neither is loaded on demand and
    /// the lookup runs again; a code that cannot be loaded gives null.
    /// </summary>
    public static AudioClip GetClipByCode (VoicePhraseCode code, bool isDemon) {
        if (!isInitialized) {
            Initialize();
        }

        // The voice flag picks which pair of dictionaries is searched. A code present only for the
        // other voice does not match here and falls through to the loading branch below.
        if (phrases.ContainsKey(code) && !isDemon) {
            return phrases[code];
        } 
        else if (phrasesDemonPadre.ContainsKey(code) && isDemon) {
            return phrasesDemonPadre[code];
        } else if (multiPhrases.ContainsKey(code) && !isDemon) {
            var phrasesList = multiPhrases[code];
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // Length - 1. A two-clip array gives 0 or 1.
            return phrasesList[Random.Range(0, phrasesList.Length)];
        } else if (multiPhrasesDemonPadre.ContainsKey(code) && isDemon) {
            var phrasesList = multiPhrasesDemonPadre[code];
            return phrasesList[Random.Range(0, phrasesList.Length)];
        } else {
            // LoadAudioClip adds the code to both voices, or nothing (the default case), and then
            // the code has no clip.
            LoadAudioClip(code);
            // After a successful load, the recursive call finds the code in a single-clip
            // dictionary and returns from the first or second branch, so it recurses only once.
            return phrases.ContainsKey(code) ? GetClipByCode(code, isDemon) : null;
        }
    }

    public static AudioClip GetClipByCode (VoicePhraseCode code) {

        // Uses the player's current demon mode to choose the voice, so Player.Instance must exist
        // when this is called.
        return GetClipByCode(code, Player.Instance.IsDemonMode);
    }

    /// <summary>
    /// Each case adds the code to both single-clip dictionaries, so a code loaded here is then
    /// found for either voice. It is reached only for codes missing from the requested voice's
    /// dictionaries, and Add would throw if it ran for a code already present.
    /// </summary>
    static void LoadAudioClip(VoicePhraseCode code) {
        Debug.Log("LoadAudioClip: " + code);
        switch (code) {
            case VoicePhraseCode.Ahhh:
            phrases.Add(VoicePhraseCode.Ahhh, Resources.Load("Audio/Ahhh") as AudioClip);
            phrasesDemonPadre.Add(VoicePhraseCode.Ahhh, Resources.Load("Audio/evil_Ahhh") as AudioClip);
                break;

            case VoicePhraseCode.TheLordIsMyStrength:
            phrases.Add(VoicePhraseCode.TheLordIsMyStrength, Resources.Load("Audio/TheLordIsMyStrenght") as AudioClip);
            phrasesDemonPadre.Add(VoicePhraseCode.TheLordIsMyStrength, Resources.Load("Audio/evil_TheLordIsMyStrenght") as AudioClip);
                break;

            case VoicePhraseCode.ButYouLordDoNotBeFar:
            phrases.Add(VoicePhraseCode.ButYouLordDoNotBeFar, Resources.Load("Audio/ButYouLordDoNotBeFar") as AudioClip);
            phrasesDemonPadre.Add(VoicePhraseCode.ButYouLordDoNotBeFar, Resources.Load("Audio/evil_ButYouLordDoNotBeFar") as AudioClip);
                break;

            default:
                break;
        }
    }
}
