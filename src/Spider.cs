/*
 * Spider enemy built on EnemyBase that adds death, movement and attack sounds and can attack as
 * soon as it starts. On death its mesh is tweened while base death handling runs. It overrides the
 * defence-magic reaction with a physics knockback that is undone one second later.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class Spider : EnemyBase
{
    public GameObject mesh;
    private AudioSource moveSound;
    private AudioSource attackSound;
    public AudioClip deadSoundEffectClip;
    public AudioClip moveSoundClip;
    public AudioClip attackSoundClip;

    public bool instantAttackPlayer = true;
    public bool playAttackSound = false;
    /// <summary>
    /// Read in Awake, so it has to be set before the component wakes; when false the movement sound
    /// loops until Die stops it.
    /// </summary>
    public bool moveSoundLoopDisabled;

    public override void Awake()
    {
        base.Awake();
        deadSoundEffect = gameObject.AddComponent<AudioSource>();
        // The dead-sound source is given the configured death clip.
        deadSoundEffect.clip = deadSoundEffectClip;

        moveSound = gameObject.AddComponent<AudioSource>();
        moveSound.clip = moveSoundClip;

        if (!moveSoundLoopDisabled)
        {
            moveSound.loop = true;
        }

        attackSound = gameObject.AddComponent<AudioSource>();
        attackSound.clip = attackSoundClip;
    }

    public override void Start()
    {
        base.Start();
        deadSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        moveSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attackSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        moveSound.Play();

        // The attack sound can only play together with the instant attack.
        if (instantAttackPlayer)
        {
            AttackPlayer();
            if (playAttackSound)
            {
                attackSound.Play();
            }
        }

        if (Settings.IsControllerInput)
            aimedTimerBar.VerticalOffset = 1f;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Die(Vector3 fromPosition)
    {
        moveSound.Stop();
        // The mesh is tweened to local height 0.5 over 0.75 seconds while base death handling
        // runs.
        LeanTween.moveLocalY(mesh, 0.5f, 0.75f);
        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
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

    public override void ApplyPadreDefenceMagic()
    {
        // Dead spiders and those flagged to ignore the knockback leave their agent and rigidbody
        // untouched.
        if (!IsAlive || ignorePlayerDefenseKnockback)
            return;

        if(agent != null && agent.enabled)
        {
            agent.isStopped = true;
            agent.ResetPath();
        }

        var rb = GetComponent<Rigidbody>();
        if(rb != null)
        { 
            rb.isKinematic = false;
            // The rigidbody is made non-kinematic so the explosion force of 100, centred on the
            // player with radius 20, can push the spider away.
            rb.AddExplosionForce(100f, Player.Instance.transform.position, 20f);

            // One second later a living spider turns kinematic again, clears padreDefenceActivated
            // and lets its agent move again; if it died meanwhile nothing is restored.
            SuperInvoke.Run(() =>
            {
                if (IsAlive)
                {
                    padreDefenceActivated = false;
                    if (rb != null)
                    {
                        rb.isKinematic = true;
                    }

                    if (agent != null && agent.enabled)
                    {
                        agent.isStopped = false;
                    }
                }
            }, 1);
        }
    }
}
