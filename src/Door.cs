/*
 * Rotating door that tracks an open/closed flag, tweens between two Y angles with LeanTween, plays
 * sounds through an added AudioSource and runs registered callbacks after opening. Start sets the
 * pose from isInitiallyOpened unless a saved state exists and saving is enabled; in that case
 * LoadState restores IsOpened from the "IsOpened" entry. SaveStateToMemory writes that entry back
 * only when saveOpenCloseState is set. Open, Close and the hard variants return early when the
 * door is already in the target state.
 */
using JacobGames.SuperInvoke;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Door : ObjectBase
{
    public bool saveOpenCloseState;
    public bool isInitiallyOpened;

    public float yRotCloseState;
    public float yRotOpenState;

    public bool IsOpened { get;private set; }

    /// <summary>
    /// Callbacks are scheduled on every successful Open or OpenHard, so they fire at each opening,
    /// not just the first.
    /// </summary>
    private List<Action> actionsWhenOpened;

    private AudioSource doorSound;
    private AudioClip hardCloseClip;
    private AudioClip openSoundClip;
    private AudioClip creakSoundClip;
    private bool closedHard;

    public override void Awake()
    {
        base.Awake();

        doorSound = gameObject.AddComponent<AudioSource>();
        doorSound.volume = 0.5f;

        actionsWhenOpened = new List<Action>();
    }

    public override void Start()
    {
        base.Start();

        openSoundClip = MusicManager.Instance.doorOpen2;
        hardCloseClip = MusicManager.Instance.doorCloseHard;
        doorSound.clip = openSoundClip;
        doorSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        // Skipped when a saved open state will be applied, because LoadState then sets IsOpened
        // and the pose itself.
        if(savedState == null || !saveOpenCloseState) 
        {
            IsOpened = isInitiallyOpened;
            SetToState();
        }
    }

    public override void LoadState()
    {
        base.LoadState();

        if(savedState != null && saveOpenCloseState) 
        {
            IsOpened = (bool)savedState["IsOpened"];
        }

        SetToState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        if (saveOpenCloseState)
        {
            currentState.Add("IsOpened", IsOpened);
        }

        GameState.SaveState(ObjectID, currentState);
    }

    public void SetOpenedClosedState(bool open) 
    {
        IsOpened = open;
        SetToState();
    }

    public void SetToState() 
    {
        // The 0.01 s tween snaps the door to its pose almost instantly, for initial and restored
        // states rather than animated moves.
        LeanTween.rotateY(gameObject, IsOpened ? yRotOpenState : yRotCloseState, 0.01f);
    }

    public void Open()
    {
        if (IsOpened) return;

        LeanTween.rotateY(gameObject, yRotOpenState, 2f).setEase(LeanTweenType.easeOutSine).setDelay(0.1f);
        doorSound.clip = openSoundClip;
        doorSound.Play();

        IsOpened = true;

        foreach (var item in actionsWhenOpened)
        {
            // The 2 s delay matches the 2 s rotation tween, so callbacks run about when the door
            // finishes opening; OpenHard uses 1 s against its 0.75 s tween.
            SuperInvoke.Run(item, 2f);
        }
    }

    public void Close()
    {
        if (!IsOpened) return;

        LeanTween.rotateY(gameObject, yRotCloseState, 2f).setEase(LeanTweenType.easeOutSine).setDelay(0.1f);
        IsOpened = false;

        doorSound.clip = openSoundClip;
        doorSound.Play();
    }

    public void OpenHard()
    {
        if (IsOpened) return;

        LeanTween.rotateY(gameObject, yRotOpenState, 0.75f).setEase(LeanTweenType.easeInOutBounce).setDelay(0.1f);
        IsOpened = true;
        doorSound.Play();
        foreach (var item in actionsWhenOpened)
        {
            SuperInvoke.Run(item, 1f);
        }
    }

    public void CloseHard(float soundDelay)
    {
        if (!IsOpened) return;

        doorSound.clip = hardCloseClip;
        // The hard-close sound can lag by soundDelay seconds, independent of the 0.1 s delay on
        // the rotation.
        doorSound.PlayDelayed(soundDelay);

        LeanTween.rotateY(gameObject, yRotCloseState, 0.75f).setEase(LeanTweenType.easeOutExpo).setDelay(0.1f);
        IsOpened = false;
    }

    public void AddEventWhenOpened(Action action)
    {
        actionsWhenOpened.Add(action);
    }
}
