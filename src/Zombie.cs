/*
 * Runs a zombie enemy on top of EnemyBase. Each frame, Update picks between patrolling, chasing,
 * climbing a ladder, getting ready to throw and a short run attack. LateUpdate moves the body back
 * to its last position whenever it ends a frame within 2 units of the player. GetHit chooses a
 * reaction from the damage, the current run of quick hits and one random roll, and it can store a
 * behaviour in a pending action that EnterIntoIdleState runs the next time the zombie goes idle.
 * The pauseAttacking and escaping flags are shared by GetHit, EscapeWhenCan,
 * PrepareForAttackingPlayer and EnterIntoIdleState, so an escape blocks new attacks until a later
 * idle clears it. CreateProjectileEvent starts a delayed throw, and each ZombieThrowProjectile
 * reports its hit or miss back to the zombie that threw it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using JacobGames.SuperInvoke;

public class Zombie : EnemyBase
{
    /// <summary>
    /// Set from initialSitting in Start and changed by SitDown, StandUp and GetHit. It is saved and
    /// loaded under the "IsSitting" key, and while it is true Update skips all throwing checks.
    /// </summary>
    public bool IsSitting { get; private set; } = false;
    public bool IsBitingOnFloor { get; set; } = false;
    /// <summary>
    /// Stays true for the first 5 seconds after Start when initialStandingUpFromGround is set, and
    /// PrepareForAttackingPlayer refuses to attack during that time.
    /// </summary>
    public bool IsStangingUpFromFloor { get; private set; } = false;
    public bool IsClimbing { get; private set; } = false;
    public bool IsRagdoll { get; set; } = false;
    public bool IsRunning { get; set; } = false; 
    public bool IsSteppingBack { get; set; } = false;

    public Ladder TargetLadder { get; set; } = null;

    public GameObject eye1;
    public GameObject eye2;

    public bool initialSitting = false;
    public bool initialStanding = false;
    public bool initialStandingUpFromGround = false;

    /// <summary>
    /// These three values, and the three initial flags above, are copied into animator parameters
    /// once in Start, so changing them afterwards does not reach the animator.
    /// </summary>
    public int sitType = 0; // 0 ,1
    public int walkType = 0; // 0 ,1
    public int idleType = 0; // 0 ,1

    public GameObject chair;

    /// <summary>
    /// Created in Awake and given its clip in Start. It is played by the ambient coroutine and by
    /// DoAmbientSound, and stopped in Die.
    /// </summary>
    AudioSource ambientAliveSoundEffect;
    public bool doAmbientRoarSoundSometimes = true;
    public bool disableOnAnimatorMove = false;

    float lastStepBackTime;


    public bool isPatrollingZombie = false;
    /// <summary>
    /// Vector3.zero means no point has been chosen yet, and DoPatrolling picks a new one whenever
    /// it holds that value.
    /// </summary>
    Vector3 patrollingTarget = Vector3.zero;

    public bool shouldClimb = false;

    public bool isThrowingZombie = false;
    /// <summary>
    /// Update starts throw preparation while the player is closer than this. After more than three
    /// misses, ProjectileMissedPlayer lowers it by 3 if the player is over 8 units away.
    /// </summary>
    public float throwDistance = 0;

    public Transform[] patrollingPoints;

    public Transform ladderPoint = null;
    public Transform ladderEnd = null;

    /// <summary>
    /// A value of zero or less turns off the matching distance check in Update. With detect 10 and
    /// ignore 20, a chase starts below 10 units and ends beyond 20, and the gap between them keeps
    /// the zombie from switching back and forth.
    /// </summary>
    public float playerDistanceToDetectAndChaseToAttack = 0f;
    public float playerDistanceToIgnoreAndStopChase = 0f;

    public GameObject ragdoll;
    public GameObject throwProjectile;
    public Transform throwFromPoint;

    GameObject lookToLadder;
    /// <summary>
    /// Once the ladder end is reached, this stops DoClimbing from starting a new climb until
    /// ResetClimb clears it.
    /// </summary>
    bool reachedLadderEnd = false;
    bool shouldThrow = false;
    /// <summary>
    /// Stays true for the 4-second wait inside PrepareForThrowing, so Update does not start a new
    /// preparation every frame while the player is in range.
    /// </summary>
    bool isPreparedForThrowing = false;

    float ladderRotation = 0f;
    /// <summary>
    /// These handles are kept so that CreateProjectileEvent and StopThrowing can cancel a throw
    /// that is still running.
    /// </summary>
    Coroutine createAndThrowRutin;
    Coroutine prepareForThrowingRutin;
    int missedThrowCount = 0;
    float lastRunAttackTime = 0f;
    /// <summary>
    /// Starts at 0.2 and is halved after each run that succeeds. GetHit and EnterIntoIdleState set
    /// it to 1.1 or 1.5, which is above any Random.value, so the next roll is certain to succeed.
    /// </summary>
    float runAttackChance =0.2f;

    /// <summary>
    /// Holds the last position where the zombie was at least 2 units from the player, and
    /// LateUpdate moves the zombie back here.
    /// </summary>
    Vector3 lastFramePosition;

    /// <summary>
    /// A one-shot callback: EnterIntoIdleState runs it once and then clears it, instead of using
    /// its normal idle logic.
    /// </summary>
    Action actionForNextTimeEnteringIntoIdleState;
    bool pauseAttacking = false;
    bool escaping = false;

    /// <summary>
    /// Counts quick-hit reactions. After two in a row, the next hit always gets the full reaction,
    /// which sets the count back to zero.
    /// </summary>
    int quickHitCountInARow = 0;

    public override void Awake()
    {
        base.Awake();
        // deadSoundEffect and hitOnPadreSoundEffect are inherited fields. All three sources are
        // created here with no clip, and Start gives them clips only when a MusicManager exists.
        this.ambientAliveSoundEffect = this.gameObject.AddComponent<AudioSource>();
        this.ambientAliveSoundEffect.playOnAwake = false;

        this.deadSoundEffect = this.gameObject.AddComponent<AudioSource>();

        this.hitOnPadreSoundEffect = this.gameObject.AddComponent<AudioSource>();
        this.hitOnPadreSoundEffect.volume = 0.5f;

        padreDefenceHitTriggername = "PadreDefense";
    }

    public override void Start()
    {
        base.Start();

        if (MusicManager.Instance != null)
        {
            this.ambientAliveSoundEffect.clip = MusicManager.Instance.zombieAmbientAliveSound;
            this.ambientAliveSoundEffect.volume = 0.5f;
            this.ambientAliveSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

            // One death sound and one attack sound are chosen at random once for each zombie, not
            // each time they play.
            this.deadSoundEffect.clip = MusicManager.Instance.zombieDieSounds[UnityEngine.Random.Range(0, MusicManager.Instance.zombieDieSounds.Length)];
            this.deadSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

            this.hitOnPadreSoundEffect.clip = MusicManager.Instance.zombieAttackSounds[UnityEngine.Random.Range(0, MusicManager.Instance.zombieAttackSounds.Length)];
            this.hitOnPadreSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        }

        

        this.animator.SetBool("IsSitting", this.initialSitting);
        this.animator.SetBool("IsStanding", this.initialStanding);
        this.animator.SetBool("IsStandingUpFromGround", this.initialStandingUpFromGround);

        this.animator.SetInteger("SittingType", this.sitType);
        this.animator.SetInteger("WalkType", this.walkType);
        this.animator.SetInteger("IdleType", this.idleType);

        if (this.initialSitting)
        {
            // A zombie that starts sitting has its agent turned off. StandUp, GetHit and LoadState
            // are the calls in this class that turn it back on.
            this.agent.enabled = false;
            this.IsSitting = true;

            this.ignorePlayerDefenseKnockback = true;
        }

        if (this.initialStandingUpFromGround)
        {
            this.agent.enabled = false;
            this.IsStangingUpFromFloor = true;

            // After 5 seconds the agent comes back and defence knockback is allowed again. The
            // check on this != null uses Unity's destroyed-object comparison, so the callback does
            // nothing if the zombie is gone or dead.
            SuperInvoke.Run(() =>
            {
                if(this != null && this.IsAlive)
                {
                    this.agent.enabled = true;
                    this.IsStangingUpFromFloor = false;
                    this.ignorePlayerDefenseKnockback = false;
                }
            }, 5.0f);
        }

        if (this.doAmbientRoarSoundSometimes)
        {
            StartCoroutine(this.DoAmbientSoundSomeTimes());
        }

        StartCoroutine(this.LookAtThePlayer());

        if (Settings.IsControllerInput)
        {
            this.aimedTimerBar.VerticalOffset = 1f;
        }
    }
    
    public override void Update()
    {
        base.Update();
        
        if (IsAlive)
        {
            if (this.isPatrollingZombie)
            {
                if(Player.Instance != null && Player.Instance.IsAlive)
                {
                    
                    // A chase already under way stops only beyond the ignore distance. No chase
                    // starts until the player comes inside the detect distance; until then the
                    // zombie keeps patrolling.
                    if (this.IsMeleeAttackPlayerRunning)
                    {
                        if (this.playerDistanceToIgnoreAndStopChase > 0f && Vector3.Distance(this.transform.position, Player.Instance.transform.position) > this.playerDistanceToIgnoreAndStopChase)
                        {
                            this.StopMeleeAttackPlayer();
                            this.IgnorePlayer = true;
                            DoPatrolling();
                            
                        }                        
                    }
                    else
                    {
                        if (this.playerDistanceToDetectAndChaseToAttack > 0f && Vector3.Distance(this.transform.position, Player.Instance.transform.position) < this.playerDistanceToDetectAndChaseToAttack)
                        {
                            this.IgnorePlayer = false;
                            this.AttackPlayer();
                        }
                        else
                        {
                            DoPatrolling();
                        }
                    }
                }
                else
                {
                    DoPatrolling();
                }
                
            }


            if (this.shouldClimb)
            {
                DoClimbing();
            }

            // PrepareForThrowing clears isPreparedForThrowing after 4 seconds, so while the player
            // stays in range this starts a new throw cycle about every 4 seconds.
            if (this.isThrowingZombie && !this.isPreparedForThrowing
                && !this.IsSitting
                && Vector3.Distance(this.transform.position, Player.Instance.transform.position) < this.throwDistance)
            {
                this.prepareForThrowingRutin = StartCoroutine(this.PrepareForThrowing());
            }

            // Inside 6 units a throwing zombie stops throwing for good, because StopThrowing
            // clears isThrowingZombie. Climbing zombies are exempt.
            if (this.isThrowingZombie
                && !this.IsSitting
                && Vector3.Distance(this.transform.position, Player.Instance.transform.position) < 6f
                && !this.IsClimbing
                )
            {
                this.StopThrowing();
            }

            // StartRunAttack sets IsRunning even when its roll fails, so this fires once and then
            // waits until IsRunning is set back to false through its public setter. The 3-second
            // cooldown counts only from runs that succeeded.
            if(this.IsMeleeAttackPlayerRunning
                && Time.time - this.lastRunAttackTime > 3f
                && Vector3.Distance(this.transform.position, Player.Instance.transform.position) < 3f
                && this.animator.speed < 2f
                && !this.IsRunning
                )
            {
                this.StartRunAttack();
            }

            // While the inherited padre defence is active, the zombie turns toward the player on
            // the horizontal plane. LookAtThePlayer also turns it in the same frames, at a faster
            // rate.
            if (this.padreDefenceActivated)
            {                
                Vector3 pos = new Vector3(Player.Instance.transform.position.x, this.transform.position.y, Player.Instance.transform.position.z);

                Vector3 dir = (pos - this.transform.position).normalized;
                Quaternion look = Quaternion.LookRotation(dir);
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, look, Time.deltaTime * 2.0f);
            }


        }
    }

    private void LateUpdate()
    {
        if(this.IsAlive && Player.Instance != null)
        {
            // For example, if the player is at the origin and the zombie moves from 2.5 to 1.8
            // units away, it is put back at the 2.5 point. Any position that passes the check
            // becomes the new fallback.
            bool currentPosValid = IsCurrentPositionIsValid();
            if (!currentPosValid)
            {
                this.transform.position = lastFramePosition;
            }
            else
            {
                lastFramePosition = this.transform.position;
            }
        }
    }

    private bool IsCurrentPositionIsValid()
    {
        if(Vector3.Distance(this.transform.position, Player.Instance.transform.position) < 2f)
        {
            return false;
        }
        return true;
    }

    void StartRunAttack()
    {
        this.IsRunning = true;

        // The chance is rolled only here. At 0.2 about one call in five triggers Run and halves
        // the chance, and a failed roll changes neither the chance nor the cooldown.
        if(UnityEngine.Random.value <= this.runAttackChance)
        {
            this.animator.SetTrigger("Run");
            Debug.Log("Zombie StartRunAttack");

            this.RestRunAttackChance();
            this.lastRunAttackTime = Time.time;
        }
    }

    public void RestRunAttackChance()
    {
        // Repeated successes lower the chance geometrically: 0.2, then 0.1, then 0.05.
        this.runAttackChance *= 0.5f;
    }

    private void DoPatrolling()
    {
        //search to find a new target point to zombie walking there
        if (this.patrollingTarget == Vector3.zero || Vector3.Distance(this.transform.position, this.patrollingTarget) < 3f)
        {
            // With a null or empty point list the target stays at zero and nothing is set. Within
            // 3 units of the target a new point is drawn at random, and it may be the same point
            // again.
            if (this.patrollingPoints != null && this.patrollingPoints.Length > 0)
            {
                this.patrollingTarget = this.patrollingPoints[UnityEngine.Random.Range(0, this.patrollingPoints.Length)].position;
            }
        }

        if (this.patrollingTarget != Vector3.zero)
        {
            this.SetAgentDestination(this.patrollingTarget);
        }
    }

    private void DoClimbing()
    {
        //to climb a ladder
        if (Vector3.Distance(this.transform.position, this.ladderPoint.transform.position) < 1.8f && !this.reachedLadderEnd)
        {
            // Only one zombie may hold a ladder at a time. If another enemy holds TargetLadder,
            // this zombie stands near the foot and checks again every frame.
            if (!IsAnotherZombieClimbing())
            {
                this.agent.enabled = false;
                this.animator.SetBool("Climb", true);
                this.IsClimbing = true;

                if (TargetLadder != null)
                {
                    TargetLadder.EnemyOnLadder = this;
                }

                // Called every frame while climbing. Each call turns the zombie only
                // Time.deltaTime * 2 of the way, so it faces the ladder over several frames.
                LookAtLadder();
            }
        }
        else
        {
            // Keeps walking the agent toward the foot of the ladder until it is within 1.8 units.
            this.SetAgentDestination(this.ladderPoint.transform.position);
        }

        // Within 5 units of ladderEnd the climb is finished. The agent comes back after 2 seconds,
        // the zombie starts attacking after 3 seconds, running tweens are cancelled, and the
        // ladder is released only if this zombie holds it.
        if (this.ladderEnd != null && Vector3.Distance(this.transform.position, this.ladderEnd.transform.position) < 5)
        {
            SuperInvoke.Run(() => { this.EnableAgent(); }, 2f);
            StartAttackAfterClimb();

            LeanTween.cancel(this.gameObject);
            LeanTween.reset();
            this.reachedLadderEnd = true;
            this.animator.SetBool("Climb", false);
            this.IsClimbing = false;

            if(this.TargetLadder != null && this.TargetLadder.EnemyOnLadder == this )
            {
                this.TargetLadder.EnemyOnLadder = null;
            }

            // Clearing this means Update stops calling DoClimbing until shouldClimb is set again.
            this.shouldClimb = false;
        }
    }

    private bool IsAnotherZombieClimbing()
    {
        if(TargetLadder != null && TargetLadder.EnemyOnLadder != this && TargetLadder.EnemyOnLadder != null)
        {
            return true;
        }
        return false;
    }

    private void StartAttackAfterClimb()
    {
        SuperInvoke.Run(() =>
        {
            // The activeSelf check skips the attack when the object has been turned off, for
            // example by the ragdoll swap. Clearing IsMeleeAttackPlayerRunning first lets
            // AttackPlayer start a fresh chase.
            if (this != null && this.gameObject.activeSelf)
            {
                this.IsMeleeAttackPlayerRunning = false;
                this.IgnorePlayer = false;
                this.AttackPlayer();

                this.shouldClimb = false;
            }
        }, 3f);
    }

    public void ResetClimb()
    {
        this.reachedLadderEnd = false;
    }

    public void LadderRotation(float angle)
    {
        this.ladderRotation = angle;
    }

    private void LookAtLadder()
    {
        Vector3 look = (ladderPoint.transform.position - transform.position);
        // y is set to zero so the zombie only turns about its vertical axis and does not tilt
        // toward the ladder's height.
        look.y = 0f;
        Quaternion rot = Quaternion.LookRotation(look);
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 2f);
    }

    string LadderName()
    {
        return this.ladderPoint.transform.name;
    }

    public override void LoadState()
    {
        base.LoadState();
        // Saved state is ignored when useInitialPositionInEverySceneLoad is set. A zombie that
        // began sitting but was saved standing gets its agent back, because Start had turned the
        // agent off.
        if (this.savedState != null && !this.useInitialPositionInEverySceneLoad)
        {
            this.IsSitting = (bool)this.savedState["IsSitting"];
            if (initialSitting && !this.IsSitting)
            {
                this.agent.enabled = true;
            }
        }

        UnityEngine.Debug.Log(string.Format("LoadState finished : {0}", this.ObjectID));
    }

    //For When Saving Game occours
    public override void SaveStateToMemory()
    {
        // Zombies without an ObjectID are not saved. The "IsSitting" key must match the one read
        // in LoadState.
        if (!string.IsNullOrEmpty(this.ObjectID))
        {
            base.SaveStateToMemory();
            this.currentState.Add("IsSitting", this.IsSitting);
            GameState.SaveState(this.ObjectID, this.currentState);

            UnityEngine.Debug.Log(string.Format("Save state finished for {0} : {1}", this.ObjectID, this.PrintCurrentState()));
        }
    }

    //For damages
    public override void GetHit(Vector3 fromPosition, int damage)
    {
        // For example, a hit 0.3 seconds after the last recorded hit is dropped completely, with
        // no damage and no reaction.
        if (Time.time - this.lastHitTime < 0.5f)//dont let damage many times in a contineus
        {
            return;
        }

        // Any hit that passes the time filter wakes the zombie from sitting, biting on the floor
        // or standing up. It also turns the agent on and ends patrolling for good.
        this.IsBitingOnFloor = false;
        this.IgnorePlayer = false;
        this.IsSitting = false;
        this.IsStangingUpFromFloor = false;        
        this.agent.enabled = true;

        this.isPatrollingZombie = false;

        // Taken before damage is applied, so it is true only when this is the first hit the zombie
        // takes.
        bool isStart = this.Health == this.initialHealth;

        base.GetHit(fromPosition, damage, false);

        if (this.IsAlive)
        {
            if(this.isThrowingZombie)
            {
                this.StopThrowing();
            }

            // This single roll drives both branches, including the callback that runs one second
            // later.
            int rand = UnityEngine.Random.Range(0, 100);

            // Health here is after base.GetHit has applied the damage. For example, with 50 health
            // left, a 15-damage hit gives a quick reaction and a 20-damage hit gives the full one.
            if (this.quickHitCountInARow < 2 && !isStart &&  damage < 20 && this.Health > damage) //random quick hits
            {
                this.quickHitCountInARow++;

                // While attacking, the current layer-0 animation state restarts from its start
                // instead of playing the QuickHit trigger.
                if (IsAttacking)
                {
                    var state = animator.GetCurrentAnimatorStateInfo(0);
                    animator.Play(state.shortNameHash, -1, 0f);
                }
                else
                {
                    animator.SetTrigger("QuickHit");
                }

                // Rolls 0–49 put off an escape until the next idle. Rolls 50–65 attack and force a
                // run attack. Rolls 66–99 attack and set up an escape for when the zombie can.
                if (rand < 50)
                {
                    this.actionForNextTimeEnteringIntoIdleState = () =>
                    {
                        if (this.IsAlive)
                        {
                            this.pauseAttacking = true;
                            this.animator.SetTrigger("Escape");

                            if (Vector3.Distance(this.transform.position, Player.Instance.transform.position) < 2f)
                            {
                                LeanTween.move(this.gameObject, this.transform.position - this.transform.forward, 0.25f);
                            }
                        }
                    }; ;
                }
                else
                {
                    this.AttackPlayer();

                    if (rand < 66)
                    {
                        this.runAttackChance = 1.1f;
                        this.StartRunAttack();
                    }
                    else
                    {
                        this.EscapeWhenCan();
                    }
                }
            }
            else
            {
                // The full reaction picks HitType 0 to 3, because Random.Range excludes its
                // integer upper bound, then applies knockback and plays the Hit trigger.
                this.quickHitCountInARow = 0;

                if (this.isThrowingZombie)
                {
                    this.StopThrowing();
                }

                animator.SetInteger("HitType", UnityEngine.Random.Range(0, 4));
                this.HitKnockback();
                this.animator.SetTrigger("Hit");

                this.ignorePlayerDefenseKnockback = false;

                // One second later the same roll splits again: below 66 forces a run attack, and
                // otherwise the zombie escapes when it can.
                SuperInvoke.Run(() =>
                {
                    if (this != null)
                    {
                        if (this.IsAlive)
                        {
                            this.AttackPlayer();

                            if (rand < 66)
                            {
                                this.runAttackChance = 1.1f;
                                this.StartRunAttack();
                            }
                            else
                            {
                                this.EscapeWhenCan();
                            }
                        }
                    }
                }, 1.0f);
            }
        }
    }

    /// <summary>
    /// A second hit reaction with no time filter and no quick hits. It multiplies runAttackChance
    /// by 1.5, so 0.2 becomes 0.3, and starts attacking only when Health is greater than damage,
    /// checked before base.GetHit runs.
    /// </summary>
    public void GetHit_(Vector3 fromPosition, int damage)
    {
        this.IsBitingOnFloor = false;
        this.IgnorePlayer = false;
        this.IsSitting = false;
        this.IsStangingUpFromFloor = false;
        this.agent.enabled = true;

        this.runAttackChance *= 1.5f;

        if(Health > damage)
        {
            this.isPatrollingZombie = false;
            AttackPlayer();
        }

        animator.SetInteger("HitType", UnityEngine.Random.Range(0, 4));


        if(this.isThrowingZombie)
        {
            this.StopThrowing();
        }

        this.HitKnockback();      
        base.GetHit(fromPosition, damage);

        this.ignorePlayerDefenseKnockback = false;
    }

    void EscapeWhenCan()
    {
        // Both flags are set now, so PrepareForAttackingPlayer refuses attacks straight away. The
        // escape animation waits for the next idle, and the idle after that clears the pause and
        // uses the escaping flag to attack again.
        this.pauseAttacking = true;
        this.escaping = true;

        this.actionForNextTimeEnteringIntoIdleState = () =>
        {
            if (this.IsAlive)
            {
                this.animator.SetTrigger("Escape");

                // If the player is closer than 3 units, the zombie is pushed one unit backward
                // over 0.25 seconds.
                if (Vector3.Distance(this.transform.position, Player.Instance.transform.position) < 3f)
                {
                    LeanTween.move(this.gameObject, this.transform.position - this.transform.forward, 0.25f);
                }
            }
        };
    }

    //_____________

    public override void Die(Vector3 fromPosition)
    {
        // In ragdoll mode, ActivateZombieRagdoll spawns the ragdoll and hides this object but
        // skips base.Die, leaving the death handling below to this method before the object is
        // destroyed.
        if (IsRagdoll)
        {
            ActivateZombieRagdoll();
        }

        this.animator.SetBool("Alive", false);
        this.animator.ResetTrigger("StepBack");
        this.animator.ResetTrigger("Hit");

        this.animator.SetBool("IsDead", true);
        this.animator.SetInteger("DeathType", UnityEngine.Random.Range(0, 2));

        if(this.ambientAliveSoundEffect.isPlaying)
        {
            this.ambientAliveSoundEffect.Stop();
        }

        base.Die(fromPosition);

        if (!IsRagdoll)
        {
            //close eyes
            if (eye1 != null && eye2 != null)
            {
                // Without a ragdoll, the eyes close 2 seconds after death, provided both eye
                // objects are assigned.
                SuperInvoke.Run(() =>
                {
                    eye1.SetActive(false);
                    eye2.SetActive(false);
                }, 2.0f);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void StandUp()
    {
        if (IsSitting)
        {
            this.animator.SetTrigger("StandUp");
            this.animator.SetBool("IsSitting", false);

            this.IsSitting = false;

            // EnableAgent is invoked by its name as a string, so renaming that method silently
            // stops the agent from coming back after standing up.
            Invoke("EnableAgent", 2f);

            if(chair!= null)
            {
                // Slides the chair 0.1 units against the zombie's facing direction over 0.5
                // seconds.
                LeanTween.move(chair, chair.transform.position - this.transform.forward * 0.1f, 0.5f);
            }
        }
    }

    public void SitDown()
    {
        if (!IsSitting)
        {
            this.animator.SetTrigger("SitDown");
            this.animator.SetBool("IsSitting", true);

            this.IsSitting = true;
        }
    }

    void EnableAgent()
    {
        // This is the target of StandUp's Invoke and of DoClimbing's delayed call. The null check
        // skips it if the zombie has been destroyed by then.
        if (this != null)
        {
            this.agent.enabled = true;
            this.ignorePlayerDefenseKnockback = false;
        }
    }

    protected override bool PrepareForAttackingPlayer()
    {
        // Returning false cancels this attack attempt. Floor biting is stopped first, so a later
        // attempt can go ahead.
        if(this.IsBitingOnFloor)
        {
            Debug.Log(string.Format("Zombie ({0}) is biting on floor, stopping to prepare attack", this.ObjectID));
            this.animator.SetTrigger("StopBitingOnFloor");
            this.IsBitingOnFloor = false;
            this.ignorePlayerDefenseKnockback = false;
            return false;
        }

        if(this.IsStangingUpFromFloor)
        {
            return false;
        }

        if(this.pauseAttacking)
        {
            return false;
        }

        // If the player has landed quick hits in a row and the attack cooldown has not passed, the
        // zombie starts an escape instead of attacking.
        if (Time.time - this.lastAttackTime < this.minWaitingTimeBetweenAttacks && Player.Instance.PlayerGotQuickHitsInARow)
        {
            this.EscapeWhenCan();
            return false;
        }

        // AttackType is 0 or 1.
        animator.SetInteger("AttackType", UnityEngine.Random.Range(0, 2));
        return true;
    }

    public void StartBitingOnFloor()
    {
        if(!this.IsBitingOnFloor)
        {
            Debug.Log(string.Format("Zombie ({0}) starting biting on floor", this.ObjectID));
            this.IsBitingOnFloor = true;
            this.animator.SetTrigger("BitingOnFloor");

            // While biting on the floor, the player's defence does not knock the zombie back.
            // PrepareForAttackingPlayer and GetHit turn this back off.
            this.ignorePlayerDefenseKnockback = true;
        }
        
    }

    IEnumerator DoAmbientSoundSomeTimes()
    {
        while (IsAlive)
        {
            // Waits between 15 and 150 seconds each time. Death is checked again after the wait,
            // so the loop ends at the first wake-up after the zombie dies.
            yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 150f));
            if (IsAlive && !IsBeingDamaged && !IsAttacking)
            {
                this.ambientAliveSoundEffect.Play();
            }            
        }
    }

    public void DoAmbientSound()
    {
        // Unlike the coroutine, this does not restart a sound that is already playing.
        if (IsAlive && !IsBeingDamaged && !IsAttacking && !this.ambientAliveSoundEffect.isPlaying)
        {
            this.ambientAliveSoundEffect.Play();
        }
    }

    //___________________STEP BACK

    public void StepBack()
    {
        if (!this.IsSteppingBack)
        {
            lastStepBackTime = Time.time;
            animator.ResetTrigger("Attack");
            animator.SetTrigger("StepBack");

            // Setting isStopped is valid only for an enabled agent placed on a NavMesh.
            // ForcedToStopAgent is set either way, and StopThrowing and PlayerStartedAttackOnMe
            // clear it.
            if (this.agent != null && this.agent.enabled && this.agent.isOnNavMesh)
            {
                this.agent.isStopped = true;
            }

            this.ForcedToStopAgent = true;
        }
    }

    //__________ for ragdoll

    private void ActivateZombieRagdoll ()
    {
        // The ragdoll is spawned with a fixed yaw of -140 degrees, whatever way the zombie is
        // facing.
        var r = Instantiate(ragdoll, transform.position, Quaternion.Euler(0f, -140f, 0f));

        gameObject.SetActive(false);

        // When called through MakeZombieRagdoll while IsRagdoll is false, this method runs the
        // base death itself so the zombie counts as dead.
        if (!this.IsRagdoll)
        {
            this.animator.SetBool("Alive", false);
            base.Die(transform.position);
        }
    }

    public void MakeZombieRagdoll(float delay = 0)
    {
        // ActivateZombieRagdoll is invoked by name. A delay of zero or less runs it at once.
        if (delay > 0)
            Invoke("ActivateZombieRagdoll", delay);
        else
            ActivateZombieRagdoll();
    }


    // Zombies THROWS

    private IEnumerator PrepareForThrowing()
    {
        // Starts the attack if needed, stops the agent, plays the Throw animation, and keeps
        // Update from preparing again for 4 seconds. The projectile itself comes from
        // CreateProjectileEvent.
        if (!this.IsAttacking)
        {
            this.AttackPlayer();
        }

        if (this.agent != null && this.agent.enabled && this.agent.isOnNavMesh)
        {
            this.agent.isStopped = true;
        }

        this.ForcedToStopAgent = true;

        this.animator.SetTrigger("Throw");
        this.isPreparedForThrowing = true;

        yield return new WaitForSeconds(4.0f);

        this.isPreparedForThrowing = false;
        yield return null;
    }
    private IEnumerator CreateProjectileAndThrow()
    {
        yield return new WaitForSeconds(1.0f);

        // Aims throwFromPoint at the player's torso one second after the event, so the throw
        // targets where the player is at that moment.
        Vector3 aim = Player.Instance.TorsoForIKTarget.transform.position - this.throwFromPoint.transform.position;
        throwFromPoint.transform.rotation = Quaternion.LookRotation(aim);

        var g = Instantiate(this.throwProjectile, this.throwFromPoint.transform.position, Quaternion.identity);
        
        var p = g.GetComponent<ZombieThrowProjectile>();
        p.SetZombie(this);
        
        if (p != null) 
        {
            // The local direction (0, 2, 20) gives 20 units per second along the aim with a slight
            // upward lift, a speed of about 20.1.
            p.GetComponent<Rigidbody>().velocity = throwFromPoint.TransformDirection(0,2f,20);
        }

        this.shouldThrow = false;
        yield return null;
    }

    void CreateProjectileEvent()
    {
        // Any throw still pending is cancelled, so a repeated event produces only one projectile.
        if (this.createAndThrowRutin != null)
        {
            this.StopCoroutine(this.createAndThrowRutin);
        }

        this.createAndThrowRutin = StartCoroutine(this.CreateProjectileAndThrow());
    }

    void ThrowEvent()
    {
        this.shouldThrow = true;
    }

    public void ProjectileMissedPlayer()
    {
        this.missedThrowCount++;
        Debug.Log("Zombie Throw Missed: " + this.missedThrowCount);
        // The fourth miss in a row, where the count goes above 3, resets the count and stops
        // throwing. If the player is more than 8 units away, throwDistance is lowered from, say,
        // 15 to 12.
        if (this.missedThrowCount > 3)
        {
            this.missedThrowCount = 0;
            Debug.Log("Zombie stop throw and moving closer");
            this.StopThrowing();
            if(Vector3.Distance(this.transform.position, Player.Instance.transform.position) > 8f)
            {
                this.throwDistance -= 3f;
            }
            
        }
    }

    public void ProjectileHitPlayer()
    {
        this.missedThrowCount = 0;
    }

    public void StopThrowing()
    {
        if (this.createAndThrowRutin != null)
        {
            this.StopCoroutine(this.createAndThrowRutin);
        }

        if (this.prepareForThrowingRutin != null)
        {
            this.StopCoroutine(this.prepareForThrowingRutin);
        }

        // Cancels both throw coroutines, resumes the agent if it is on a NavMesh, and sends the
        // zombie to attack. Clearing isThrowingZombie keeps Update from starting another throw.
        if(agent.isOnNavMesh)
        {
            this.agent.isStopped = false;
        }

        this.IgnorePlayer = false;
        this.ForcedToStopAgent = false;

        this.AttackPlayer();

        this.isThrowingZombie = false;
    }

    public override void PlayerStartedAttackOnMe()
    {
        // Reacts only while health is above 70 percent of its starting value; for example, with
        // 100 starting health it needs more than 70.
        if (IsAlive && Health > initialHealth * 0.7f) //not when it's super wounded
        {
            float distance = Vector3.Distance(Player.Instance.transform.position, this.transform.position);
            
            if(distance < 6f)
            {
                // Within 6 units, if the player is beyond the move-closer distance or the zombie
                // is being hurt, it steps back 40 percent of the time and attacks otherwise.
                if (distance > playerDistanceToMoveCloser || IsBeingDamaged)
                {
                    if(UnityEngine.Random.value < 0.4f)
                    {
                        this.StepBack();
                    }
                    else
                    {
                        this.AttackPlayer();
                    }
                }
            }       
            
            // Close in, the Attack trigger is played directly once the attack cooldown has passed,
            // and lastAttackTime is updated to restart that cooldown.
            if(distance < playerDistanceToMoveCloser && !IsAttacking && !IsBeingDamaged && Time.time - this.lastAttackTime > minWaitingTimeBetweenAttacks)
            {
                this.animator.SetTrigger("Attack");
                this.lastAttackTime = Time.time;

                this.ForcedToStopAgent = false;
            }
            
        }
    }

    public void EnterIntoIdleState()
    {
        if (!this.IsAlive)
        {
            return;
        }

        // A pending action takes the place of the normal idle logic for this one idle.
        if (this.actionForNextTimeEnteringIntoIdleState != null)
        {
            this.actionForNextTimeEnteringIntoIdleState();
            this.actionForNextTimeEnteringIntoIdleState = null;
        }
        else
        {
            // This normal branch clears the pause. After an escape there is an 80 percent chance
            // of a forced run attack along with the attack, and a wounded zombie that was not
            // escaping simply resumes attacking.
            this.pauseAttacking = false;

            if(this.escaping)
            {
                this.escaping = false;
                int rand = UnityEngine.Random.Range(0, 100);

                this.AttackPlayer();

                if (rand < 80)
                {
                    this.runAttackChance = 1.5f;
                    this.StartRunAttack();
                }
                
            }
            else if(this.Health != this.initialHealth)
            {
                this.AttackPlayer();
            }
        }
    }

    private IEnumerator LookAtThePlayer()
    {
        while (IsAlive)
        {
            // Turns toward the player every frame, at rate 3, while the zombie is escaping or the
            // padre defence is active.
            if ((this.escaping || this.padreDefenceActivated)) 
            {
                Vector3 pos = new Vector3(Player.Instance.transform.position.x, this.transform.position.y, Player.Instance.transform.position.z);

                Vector3 dir = (pos - this.transform.position).normalized;
                Quaternion look = Quaternion.LookRotation(dir);
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, look, Time.deltaTime * 3.0f);
            }

            yield return null;
        }
    }

    public void UnPauseAttacking()
    {
        // Clears only the pause. The escaping flag and any pending idle action are left as they
        // are.
        this.pauseAttacking = false;
    }
}
