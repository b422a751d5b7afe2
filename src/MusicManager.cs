/*
 * Plays every kind of music and 2D sound effect through four AudioSources that the single
 * kept-alive instance adds to itself in Awake. Awake also routes those sources to mixer groups and
 * applies the saved volume settings. Background tracks, combat stingers and one-shot effects each
 * get their own source. Which music runs is tracked by currentSnapshot together with the flags for
 * crawler, mirror world, purgatory, menu and video. Update polls that state every frame and
 * restarts background music when a track ends or the combat stinger finishes. Changes of music
 * fade through the mutedMusic snapshot and then use SuperInvoke callbacks after a delay, so the
 * stop runs before the new clip starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    public AudioClip padreDeathAudio;
    public AudioClip buttonClickClip;
    /// <summary>
    /// Each theme array is copied into a private list in Awake, so the selection methods read the
    /// copies and changes to an array after Awake are not seen.
    /// </summary>
    public AudioClip[] enemyArrivedThemes;
    public AudioClip[] ingameMusicThemes;
    public AudioClip[] mirrorWorldMusicThemes;
    public AudioClip[] crawlerThemes;
    public AudioClip[] puzzleThemes;
    public AudioClip[] purgatoryThemes;
    public AudioClip[] dialogueThemes;
    public AudioClip menuMusicClip;

    [Header("Padre SFX")]

    // footsteps
    public AudioClip walkOnWoodSound1;
    public AudioClip walkOnGravelSound1;
    public AudioClip walkOnSandSound1;

    // ammo
    public AudioClip pistolFireSound;
    public AudioClip rifleFireSound;
    public AudioClip crossbowFireSound;

    // hit guys
    public AudioClip[] padreHitSounds;
    public AudioClip[] demonPadreHitSounds;

    // padre die
    public AudioClip padreDieSound;
    public AudioClip demonPadreDieSound;

    // open inventory
    public AudioClip inventoryOpenSound;

    // push a furniture
    public AudioClip pushingFurnitureSound;

    // crowbar hit
    public AudioClip crowbarHitSound;

    // crowbar swing
    public AudioClip crowbarSwingSound;

    // heartbeat
    public AudioClip heartbeat;

    // switch to demon padre
    public AudioClip demonPadreSound;

    // switch back to standard priest
    public AudioClip demonSwitchingBackSound;

    // damage by standard priest power
    public AudioClip defenseSound;

    // demon flashback start
    public AudioClip demonFlashbackBellsSound;

    // demon flashback end
    public AudioClip demonFlashbackLaughSound;

    // when picking up the missing angel fragment
    public AudioClip angelTearsSound;

    // drinking
    public AudioClip potionDrink;

    // opening the bible
    public AudioClip openingBible;

    [Header("Zombie sfx cache")]
    public AudioClip zombieAmbientAliveSound;
    public AudioClip[] zombieDieSounds;
    public AudioClip[] zombieAttackSounds;

    [Header("Common sfx cache")]
    public AudioClip doorOpen;
    public AudioClip doorOpen2;
    public AudioClip doorCloseHard;
    public AudioClip doorUnlock;
    public AudioClip lockedDoor;
    public AudioClip advisorBibleEvent;
    public AudioClip sceneChangerConfirm;

    [Header("AudioMixer Snapshots")]
    public AudioMixerSnapshot ingameNormal;
    public AudioMixerSnapshot ingameCombat;
    public AudioMixerSnapshot mutedMusic;

    /// <summary>
    /// Set by the first instance that runs Awake; that object persists across scene loads.
    /// </summary>
    public static MusicManager Instance { get { return instance; } }

    private static MusicManager instance;

    /// <summary>
    /// Background music source; its isPlaying state drives Update's restart of the next track.
    /// </summary>
    private AudioSource inGameMusic;

    private AudioSource inGameCommonEffects;

    /// <summary>
    /// Plays the combat stinger; IsCombatThemePlaying reports this source, and Update leaves combat
    /// mode when it stops.
    /// </summary>
    private AudioSource inGameEnemyEffect;

    private List<AudioClip> normalInGameBgMusicClips;
    private List<AudioClip> crawlerMusicClips;
    private List<AudioClip> purgatoryMusicClips;
    private List<AudioClip> mirrorWorldMusicClips;
    private List<AudioClip> puzzleMusicClips;
    private List<AudioClip> dialogueMusicClips;

    private AudioSource buttonClickEffect;

    public AudioMixer masterAudioMixer;

    public AudioMixerGroup musicAudioGroup;

    public AudioMixerGroup combatMusicAudioGroup;

    public AudioMixerGroup voiceoverAudioGroup;

    public AudioMixerGroup sfxAudioGroup;

    /// <summary>
    /// Mirrors the last snapshot passed to TransitionTo, since Update needs to know it; setting it
    /// to mutedMusic keeps Update from restarting music during a fade-out.
    /// </summary>
    private AudioMixerSnapshot currentSnapshot;

    /// <summary>
    /// Last volume requested through SetBgMusicVolume, kept so UnMuteMusic and a user setting
    /// change can reapply it.
    /// </summary>
    private float targetVolume = 1f;

    private float combatThemeTargetVolume;

    /// <summary>
    /// Scale down factor for the music, this can be used ie when voiceover events, so all other background music goes a little muted
    /// </summary>
    private float scaleDownFactor = 1f;

    private float combatThemeScaleDownFactor = 1f;

    private float userSetMusicVolumeMultiplier = 1f;

    private bool playCrawlerMusic;

    public bool IsPlayingCrawlerMusic
    {
        get { return playCrawlerMusic; }
    }

    public bool IsMuted { get; set; }

    public bool IsInMenu { get; set; }

    // set when player is in purgatory
    public bool IsInPurgatory { get; set; }

    // set when player is in mirror world
    public bool IsInMirrorWorld { get; private set; }

    // set on intro video to true and false once playback stops
    public bool IsVideoPlaying { get; set; }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy is destroyed, but the rest of Awake still runs on it for this frame.
            Destroy(gameObject);
        }

        inGameMusic = gameObject.AddComponent<AudioSource>();
        // A spatialBlend of 0 makes the source fully 2D, so volume does not depend on the listener
        // position.
        inGameMusic.spatialBlend = 0f;
        inGameMusic.outputAudioMixerGroup = musicAudioGroup;
        // ignoreListenerPause keeps the music, and the button click below, audible while
        // AudioListener.pause is set.
        inGameMusic.ignoreListenerPause = true;

        inGameCommonEffects = gameObject.AddComponent<AudioSource>();
        inGameCommonEffects.spatialBlend = 0f;
        inGameCommonEffects.outputAudioMixerGroup = sfxAudioGroup;

        inGameEnemyEffect = gameObject.AddComponent<AudioSource>();
        inGameEnemyEffect.spatialBlend = 0f;
        inGameEnemyEffect.outputAudioMixerGroup = combatMusicAudioGroup;

        buttonClickEffect = gameObject.AddComponent<AudioSource>();
        buttonClickEffect.clip = buttonClickClip;
        buttonClickEffect.spatialBlend = 0f;
        buttonClickEffect.volume = 0.2f;
        // A volume of 0.2 is a fixed level for clicks, applied on top of the sfx mixer group.
        buttonClickEffect.ignoreListenerPause = true;
        buttonClickEffect.outputAudioMixerGroup = sfxAudioGroup;

        normalInGameBgMusicClips = new List<AudioClip>(ingameMusicThemes);
        mirrorWorldMusicClips = new List<AudioClip>(mirrorWorldMusicThemes);
        crawlerMusicClips = new List<AudioClip>(crawlerThemes);
        puzzleMusicClips = new List<AudioClip>(puzzleThemes);
        purgatoryMusicClips = new List<AudioClip>(purgatoryThemes);
        dialogueMusicClips = new List<AudioClip>(dialogueThemes);

        // To load user settings for music and sound volume
        Settings.Init();

        userSetMusicVolumeMultiplier = Settings.MusicVolume;
        // Mixer parameters are in decibels, so each 0..1 setting becomes 20 times its natural log:
        // 1 gives 0 dB and 0.5 gives about -13.9 dB.
        masterAudioMixer.SetFloat("MusicUserSettingVolume", Mathf.Log(Settings.MusicVolume) * 20);
        masterAudioMixer.SetFloat("MasterVolume", Mathf.Log(Settings.MasterVolume) * 20);
        masterAudioMixer.SetFloat("SoundUserSettingVolume", Mathf.Log(Settings.SoundVolume) * 20);

        currentSnapshot = ingameNormal;
    }

    /// <summary>
    /// Just lower or higher the music volume on the music group
    /// </summary>
    /// <param name="targetVolume">The value between 0 and 1</param>
    public void SetBgMusicVolume(float targetVolume)
    {
        // the volume can bbe lowered by the scale down factor temporarily
        // also there is an overall user defined scale down (saved in the settings) that needs to be applied on top
        this.targetVolume = targetVolume;
        // The three factors multiply before conversion: a target of 0.5, a scale of 1 and a user
        // setting of 0.8 give ln(0.4)*20, about -18.3 dB.
        masterAudioMixer.SetFloat("MusicUserSettingVolume", Mathf.Log(targetVolume * scaleDownFactor * userSetMusicVolumeMultiplier) * 20);
    }

    public void SetSoundGroupsVolume(float vol)
    {
    }

    public void FadeOutAndStopMusic() 
    {
        // mutedMusic is marked as current so Update does not start a new track while the music
        // fades; the source is stopped once the 0.5 s transition ends.
        mutedMusic.TransitionTo(0.5f);

        currentSnapshot = mutedMusic;

        JacobGames.SuperInvoke.SuperInvoke.Run(() => 
        {
            inGameMusic.Stop();
        }, 0.5f);
    }

    public void FadeOutAndStopCombatThemeMusic()
    {
        // Moving the mixer back to the normal snapshot fades the combat mix; the stinger source
        // itself is not stopped.
        ingameNormal.TransitionTo(0.5f);

        currentSnapshot = ingameNormal;
    }

    private void SelectRandomInGameMusic()
    {
        bool gotIt = false;

        // Keeps picking until the clip differs from the current one, or takes the only clip when
        // the list has just one; an empty list throws.
        if (playCrawlerMusic)
        {
            while (!gotIt)
            {
                AudioClip selectedMusicClip = crawlerMusicClips[UnityEngine.Random.Range(0, crawlerMusicClips.Count)];
                if (inGameMusic.clip != selectedMusicClip || crawlerMusicClips.Count == 1)
                {
                    inGameMusic.clip = selectedMusicClip;
                    gotIt = true;
                }
            }
        }
        else if (IsInMirrorWorld)
        {
            while (!gotIt)
            {
                // This loop always ends on its first pass, so the same mirror-world clip can be
                // chosen twice in a row.
                inGameMusic.clip = mirrorWorldMusicClips[Random.Range(0, mirrorWorldMusicClips.Count)];
                gotIt = true;
            }
        }
        else
        {
            while (!gotIt)
            {
                AudioClip selectedMusicClip = normalInGameBgMusicClips[UnityEngine.Random.Range(0, normalInGameBgMusicClips.Count)];
                if (inGameMusic.clip != selectedMusicClip || normalInGameBgMusicClips.Count == 1)
                {
                    inGameMusic.clip = selectedMusicClip;
                    gotIt = true;
                }
            }
        }
    }

    public void PlayInGameBgMusic()
    {
        // The normal snapshot is applied before the check, so Update goes back to polling for
        // track ends.
        SetInGameState();

        // With looping off, each track ends on its own and Update then calls this method again to
        // pick a different one.
        inGameMusic.loop = false;

        // Purgatory music loops, so IsInPurgatory forces a new selection even while it still
        // plays; the flag is cleared only once a track actually starts.
        if (!inGameMusic.isPlaying || IsInPurgatory)
        {
            // While a video plays nothing starts, and Update keeps calling again until
            // IsVideoPlaying is cleared.
            if (!IsVideoPlaying)
            {
                SelectRandomInGameMusic();
                inGameMusic.Play();

                IsInPurgatory = false;
            }
        }
    }

    public void PlayCrawlerMusic(bool play)
    {
        playCrawlerMusic = play;
        // Stopping first makes the isPlaying check in PlayInGameBgMusic pass, so the choice
        // switches to or from the crawler list at once.
        inGameMusic.Stop();

        PlayInGameBgMusic();
    }

    public void PlayPurgatoryMusic()
    {
        inGameMusic.loop = true;
        // Purgatory uses a looping clip at full target volume; IsInPurgatory is set last so the
        // next PlayInGameBgMusic replaces it.
        inGameMusic.clip = purgatoryMusicClips[UnityEngine.Random.Range(0, purgatoryMusicClips.Count)];
        SetBgMusicVolume(1f);

        ingameNormal.TransitionTo(0.1f);

        currentSnapshot = ingameNormal;

        inGameMusic.Play();

        IsInPurgatory = true;
    }

    public void ForcedStopMusic()
    {
        inGameMusic.Stop();
        inGameEnemyEffect.Stop();
    }

    public void PlayPuzzleMusic(bool loop)
    {
        FadeOutAndStopMusic();

        // The 0.75 s delay runs after the 0.5 s stop scheduled by FadeOutAndStopMusic, so the
        // fade-out's Stop cannot cut off the puzzle clip.
        JacobGames.SuperInvoke.SuperInvoke.Run(() => 
        {
            inGameMusic.clip = puzzleMusicClips[Random.Range(0, puzzleMusicClips.Count)];
            inGameMusic.loop = loop;
            SetBgMusicVolume(1f);
            inGameMusic.Play();

            ingameNormal.TransitionTo(0.1f);

            currentSnapshot = ingameNormal;
        }, 0.75f);
    }

    public void PlayDialogueMusic()
    {
        FadeOutAndStopMusic();
        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            inGameMusic.clip = dialogueMusicClips[Random.Range(0, dialogueMusicClips.Count)];
            inGameMusic.loop = true;
            // Dialogue music is set to half target volume, which the next SetBgMusicVolume call
            // overrides.
            SetBgMusicVolume(0.5f);
            inGameMusic.Play();

            ingameNormal.TransitionTo(0.1f);

            currentSnapshot = ingameNormal;
        }, 0.75f);
    }

    void Start()
    {
    }

    void Update()
    {
        // revert to standart music
        if (currentSnapshot == ingameCombat && !IsCombatThemePlaying() && !IsInMenu)
        {
            PlayInGameBgMusic();
        }
        else if (currentSnapshot == ingameNormal && !inGameMusic.isPlaying && !IsInMenu)
        {
            PlayInGameBgMusic();
        }
    }

    public void PlayButtonClickEffect()
    {
        // Stopping first restarts the click from its beginning on rapid presses instead of
        // ignoring them.
        if (buttonClickEffect.isPlaying)
        {
            buttonClickEffect.Stop();
        }

        buttonClickEffect.Play();
    }

    public void PlayPadreDeathEffect()
    {
        // With the snapshot back to ingameNormal and the music stopped, Update restarts background
        // music on the next frame unless IsInMenu is set.
        this.FadeOutAndStopCombatThemeMusic();

        inGameCommonEffects.clip = padreDeathAudio;
        inGameCommonEffects.Play();
    }

    public void PlayEnemyArrivedEffect()
    {
        // if not already playing
        if (!inGameEnemyEffect.isPlaying)
        {
            inGameEnemyEffect.clip = enemyArrivedThemes[UnityEngine.Random.Range(0, enemyArrivedThemes.Length)];

            inGameEnemyEffect.Play();

            ingameCombat.TransitionTo(0.1f);

            currentSnapshot = ingameCombat;

            // Background music is stopped after the 0.5 s delay, once the snapshot has faded to
            // the combat mix.
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                inGameMusic.Stop();
            }, 0.5f);
        }
        else if (currentSnapshot != ingameCombat)
        {
            ingameCombat.TransitionTo(0.1f);

            currentSnapshot = ingameCombat;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                inGameMusic.Stop();
            }, 0.5f);
        }
    }

    public bool IsCombatThemePlaying()
    {
        return inGameEnemyEffect.isPlaying;
    }

    public void SetMirrorWorld(bool isMirror)
    {
        // The flag changes inside the 1 s callback, after the fade-out has stopped the music, so
        // PlayInGameBgMusic selects from the new list.
        if (isMirror != IsInMirrorWorld)
        {
            FadeOutAndStopMusic();

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                IsInMirrorWorld = isMirror;
                inGameMusic.Stop();
                PlayInGameBgMusic();
            }, 1f);
        }
    }

    public void PlayEndOfChapterTheme()
    {
        inGameMusic.loop = true;
        // This needs at least two mirror-world clips; it takes the second one and loops it.
        inGameMusic.clip = mirrorWorldMusicClips[1];
        targetVolume = 1f * scaleDownFactor * userSetMusicVolumeMultiplier;

        inGameMusic.Play();
    }

    public void MusicVolumeUserSettingChanged()
    {
        // Reads the new user volume and reapplies the stored target so the mixer reflects it
        // immediately.
        userSetMusicVolumeMultiplier = Settings.MusicVolume;

        SetBgMusicVolume(targetVolume);
    }

    public void MuteMusic()
    {
        // -80 dB is the mixer's practical silence; targetVolume is kept, so UnMuteMusic restores
        // the earlier level.
        masterAudioMixer.SetFloat("MusicUserSettingVolume", -80);
    }

    public void UnMuteMusic()
    {
        SetBgMusicVolume(targetVolume);
    }

    public void SetInGameState()
    {
        ingameNormal.TransitionTo(0.5f);
        currentSnapshot = ingameNormal;
    }
}
