/*
 * A crawling enemy that lunges at a nearby player and is removed by a hand mirror. Update calls
 * Attack whenever the player is within playerDistanceToMoveCloser. Attack limits its own rate and
 * schedules TryToHurtPlayer, which checks the range again before hurting. ApplyHandMirrorOnMe
 * stops attacks, pulls the crawler into the mirror and calls Die after 3 s. One AudioSource is
 * shared by the scream, mirror and death clips, so starting one replaces the others.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.AI;

public class Crawler : EnemyBase
{
    public GameObject mesh;
    public GameObject chainObjects;
    public NavMeshObstacle navmeshObstacle;
    public BoxCollider coll;

    public bool IsMirrored { get; set; }

    bool stopAttacking;


    private AudioSource crawlerSound;

    public AudioClip crawlerScreamClip;
    public AudioClip crawlerMirrorClip;
    public AudioClip crawlerDieClip;

    public AudioClip mirroringClip;
    AudioSource mirroring;

    Chain chain;
    private int shootCount;

    public override void Awake()
    {
        base.Awake();
        crawlerSound = gameObject.AddComponent<AudioSource>();

        mirroring = gameObject.AddComponent<AudioSource>();
        mirroring.clip = mirroringClip;
        mirroring.volume = 0.65f;

        chain = chainObjects.GetComponent<Chain>();
    }

    public override void Start()
    {
        base.Start();
        crawlerSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        mirroring.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        if (Settings.IsControllerInput)
        {
            aimedTimerBar.VerticalOffset = 3f;
        }
    }

    public override void ApplyPadreDefenceMagic()
    {
    }

    public override void Update()
    {
        base.Update();
        if (Player.Instance != null && Player.Instance.IsAlive && !stopAttacking)
        {
            float distance = Vector3.Distance(transform.position, Player.Instance.transform.position);
            if (distance < playerDistanceToMoveCloser)
            {
                Attack();
            }
        }
    }

    void Attack()
    {
        transform.LookAt(Player.Instance.transform);
        // Allows at most one attack every 2.75 s. The hurt check runs 1.3 s into the animation.
        if (Time.time - lastAttackTime > 2.75f)
        {
            lastAttackTime = Time.time;
            SetAnimationTrigger("Attack");
            Invoke("TryToHurtPlayer", 1.3f);
        }
    }

    public void TryToHurtPlayer()
    {
        float distance = Vector3.Distance(transform.position, Player.Instance.transform.position);
        PlayCrawlerScreamAudioEffect(0f);
        // The hit needs the player one unit closer than the attack trigger, e.g. within 4 if
        // playerDistanceToMoveCloser is 5, so stepping back during the wind-up avoids it.
        if (distance < playerDistanceToMoveCloser - 1f && Player.Instance.IsAlive)
        {
            Player.Instance.GetHit(1000, this.gameObject);

        }
    }

    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
    }

    /// <summary>
    /// Does not call base.GetHit. Pistol hits count toward the narration from the third one on, and
    /// any hit sets off an attack.
    /// </summary>
    public override void GetHit(Vector3 fromPosition, int damage)
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Pistol))
        {
            shootCount++;
            if (shootCount > 2)
            {
                if (Player.Instance.IsAlive)
                {
                    Player.Instance.GetCurrentScene.PlayNarration("TheBulletsGoThroughThisBeast");
                }
            }
        }

        Attack();
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        // The crawler music is stopped before the state is saved.
        MusicManager.Instance.PlayCrawlerMusic(false);
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
    }

    public void SetAnimationTrigger(string triggername)
    {
        animator.SetTrigger(triggername);
    }

    public void ClearAnimationTrigger(string triggername)
    {
        animator.ResetTrigger(triggername);
    }

    public void SetSpeed(float s)
    {
        animator.SetFloat("Speed", s);
    }

    public void SetToForward()
    {
        animator.SetBool("IsBackwardMovement", false);
    }

    public void SetToBackward()
    {
        animator.SetBool("IsBackwardMovement", true);
    }

    public void ApplyHandMirrorOnMe(GameObject mirror)
    {
        stopAttacking = true;

        crawlerSound.clip = crawlerDieClip;
        crawlerSound.Play();
        mirroring.Play();
        animator.SetTrigger("SwirlIntoMirror");
        // The pull into the mirror starts after a 3 s delay and lasts 1 s, easing out.
        LeanTween.move(gameObject, mirror.transform.position, 1f).setDelay(3f).setEaseOutExpo();
        // Disabling the obstacle and collider stops the crawler from blocking navigation and from
        // being hit.
        navmeshObstacle.enabled = false;
        coll.enabled = false;
        IsMirrored = true;
        SuperInvoke.Run(()=>
        {
  
            // The chain break and Die run at the same 3 s mark at which the move into the mirror
            // begins.
            chain.BreakChain(9, true);
            MusicManager.Instance.PlayCrawlerMusic(false);
            Die(transform.position);

        }, 3f);
    }

    public void PlayFromMirrorAudioEffect(float delay = 0f)
    {
        crawlerSound.clip = crawlerMirrorClip;
        crawlerSound.PlayDelayed(delay);
    }

    public void PlayCrawlerScreamAudioEffect(float delay = 0f)
    {
        crawlerSound.clip = crawlerScreamClip;
        crawlerSound.PlayDelayed(delay);
    }
}
