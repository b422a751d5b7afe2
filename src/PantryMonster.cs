using JacobGames.SuperInvoke;
using Generics.Dynamics;
using UnityEngine;

/// <summary>
/// Enemy behaviour for padre. After player enters a collider tentacle starting to eat food at pantry.
/// <see cref="JacobGames.SuperInvoke.SuperInvoke"/>
/// <seealso cref="Generics.Dynamics.InverseKinematics"/>
/// <seealso cref="EnemyBase"/>
/// </summary>
public class PantryMonster : EnemyBase
{
    /// <value>Tentacle head to move</value>
    public Transform tentacleStart;
    /// <value>Target position where tentacle moves towards</value>
    public Transform pullToTarget;
    /// <value>Tentacle to get food</value>
    public GameObject tentacle;
    /// <value>Parent of food which is to get eaten</value>
    public Transform foodParent;
    /// <value>Target position to move player towards</value>
    public Transform ikTarget;
    /// <value>Particles to be shown while eating cake table</value>
    public ParticleSystem tableParticles;
    /// <value>Collider to check is player inside and enable pull</value>
    public PlayerDetectorCollider dangerZone;
    /// <value>Slowly moves to track player</value>
    public GameObject playerDetector;
    /// <value>Initial physic target to attach player</value>
    public InverseKinematics ik;

    // Private variables
    private float smoothTime = 1f;
    /// <summary>
    /// Blend weight for the IK chain; declared here but not read by the code in this class.
    /// </summary>
    private float ikCurrentWeight;
    private float velocity;
    private bool isReachedTheFood;
    /// <value>True to keep track isPulling</value>
    public bool isBiten;
    private bool isReachingPlayer;
    private bool shouldGetTheFood;
    /// <value>False while preparing tentacle for move to player</value>
    public bool isPulling;
    /// <value>True if player entered a collider</value>
    public bool inDanger;
    /// <value>True if tentacle starting to move to player position</value>
    private bool isTentaclePrepared;
    private bool isFoodWasColdCoal;
    private AudioSource pantryMonsterSound;
    private Animator tentacleAnimator;
    private Coroutine attackRutin;
    /// <value>Physics target for tentacle</value>
    private Vector3 foodParentInitPositon;
    /// <value>Pantry class reference for triggers etc</value>
    public Pantry pantry;
    /// <value>Sound file to set as audio clip</value>
    public AudioClip pantryMonsterSoundClip;
    /// <value>State how monster is shown to player [small, XL]</value>
    public int CurrentMonsterSize { get; set; }


    /// <summary>
    /// The AudioSource is added at runtime, so the clip must be assigned here before anything calls
    /// Play.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        pantryMonsterSound = gameObject.AddComponent<AudioSource>();
        pantryMonsterSound.clip = pantryMonsterSoundClip;

