/*
 * A mirror-world crawler that starts its attack after a delay and ignores hits. Start schedules
 * AttackPlayer after attackDelay and a scream 2 s later, 8 s and 10 s by default, and keeps the
 * combat music from starting.
 */
using JacobGames.SuperInvoke;


using UnityEngine;

public class CrawlerMirrorWorld : EnemyBase
{
    private bool isPlayerInitiatedSceneChange;

    public float attackDelay = 8f;

    private AudioSource crawlerScreamSound;
    public AudioClip crawlerScreamSoundClip;


    public override void Awake()
    {
        base.Awake();
        crawlerScreamSound = gameObject.AddComponent<AudioSource>();
        crawlerScreamSound.clip = crawlerScreamSoundClip;
    }
    public override void Start()
    {
        base.Start();
        crawlerScreamSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        notTriggeringCombatMusicTheme = true;
        Invoke("AttackPlayer", attackDelay);
        PlayScreamSound(attackDelay + 2);
    }

    public override void Update()
    {
        base.Update();
    }

    public void AttackEvent()
    {
        PlayScreamSound();
    }

    void PlayScreamSound(float delay = 0f)
    {
        // A scream that is already playing is not restarted.
        if (!crawlerScreamSound.isPlaying)
        {
            crawlerScreamSound.PlayDelayed(delay);
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
    }

    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
    }

    /// <summary>
    /// Left empty, so hits have no effect.
    /// </summary>
    public override void GetHit(Vector3 fromPosition, int damage)
    {

    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
}
