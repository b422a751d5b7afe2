/*
 * Skull beast enemy whose State is set from outside this class. Each frame, State decides whether
 * the head collider that hurts the player is live, whether the body capsule takes hits, and which
 * sound repeats. GetHit lets damage through only in certain states and weapon situations. Die
 * records whether the beast died while eating or trapped, and both values are saved with the base
 * state and restored on load.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class SkullBeast : EnemyBase
{
    /// <summary>
    /// Members are numbered from 1 and stored as int in saved state; an unset State is 0, matches
    /// no member, and so plays no sound in Update.
    /// </summary>
    public enum BeastState
    {
        Patrolling = 1,
        Eating = 2,
        Trapped = 3,
        AttackingPlayer = 4,
        Dead = 5,
        Fearing = 6
    }

    public GameObject playerHurtingColliderOnHead;
    public ParticleSystem headHitEffect;
    public ParticleSystem bodyHitEffect;

    public BeastState State { get; set; }
    public int DeathType { get; private set; }

    /// <summary>
    /// Counts firearm hits that did no damage; it is never reset, so the narration repeats for
    /// every further shot.
    /// </summary>
    private int shootCount;
    
    public AudioSource attack1;
    public AudioSource attack2;
    public AudioSource attack3;
    public AudioSource death;
    public AudioSource hit;
    public AudioSource trapHit;
    public AudioSource trapped;
    public AudioSource eating;
    public AudioSource fearing;
    public AudioSource patrolling;


    public AudioClip attack1Clip;
    public AudioClip attack2Clip;
    public AudioClip attack3Clip;
    public AudioClip deathClip;
    public AudioClip hitClip;
    public AudioClip trapHitClip;
    public AudioClip trappedClip;
    public AudioClip eatingClip;
    public AudioClip fearingClip;
    public AudioClip patrollingClip;

    public override void Awake()
    {
        base.Awake();
        keepGameObjectAtLoadWhenDead = true;

        attack1 = gameObject.AddComponent<AudioSource>();
        attack1.clip = attack1Clip;
        attack2 = gameObject.AddComponent<AudioSource>();
        attack2.clip = attack2Clip;
        attack3 = gameObject.AddComponent<AudioSource>();
        attack3.clip = attack3Clip;
        death = gameObject.AddComponent<AudioSource>();
        death.clip = deathClip;
        hit = gameObject.AddComponent<AudioSource>();
        hit.clip = hitClip;
        hit.volume = 0.2f;
        trapHit = gameObject.AddComponent<AudioSource>();
        trapHit.clip = trapHitClip;
        trapped = gameObject.AddComponent<AudioSource>();
        trapped.clip = trappedClip;
        eating = gameObject.AddComponent<AudioSource>();
        eating.clip = eatingClip;
        fearing = gameObject.AddComponent<AudioSource>();
        fearing.clip = fearingClip;
        patrolling = gameObject.AddComponent<AudioSource>();
        patrolling.clip = patrollingClip;
    }

    public override void Start()
    {
        base.Start();
        attack1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attack2.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attack3.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        death.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        hit.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        trapHit.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        trapped.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        eating.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        fearing.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        patrolling.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
    }

    public override void Update()
    {
        base.Update();
        // The head collider that hurts the player exists only during an attack, and a dead beast's
        // body no longer receives hits.
        playerHurtingColliderOnHead.SetActive(State == BeastState.AttackingPlayer);
        bodyHitCapsuleCollider.enabled = State != BeastState.Dead;

        // Each sound is restarted as soon as it stops, which keeps it repeating without setting
        // loop; Dead matches no branch and plays nothing.
        if(State == BeastState.Patrolling || State == BeastState.AttackingPlayer)
        {
            if(!patrolling.isPlaying)
            {
                patrolling.Play();
            }
        }
        else if (State == BeastState.Eating)
        {
            if (!eating.isPlaying)
            {
                eating.Play();
            }
        }
        else if (State == BeastState.Fearing)
        {
            // Fearing is also throttled: with a start at Time.time 10 and a one-second clip, it
            // may restart only once Time.time passes 12.5.
            if (!fearing.isPlaying && Time.time - fearingLastPlayTime > 2.5f)
            {
                fearing.Play();
                fearingLastPlayTime = Time.time;
            }
        }
        else if (State == BeastState.Trapped)
        {
            if (!trapped.isPlaying)
            {
                trapped.Play();
            }
        }
    }

    private float fearingLastPlayTime;

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // Both keys must hold boxed ints, as SaveStateToMemory writes them; a Health of zero
            // then overrides the saved state with Dead.
            State = (BeastState)(int)savedState["state"];
            DeathType = (int)savedState["deathtype"];

            if(Health == 0)
            {
                State = BeastState.Dead;
            }
        }

        Debug.Log(string.Format("LoadState finished: {0}", ObjectID));
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("state", (int)State);
        currentState.Add("deathtype", DeathType);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void Die(Vector3 fromPosition)
    {
        // DeathType 1 marks a kill while eating or trapped, 0 any other; it must be chosen before
        // State is set to Dead below, which would otherwise always yield 0.
        if(State == BeastState.Eating || State == BeastState.Trapped)
        {
            DeathType = 1;
        }
        else
        {
            DeathType = 0;
        }

        Animator.SetInteger("DeathType", DeathType);
        State = BeastState.Dead;
        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        if (State != BeastState.Dead)
        {
            // A pistol or rifle in hand never deals damage here; from the third such hit on, each
            // one plays a narration while the player lives, so hits 1 and 2 are silent and hits 3,
            // 4 and on are not.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Pistol) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Rifle))
            {
                shootCount++;

                if(shootCount > 2 && Player.Instance.IsAlive)
                {
                    CellarC scene = Player.Instance.GetCurrentScene as CellarC;
                    scene.PlayNarration("TheBulletsGoThroughThisBeast");
                }
            }
            else if ((State == BeastState.Eating || State == BeastState.Trapped|| State == BeastState.Fearing))
            {
                // Any other weapon has an effect only while the beast is eating, trapped or
                // fearing.
                bool shouldHit = false;
                // Head or body is chosen by which hit effect is nearer the player, not by the
                // fromPosition passed in.
                bool isHead = Vector3.Distance(headHitEffect.gameObject.transform.position, Player.Instance.transform.position) < Vector3.Distance(bodyHitEffect.gameObject.transform.position, Player.Instance.transform.position)  ;

                // Demon mode hits in all three states and replaces the passed damage with 100 on
                // the head or 30 on the body.
                if (Player.Instance.IsDemonMode)
                {
                    shouldHit = true;

                    if (isHead)
                    {
                        damage = 100;
                    }
                    else
                    {
                        damage = 30;
                    }
                }
                else if(State == BeastState.Trapped || State == BeastState.Eating)
                {
                    // Without demon mode the head gets narration and no damage, the body takes the
                    // passed damage, and a fearing beast is not hurt at all.
                    if (isHead)
                    {
                        CellarC scene = Player.Instance.GetCurrentScene as CellarC;
                        scene.PlayNarration("TheSkullIsTooHard");
                    }
                    else
                    {
                        shouldHit = true;
                    }
                }

                if(shouldHit)
                {
                    base.GetHit(fromPosition, damage);
                    hit.Play();
                    if (isHead)
                    {
                        headHitEffect.Play();
                    }
                    else
                    {
                        bodyHitEffect.Play();
                    }
                }
            }
        }
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
}