        // The tentacle is optional in Awake, but Update, GetTheFood, Bite and StopAttack all read
        // tentacleAnimator without a null check, so a scene without a tentacle fails on the first
        // frame.
        if (tentacle != null)
        {
            tentacleAnimator = tentacle.GetComponent<Animator>();
        }
    }

    public override void Start()
    {
        base.Start();

        // The mixer group is assigned in Start rather than Awake because it reads
        // MusicManager.Instance, which may not exist yet during Awake.
        pantryMonsterSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        ShouldPlayKillVoicePhrase = false;
        // The food's starting position is captured once. It is the tentacle's reach target and the
        // place the food is put back after eating.
        foodParentInitPositon = foodParent.position;
        ik.genericChains[0].target = ikTarget;
        // inDanger is set on every enter or stay callback and cleared on exit, so it tracks
        // whether the player is in the zone now.
        dangerZone.AddActionForPlayerEntersOrStays(() =>  inDanger = true);
        dangerZone.AddActionForPlayerExit(() => inDanger = false);
    }

    public override void Update()
    {
        base.Update();

        if (shouldGetTheFood)
        {
            GetTheFood();
        }

        // If player enter the collider AND is not in the middle of any pull or bite or get food action and is in range than start pull
        if (inDanger && !isPulling && tentacleAnimator.GetBool("ToungeOut") && Vector3.Distance(playerDetector.transform.position, Player.Instance.TorsoForIKTarget.position) < 3 && !isBiten && !isPulling && !shouldGetTheFood)
        {
            // isPulling is set after Pull() so this check stays false on later frames while the
            // tween runs. Bite or EnablePlayerAfterBite clears it again.
            Pull();
            isPulling = true;
        }

        // If player not pulled by tentacle anymore and still moving to target than stop the tween and make player stand
        if (!tentacleAnimator.GetBool("ToungeOut") && LeanTween.isTweening(Player.Instance.gameObject))
        {
            // This runs whenever the tongue is retracted while the player is still tweening. It is
            // a safety net that frees the player if another path lowers ToungeOut mid-pull.
            LeanTween.cancel(Player.Instance.gameObject);
            EnablePlayerAfterBite();
        }

        // Monster smoothly moves to the player to track player position
        if (isPulling)
        {
             // Subtracting (0, -2, 0) adds 2 on Y, so the detector sits 2 units above the player's
             // root. For example, a player at y = 0 puts the detector at y = 2.
             playerDetector.transform.position = Player.Instance.transform.position - new Vector3(0, -2, 0);
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Prepares tentacle and enable animations
    /// </summary>
    private void GetTheFood()
    {
        // IK Target attaching and enabling tentacle animations
         ik.genericChains[0].target = ikTarget;

        // If tentacle not prepared then prepare it
        if (!isTentaclePrepared)
        {
            // PrepareTentacle runs only once per food cycle. isTentaclePrepared is never reset
            // here, so later cycles skip the scale and move tween.
            PrepareTentacle();
        }

        // Set animations for eating food and tongue if food is not reached yet
        if (!isReachedTheFood)
        {
            tentacleAnimator.SetBool("ToungeOut", true);
            animator.SetBool("MouthOpen", true);
            animator.SetBool("NoMotion", true);
        }
        else
        {
            // Disable tongue
            tentacleAnimator.SetBool("ToungeOut", false);
            // Once the food is reached, it follows the detector each frame and is eaten when it
            // gets within 3 units of tentacleStart.
            animator.SetBool("NoMotion", false);
            // Attach food to tail IK target
            foodParent.transform.position = playerDetector.gameObject.transform.position;

            // If food is near tail than eat it
            if (Vector3.Distance(playerDetector.gameObject.transform.position, tentacleStart.transform.position) < 3)
            {
                EatTableAndFood();
            }
        }

        // If distance between food and target position of IK target is less than 3 then food is reached to monster
        if (Vector3.Distance(playerDetector.gameObject.transform.position, foodParentInitPositon) < 3)
        {
            // Distance is measured from the detector, not the food, to the food's initial spot.
            // With a threshold of 3, reaching 2.9 units away counts as arrived.
            isReachedTheFood = true;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Prepare tentacle begin making move towards food
    /// </summary>
    private void PrepareTentacle()
    {
        isTentaclePrepared = true;
        // The tentacle's X scale tweens to 0.015 while the IK target moves to the food, both over
        // 1 second.
        LeanTween.scaleX(tentacle, 0.015f, 1);
        LeanTween.move(ikTarget.gameObject, foodParentInitPositon, 1);
    }

    /// <inheritdoc />
    /// <summary>
    /// Eat particles effects and food item on plate
    /// </summary>
    private void EatTableAndFood()
    {
        animator.SetBool("MouthOpen", false);
        foodParent.gameObject.SetActive(false);
        tableParticles.Play();
        // Cold coal skips the narration, growth and sound, but the reset and attack below still
        // run.
        if (!isFoodWasColdCoal)
        {
            // If monster size is xl then do not show "hungry" message
            if (!animator.GetBool("XL"))
            {
                pantry.PlayNarration("ThatHungryBastard", 1);
            }
            // Grow only changes animator state; CurrentMonsterSize is not changed here.
            Grow();
            
            pantryMonsterSound.Play();
        }
        // All food-cycle flags are cleared and the food is put back before the attack starts, so
        // the next ShouldGetTheFood call starts from a clean state.
        shouldGetTheFood = false;
        isReachedTheFood = false;
        foodParent.position = foodParentInitPositon;
        pantry.DisableFoodOnPlate();
        PrepareAttack();
    }

    /// <summary>
    /// State to spawn food items on plate
    /// </summary>
    public void ShouldGetTheFood()
    {
        shouldGetTheFood = true;
    }

    /// <summary>
    /// Method to move player towards monster
    /// </summary>
    private void Pull()
    {
        // The tween lasts distance / 3.5 seconds, so the pull speed is fixed at 3.5 units per
        // second. For example, 7 units away gives a 2-second pull.
        float distance = Vector3.Distance(pullToTarget.transform.position, Player.Instance.transform.position);
        DisablePlayerOnPull();
        // Move player towards tentacle pulling target then attach and disable player (<see cref="PantryMonster.Bite()"/>)
        LeanTween.move(Player.Instance.gameObject, pullToTarget, distance / 3.5f).setOnComplete(Bite);
    }

    /// <summary>
    /// Disable player to move and makes stand
    /// </summary>
    private static void DisablePlayerOnPull()
    {
        Player.Instance.GetComponent<Animator>().SetBool("Pulled", true);

        // Direct control only flags position adjusting. Navmesh control must disable the agent, or
        // it would fight the tween for the transform.
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.IsPreparingToAdjustPosition = true;
        }
        else
        {
            Player.Instance.GetAgent().enabled = false;
            Player.Instance.SetStand();
        }

        GameManager.Instance.DisableUserControl();
        Debug.Log("Pull Started");
    }

    /// <summary>
    /// Set bite animations, particles and decreases player health
    /// </summary>
    private void Bite()
    {
        // EnablePlayerAfterBite also cancels the player tween. Because Bite is the tween's
        // complete callback, that cancel does not cut the pull short.
        isPulling = false;
        isBiten = true;
        EnablePlayerAfterBite();
        tentacleAnimator.SetBool("ToungeOut", false);
        animator.SetTrigger("Bite");
        animator.SetBool("MouthOpen", false);

        // isBiten was just set true, so this block always runs. isBiten stays true for 3 seconds,
        // which blocks a new pull in Update.
        if(isBiten)
        {
            SuperInvoke.Run(() =>
            {
                isBiten = false;
                PrepareAttack();
            }, 3f);
        }

        // Damage is applied after the player has been freed, so a lethal bite hits a player that
        // is no longer locked by the pull.
        Player.Instance.GetHit(damageToPadre, true);
    }

    /// <summary>
    /// Resets Player rigidbody for movements
    /// </summary>
    private void EnablePlayerAfterBite()
    {
        isPulling = false;
        LeanTween.cancel(Player.Instance.gameObject);
        Player.Instance.GetComponent<Animator>().SetBool("Pulled", false);
        Player.Instance.EnablePlayerMovement();
        GameManager.Instance.EnableUserControl();

        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.IsPreparingToAdjustPosition = false;
        }
        else
        {
            Player.Instance.GetAgent().enabled = true;
        }
        Debug.Log("Pull Finished");
    }

    /// <inheritdoc />
    /// <summary>
    /// Set coal object active state for hot coal
    /// </summary>
    public void EatHotCoal()
    {
        SuperInvoke.Run(() =>
       {
           // A damage of 1000 is meant to finish the monster 5 seconds after the hot coal is
           // eaten. It calls the base hit, which skips the Hit animation and particles.
           base.GetHit(transform.position, 1000);
       }, 5f);
    }

    /// <inheritdoc />
    /// <summary>
    /// Enables bite and drop coal while pull animation
    /// </summary>
    public void EatColdCoal()
    {
        // The flag stays set until the coroutine clears it, so an EatTableAndFood call in that
        // window skips growth and narration.
        isFoodWasColdCoal = true;
        // Preapare for pull
        StartCoroutine(EatTheColdCoal());
    }

    private System.Collections.IEnumerator EatTheColdCoal()
    {
        yield return new WaitForSeconds(3f);
        animator.SetTrigger("Bite");
        pantry.DropCoal();

        isFoodWasColdCoal = false;
        yield return new WaitForSeconds(0.5f);
        PrepareAttack();
        yield return null;
    }

    /// <summary>
    /// Grows the monster size
    /// </summary>
    public void Grow()
    {
        // Size 0 shows the small form; any other value shows the XL form.
        if(CurrentMonsterSize == 0)
        {
            animator.SetBool("Small", true);
        }
        else
        {
            animator.SetBool("XL", true);
            animator.SetBool("Small", false);
        }
    }

    /// <summary>
    /// Prepares attack: Starts <see cref="PantryMonster.Attack"/>
    /// </summary>
    public void PrepareAttack()
    {
        isPulling = false;
        ik.genericChains[0].target = Player.Instance.TorsoForIKTarget;

        // Only one attack coroutine may run at a time. StopAttack also retracts the tongue and
        // closes the mouth before the restart.
        if (attackRutin != null)
        {
            StopAttack();
        }
        // The attack restarts with a 3-second delay. Attack calls PrepareAttack again, so it loops
        // for as long as its entry condition holds.
        attackRutin = StartCoroutine(Attack(3f));
        MusicManager.Instance.PlayEnemyArrivedEffect();
    }

    /// <summary>
    /// Stops attack Coroutine
    /// </summary>
    public void StopAttack()
    {
        if (tentacleAnimator.GetBool("ToungeOut"))
        {
            tentacleAnimator.SetBool("ToungeOut", false);
        }

        animator.SetBool("MouthOpen", false);

        if (attackRutin != null)
        {
            StopCoroutine(attackRutin);
        }
    }

    /// <summary>
    /// Attcks player when player in danger zone
    /// </summary>
    /// <param name="delay">Delay to attack player</param>
    /// <returns></returns>
    private System.Collections.IEnumerator Attack(float delay = 0)
    {
        // The conditions are checked only on entry. If the player leaves during the waits, this
        // cycle still finishes and then re-enters PrepareAttack, where the loop ends on the failed
        // check.
        if(inDanger && !isPulling && Player.Instance.IsAlive)
        {
            yield return new WaitForSeconds(delay);
            animator.SetBool("MouthOpen", true);
            tentacleAnimator.SetBool("ToungeOut", true);
            // isReachingPlayer marks a 2-second reach window. Nothing in this class reads it.
            isReachingPlayer = true;
            yield return new WaitForSeconds(2f);
            isReachingPlayer = false;
            yield return new WaitForSeconds(2f);
            animator.SetBool("MouthOpen", false);
            tentacleAnimator.SetBool("ToungeOut", false);

            // If a pull began during the reach, the pull is undone here, but user control and the
            // Pulled state are restored without calling EnablePlayerAfterBite.
            if (isPulling)
            {
                Player.Instance.GetComponent<Animator>().SetBool("Pulled", false);
                isPulling = false;
                LeanTween.cancel(Player.Instance.gameObject);
                Player.Instance.EnablePlayerMovement();
                GameManager.Instance.EnableUserControl();
                // Direct character controll (<see cref="Player.IsDirectCharacterMovement"/> or indirect navmesh agent controll
                if (Player.Instance.IsDirectCharacterMovement)
                {
                    Player.Instance.IsPreparingToAdjustPosition = false;
                }
                else
                {
                    Player.Instance.GetAgent().enabled = true;
                }
            }

            PrepareAttack();
            yield break;
        }
        yield return null;
    }

    public override void Die(Vector3 fromPosition)
    {
        // The layer is changed before base.Die, presumably so base.Die sees the new layer.
        gameObject.layer = LayerHelper.EnemyLayer;
        animator.SetTrigger("Die");
        dieParticleEffect.GetComponent<ParticleSystem>().Play();
        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        animator.SetTrigger("Hit");
        hitParticleEffect.Play();
        base.GetHit(fromPosition, damage);
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("MonsterSize", CurrentMonsterSize);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // This cast assumes the saved value is a boxed int. Any other boxed number type throws
            // InvalidCastException.
            CurrentMonsterSize = (int)savedState["MonsterSize"];
        }

        // Grow runs even without saved state, so size 0 always shows the small form on load.
        Grow();
    }
}
