/*
 * Drives a scripted character that hands the player a pistol in a cutscene or, once shot, turns
 * and fires a lethal round. GetCigar starts the cutscene: user control is locked, the GivePistol
 * coroutine runs its timed steps, and then control returns. StartIK and EndIK set flags that
 * FixedUpdate reads to blend the first IK chain, which aims at the player's right hand, toward
 * full or zero weight. GetHit sets isAttacked, which takes priority in FixedUpdate and turns the
 * body toward the player. Update caches the chain weight that FixedUpdate damps from.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using Generics.Dynamics;
using JacobGames.SuperInvoke;

public class Crusader : EnemyBase
{
    public GameObject crusader;
    public GameObject pistol;
    public GameObject cigi;
    public bool isAttacked;
    private Animator crusaderAnimator;
    private InverseKinematics ik;
    private bool startedIKEvent;
    private bool endedIKEvent;
    private float ikCurrentWeight;
    private Quaternion rotation;
    public int speed;
    private Vector3 lookPos;
    public Vector3 initialLookPos;
    private AudioSource pistolFireSound;
    /// <summary>
    /// SmoothDamp time in seconds for the IK weight blend; with 2, the weight approaches its target
    /// over roughly two seconds.
    /// </summary>
    public float smoothTime = 2F;
    /// <summary>
    /// Shared by the blend-in and blend-out branches, so the blend-out starts with whatever
    /// velocity the blend-in left behind.
    /// </summary>
    private float velocity = 0.1f;

    public Balcony sceneManager;

    public override void Awake()
    {
        base.Awake();

        crusaderAnimator = GetComponent<Animator>();

        ik = GetComponent<InverseKinematics>();

        // The pistol gets its own AudioSource. Its clip and mixer group are set in Start, from
        // MusicManager.Instance.
        pistolFireSound = gameObject.AddComponent<AudioSource>();
        pistolFireSound.playOnAwake = false;

        // Stops this enemy from starting combat music until GetHit clears the flag.
        notTriggeringCombatMusicTheme = true;

        if (sceneManager == null)
        {
            sceneManager = FindObjectOfType<Balcony>();
        }
    }

    public override void Start()
    {
        base.Start();
        pistolFireSound.clip = MusicManager.Instance.pistolFireSound;
        pistolFireSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        // The first IK chain reaches for the player's right hand; Player.Instance is read here, in
        // Start, rather than in Awake.
        ik.genericChains[0].target = Player.Instance.RightHandForIKTarget;
    }

    public override void Update()
    {
        base.Update();

        // FixedUpdate damps from this cached value, so each physics step continues from the weight
        // seen in the last Update.
        ikCurrentWeight = ik.genericChains[0].weight;
    }

    public void FixedUpdate()
    {
        // The branches are exclusive and ordered: being attacked overrides any IK blend, and the
        // blend-in overrides the blend-out.
        if (isAttacked)
        {
            rotation = Quaternion.LookRotation(Player.Instance.transform.position - transform.position);
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. With speed 5 and a 0.02 s
            // step, each tick turns 10% of the remaining angle toward the player.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
        }
        else if (startedIKEvent)
        {
            ik.genericChains[0].SetIKPositionWeight(Mathf.SmoothDamp(ikCurrentWeight, 1, ref velocity, smoothTime));
        }
        else if (endedIKEvent)
        {
            ik.genericChains[0].SetIKPositionWeight(Mathf.SmoothDamp(ikCurrentWeight, 0, ref velocity, smoothTime));

            rotation = Quaternion.LookRotation(initialLookPos - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
        }
    }

    public void GetCigar()
    {
        GameManager.Instance.DisableUserControl();

        crusader.layer = LayerMask.NameToLayer("Default");

        AttackPlayer();
        crusaderAnimator.SetTrigger("GetCigarFromPadre");
        StartCoroutine(GivePistol());
    }

    /// <summary>
    /// Waits 6.5 s (2 then 4.5) and plays the narration. It then waits 4 s more before turning
    /// back, giving the pistol with the value 6 and unlocking control, about 10.5 s after GetCigar.
    /// </summary>
    IEnumerator GivePistol()
    {
        yield return new WaitForSeconds(2.0f);
        yield return new WaitForSeconds(4.5f);
        sceneManager.PlayNarration("CrusaderPhrase");
        yield return new WaitForSeconds(4.0f);

        crusaderAnimator.SetTrigger("TurnBack");
        Player.Instance.FoundNewInventoryItem(ItemCode.Pistol, 6);

        GameManager.Instance.EnableUserControl();

        yield return null;
    }

    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
        // On death the pistol is still handed over, 3 s later, with the same value 6 that the
        // cutscene uses.
        Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Pistol, 6, 3.0f);
    }

    public void StartIK()
    {
        // FixedUpdate starts blending the IK chain toward weight 1 on the next physics step, and
        // the cigi object appears at the same time.
        startedIKEvent = true;
        cigi.SetActive(true);
    }

    public void EndIK()
    {
        // startedIKEvent must be cleared: FixedUpdate checks it before endedIKEvent, so the
        // blend-out would not run while it stays set.
        startedIKEvent = false;
        endedIKEvent = true;
        StopMeleeAttackPlayer();

        // Plays the first AudioSource found on the object 0.8 s from now; crusaderSmoke starts 3 s
        // after this call.
        AudioSource bodyFallBackToGround = gameObject.GetComponent<AudioSource>();
        bodyFallBackToGround.PlayDelayed(0.8f);

        SuperInvoke.Run(() =>
        {
            sceneManager.crusaderSmoke.Play();
        }, 3.0f);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        // Cleared before base.GetHit runs, so this hit is handled with combat music allowed.
        notTriggeringCombatMusicTheme = false;

        base.GetHit(fromPosition, damage);

        if (IsAlive && !isAttacked)
        {
            crusaderAnimator.SetTrigger("Attacked");

            AttackPlayer();

            pistol.SetActive(true);

            // Setting isAttacked means this branch runs only once and FixedUpdate keeps turning
            // the body toward the player.
            isAttacked = true;

            // After 4.5 seconds, if the shooter is still alive, the shot lands regardless of
            // distance; the huge damage value is meant to be lethal.
            SuperInvoke.Run(() =>
            {
                // this == null uses Unity's destroyed-object check, so a crusader destroyed within
                // the 4.5 s fires nothing.
                if (this == null || !IsAlive) return;
                Player.Instance.GetHit(1000000, true);

                pistolFireSound.Play();
            }, 4.5f);
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stores currentState under ObjectID after base.SaveStateToMemory has run.
        GameState.SaveState(ObjectID, currentState);
    }
}
