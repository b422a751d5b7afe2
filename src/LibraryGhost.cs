/*
 * Drives a library ghost across four scenes. SpawnGhost picks a path array by scene number and
 * starts MoveGhost, which calls MoveToNextPoint whenever no state flag blocks it. MoveToNextPoint
 * sets walking, then after a delay of half the distance advances nextPoint and raises flags such
 * as shouldRead, lookWindow or lookDown, which MoveGhost turns into timed animation sequences.
 * Update decides each frame whether the player can be attacked; FixedUpdate then plays the attack,
 * whose events throw book projectiles. Once isLetterCorrected is set, the library-2 reading ends
 * in a hanging sequence that saves the ghost as dead.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using UnityEngine;

public class LibraryGhost : EnemyBase {
    public GameObject libraryGhost;
    public GameObject ghostMesh;

    public GameObject bookHolder;
    public GameObject bookPrefab;

    public GameObject letterHand;
    public GameObject letterTable;

    public Animator ghostAnimator;
    public Animator rope;
    public Generics.Dynamics.InverseKinematics ropeIK;
    public Library2 library2;

    [Header("Path Points")]
    public Transform[] lib1Path;
    public Transform[] lib2Path;
    public Transform[] lib3Path;
    public Transform[] lib4Path;

    [Header("Attack")]
    public Transform shootFromPoint;
    public float attackDistance;
    public float aimUp;
    public float projectileVelocity;
    public Transform[] flyBooks;
    public GameObject ghostEffect;

    [Header("Audio sfx")]
    public AudioClip ghostSpawnBookClip;
    public AudioClip ghostAppearSoundClip;
    public AudioClip ghostMoveSoundClip;
    public AudioClip ghostDisapearSoundClip;

    [Header("")]
    public int nextPoint;
    public float distance;
    /// <summary>
    /// Starts false, so Start hides the ghost and SpawnGhost does not start MoveGhost until it is
    /// true. MoveGhost sets it false when a reading sequence ends, which also ends its loop.
    /// </summary>
    public bool isAlive = false;
    /// <summary>
    /// Once true, the ghost no longer attacks or rolls angry pauses, and the next reading sequence
    /// ends in the hanging ending.
    /// </summary>
    public bool isLetterCorrected;
    public bool shouldRead;
    /// <summary>
    /// Saved as GhostDead. Once true, SpawnGhost keeps the ghost hidden and Update no longer turns
    /// it toward waypoints.
    /// </summary>
    public bool isGhostDied;
    /// <summary>
    /// While true, Update calls DropBooks every frame; the dropped flag limits the spawn to the
    /// first call.
    /// </summary>
    public bool bookDropped;

    // Private fields
    private LibraryGhost ghost;
    private bool dropped;
    private bool preparedToAttack;
    private bool isWalking;
    private bool isAngry;
    private bool isAttacking;
    private bool canAttack;
    private bool isInLibrary1;
    private bool isInLibrary2;
    private bool isInLibrary3;
    private bool isInLibrary4;
    private bool canShoot;
    private bool lookWindow;
    private bool lookDown;
    public float heightDiff;
    private bool shouldGuard;
    private bool wasRewriteHelpTextShown;
    /// <summary>
    /// Half the distance to the next waypoint, used as seconds: the delay before nextPoint
    /// advances, MoveGhost's wait, and the LeanTween durations.
    /// </summary>
    private float reachLastPoint;
    Transform[] point;
    Quaternion rotation, rotationToPoint;
    Coroutine moveGhost;

    // Audio sources
    AudioSource ghostSound, ghostAppearSound, ghostMoveSound, ghostDisapearSound;
    ParticleSystem ghostEffectParticles;

    #region Unity Functions

    public override void Awake()
    {
        base.Awake();

        // Effect
        ghostEffectParticles = ghostEffect.GetComponent<ParticleSystem>();

        // Audio sources
        ghostSound = gameObject.AddComponent<AudioSource>();
        // Each sound gets its own source on this object so the sounds can overlap; ghostSound,
        // added just above, receives its clip in PrepareSpellEvent.
        ghostAppearSound = gameObject.AddComponent<AudioSource>();
        ghostAppearSound.clip = ghostAppearSoundClip;
        ghostAppearSound.volume = 0.5f;
        ghostMoveSound = gameObject.AddComponent<AudioSource>();
        ghostMoveSound.clip = ghostMoveSoundClip;
        ghostDisapearSound = gameObject.AddComponent<AudioSource>();
        ghostDisapearSound.clip = ghostDisapearSoundClip;
    }

    public override void Start()
    {
        base.Start();

        // Set the output audio mixer group of the audio source
        ghostSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        ghostAppearSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        ghostMoveSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        ghostDisapearSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        //Get the ghost animator
        if (ghostAnimator == null)
        {
            ghostAnimator = libraryGhost.GetComponentInChildren<Animator>();
        }

        //Disable ghost at first
        if (!isAlive)
        {
            libraryGhost.SetActive(false);
            ghostMesh.SetActive(false);
        }

        // Set to last position in scene 4 if the player has already gone into the scene 4
        if (shouldGuard && isInLibrary4)
        {
            // Places the ghost at the third library-4 waypoint; isInLibrary4 is set only by
            // SpawnGhost.
            libraryGhost.transform.position = lib4Path[2].transform.position;
        }
    }

    public override void Update()
    {
        base.Update();

        //Ghost drops the books when dies
        if (bookDropped)
        {
            DropBooks();
            dropped = true;
        }

        if (Player.Instance != null)
        {
            // Distance is measured to libraryGhost, while heightDiff compares the player with this
            // object's own height; a positive value means the player is higher.
            distance = Vector3.Distance(Player.Instance.transform.position, libraryGhost.transform.position);
            this.heightDiff = Player.Instance.transform.position.y - this.transform.position.y;

            //Player is close and can see the ghost
            if (distance < attackDistance && !shouldRead && heightDiff > -1.2f && !isLetterCorrected)
            {
                // An attack needs the player within attackDistance, no reading in progress, the
                // player no more than 1.2 units below, and the letter not yet corrected. A player
                // 1.5 units below is out of reach even when close.
                canAttack = true;
                if (distance >= 0)
                {
                    //Look at player
                    base.gameObject.transform.LookAt(Player.Instance.transform);
                }
            }
            else
            {
                // Leaving range also clears isAttacking, which lets MoveGhost resume walking.
                canAttack = false;
                isAttacking = false;
                ghostAnimator.SetBool("Attack", false);
            }

            //Look before moving
            if (isWalking && isAlive && !isGhostDied)
            {
                // Turns toward the current target waypoint at a Slerp rate of 2 × deltaTime;
                // MoveToNextPoint itself does not move the ghost.
                rotationToPoint = Quaternion.LookRotation(point[nextPoint].transform.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotationToPoint, (2f) * Time.deltaTime);
            }

            //Enable throw book
            if (canAttack)
            {
                // A new ShootProjectile starts every frame while canAttack holds; each run clears
                // canShoot and sets it again three seconds later.
                StartCoroutine(ShootProjectile());
            }

            //Guard library area.
            if(heightDiff > -10f && isInLibrary4)
            {
                // Guarding holds while in library 4 with the player less than 10 units below.
                // shouldGuard is saved and makes MoveToNextPoint skip waypoints 0 and 1.
                shouldGuard = true;
            }
            else
            {
                shouldGuard = false;
            }
        }
    }

    public void FixedUpdate()
    {
        if (canAttack && isAlive && !isGhostDied)
        {
            // AttackPadre runs before isAttacking is set, so from the second fixed step on it sees
            // isAttacking true and turns Walking off.
            AttackPadre();
            isAttacking = true;
        }
    }

    IEnumerator ShootProjectile()
    {
        canShoot = false;
        yield return new WaitForSeconds(3);
        canShoot = true;
        yield return null;
    }

    /// <summary>
    /// Throws a book only while the player is in range and the cooldown has passed; Projectile
    /// clears canShoot again.
    /// </summary>
    public void AttackBookEvent()
    {
        if (canAttack && canShoot)
        {
            Projectile();
        }
    }

    //Disable when player gets away or lost the line of sight
    //Enable when in line of sight or in attack mode
    private void PrepareSpellEvent()
    {
        // Shows the book holder, starts the particles and plays the book-spawn clip on ghostSound.
        bookHolder.SetActive(true);
        StartGhostEffect();

        ghostSound.clip = ghostSpawnBookClip;
        ghostSound.Play();
    }

    private void Projectile()
    {
        canShoot = false;
        // Aims the spawn point at the player so its local axes define the throw.
        shootFromPoint.LookAt(Player.Instance.transform);

        var bookProj = Instantiate(bookPrefab, shootFromPoint.position, Quaternion.identity).GetComponent<BookProjectile>();
        bookProj.SetGhost(this);
        // The velocity is set in the aimed frame: projectileVelocity forward plus aimUp upward.
        // For example, values of 10 and 2 give 10 units/s toward the player with 2 units/s of
        // lift.
        bookProj.GetComponent<Rigidbody>().velocity = shootFromPoint.TransformDirection(0, aimUp, projectileVelocity);
    }

    //Dropped books fly into scene
    private void DropBooks()
    {
        // Books spawn only while dropped is false; one bookPrefab is instantiated at each flyBooks
        // transform.
        if (!dropped)
        {
            EndGhostEffect();
            bookHolder.SetActive(false);

            for (int i = 0; i < flyBooks.Length; i++)
            {
                var flyBook = Instantiate(bookPrefab, flyBooks[i].position, Quaternion.identity);
            }
        }
    }

    //Attack the player
    private void AttackPadre()
    {
        // Walking is switched off only when isAttacking was already set, which FixedUpdate does
        // after each call.
        if (isAttacking)
        {
            ghostAnimator.SetBool("Walking", false);
            isAttacking = false;
        }
        ghostAnimator.SetBool("Attack", true);
        // Spins the book holder about its local up axis by 4 × deltaTime each fixed step.
        bookHolder.transform.RotateAroundLocal(Vector3.up, 4 * Time.deltaTime);
    }

    //OnCollision or OnTriggerEnter on Player
    public void ProjectileHit()
    {
        // Applies damageToPadre to the player.
        Player.Instance.GetHit(damageToPadre, true);
    }

    #endregion

    public void SpawnGhost(int libraryScene)
    {
        ghostAppearSound.Play();

        MusicManager.Instance.PlayPuzzleMusic(false);

        // Set path point
        switch (libraryScene)
        {
            // Values other than 1–4 leave point and the scene flags as they were.
            case 1:
                point = lib1Path;
                isInLibrary1 = true;
                break;
            case 2:
                point = lib2Path;
                isInLibrary2 = true;
                break;
            case 3:
                point = lib3Path;
                isInLibrary3 = true;
                break;
            case 4:
                point = lib4Path;
                // In library 4 a dead ghost stays hidden, and the background music returns
                // instead.
                if (!isGhostDied)
                {
                    ghostMesh.SetActive(true);
                    libraryGhost.SetActive(true);
                }
                else
                {
                    libraryGhost.SetActive(false);
                    MusicManager.Instance.FadeOutAndStopMusic();
                    MusicManager.Instance.PlayInGameBgMusic();
                }
                isInLibrary4 = true;
                break;
        }

        if (isAlive && !isGhostDied)
        {
            //Set the right position to the right scene
            libraryGhost.transform.position = point[0].transform.position;

            // Entering library 2 with the letter still wrong clears any pending shouldRead, so
            // MoveGhost begins in its walking branch.
            if (isInLibrary2 && !isLetterCorrected)
            {
                shouldRead = false;
            }

            ghostMesh.SetActive(true);
            libraryGhost.SetActive(true);

            StartCoroutine(MoveGhost());

            if (isLetterCorrected && shouldRead)
            {
                // With the letter already corrected and a read pending, the ghost walks straight
                // to waypoint 9.
                nextPoint = 9;                
                MoveToNextPoint();
            }
        }
        else
        {
            ghostMesh.SetActive(false);
        }
    }
    public void MoveToNextPoint()
    {
        if (point.Length == 0)
        {
            Debug.LogError("No Path points Set!!!");
        }

        // Make sure that the ghost starts at assigned point
        if (shouldGuard && isInLibrary4)
        {
            // While guarding in library 4, waypoints 0 and 1 are skipped by jumping to 3.
            if(nextPoint == 0 || nextPoint == 1)
            {
                nextPoint = 3;
            }
        }

        // Calculate reaching distance with distacne and speed
        reachLastPoint = Vector3.Distance(libraryGhost.transform.position, point[nextPoint].transform.position) * 0.5f;

        // If ghost sound is silent, play it. This should be the move sound.
        if(!ghostMoveSound.isPlaying)
        {
            ghostMoveSound.Play();
        }

        // Set state of ghost
        isWalking = true;
        ghostAnimator.SetBool("Walking", true);

        // Make sure the ghost won't teleport but move to the next point
        if (bookHolder.activeInHierarchy)
        {
            DropBooks();
            bookHolder.SetActive(false);
        }

        Debug.Log("MoveGhostToPoint " + nextPoint);
        // Runs after reachLastPoint seconds, which is half the distance computed above (6 units
        // gives a 3 s delay). Only then is nextPoint advanced, while the flag checks below run at
        // once against the index just targeted.
        SuperInvoke.Run(() =>
        {
            // Ghost gets angry or not before moving
            IdleAngry();

            // An angry roll from IdleAngry or a pending read keeps nextPoint unchanged, so the
            // same point is targeted again.
            if (!isAngry && !shouldRead)
            {
                // Reset ghost position to 0 if guard 
                if(nextPoint == point.Length - 1 && isInLibrary4)
                {
                    nextPoint = 0;
                }
                else
                {
                    // Get to the next position
                    nextPoint++;
                }
            }

            // After reaching the position stop walking.
            // To wait for the position you should use a proper time.
            if (ghostAnimator != null && isAngry || shouldRead)
            {
                // Since && binds first, Walking stops when the ghost is angry and has an animator,
                // or whenever it is reading.
                ghostAnimator.SetBool("Walking", false);
            }
        }, reachLastPoint);

        // Show the game that the ghost is in a specific scene / position
        if (nextPoint == 8 && isInLibrary2)
        {
            // Waypoint 8 of library 2 is where MoveGhost runs the letter-reading sequence.
            shouldRead = true;
        }
        else if (nextPoint == point.Length - 1 && isInLibrary3)
        {
            // In libraries 1 and 3, heading for the last waypoint hides the ghost immediately, as
            // the walk starts.
            libraryGhost.SetActive(false);
        }
        else if (nextPoint == point.Length - 1 && isInLibrary1)
        {
            libraryGhost.SetActive(false);
        }
        else if (nextPoint == 1 && isInLibrary4)
        {
            // Waypoints 1 and 7 of library 4 set the look-window and look-down pauses that
            // MoveGhost plays.
            lookWindow = true;
        }
        else if (nextPoint == 7 && isInLibrary4)
        {
            lookDown = true;
        }
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
    }

    public IEnumerator MoveGhost()
    {
        // Repeats once per frame through the final yield until isAlive is false; while in library
        // 2 it keeps scene changes blocked.
        while (isAlive)
        {
            if (isInLibrary2)
            {
                Player.Instance.IsSceneChangeDisabled = true;
            }

            // Walks only when no pause, read, attack or corrected letter is pending; isWalking is
            // reset after the same reachLastPoint delay the callback uses.
            if (!isWalking && !isAngry && !shouldRead && !lookWindow && !lookDown && !isLetterCorrected && !isAttacking)
            {
                MoveToNextPoint();
                yield return new WaitForSeconds(reachLastPoint);
                isWalking = false;
            }

            if (isAngry)
            {
                ghostAnimator.SetBool("Walking", false);
                // Angry pauses last 3 s, and isAngry is cleared here, not by IdleAngry.
                yield return new WaitForSeconds(3);
                isAngry = false;
            }
            else if (lookWindow)
            {
                ghostAnimator.SetBool("Walking", false);
                ghostAnimator.SetTrigger("LookWindow");
                // Both look pauses last 9.16 s before walking resumes.
                yield return new WaitForSeconds(9.160f);
                lookWindow = false;
            }
            else if (lookDown)
            {
                ghostAnimator.SetBool("Walking", false);
                ghostAnimator.SetTrigger("LookDown");
                // Tweens the ghost's Y angle to 7 over 1 s.
                LeanTween.rotateY(libraryGhost, 7, 1);
                yield return new WaitForSeconds(9.160f);
                lookDown = false;
            }
            else if (shouldRead)
            {
                // nextPoint stays 8 because shouldRead blocks the advance; LeanTween carries the
                // ghost onto point 8 over the same reachLastPoint.
                MoveToNextPoint();
                LeanTween.move(libraryGhost, point[8], reachLastPoint);
                yield return new WaitForSeconds(reachLastPoint);
                isWalking = false;
                
                LeanTween.rotateY(libraryGhost, 180, 1);

                yield return new WaitForSeconds(1);

                ghostAnimator.SetTrigger("Sit");
                // The letter cannot be used while the ghost holds it; both endings make it usable
                // again.
                library2.letterUsableObject.CanBeUsed = false;
                yield return new WaitForSeconds(2.380f);

                // Swaps the table letter for the one in the ghost's hand during reading, and back
                // after PutDownLetter.
                letterHand.SetActive(true);
                letterTable.SetActive(false);

                yield return new WaitForSeconds(2);

                yield return new WaitForSeconds(2);

                ghostAnimator.SetTrigger("PutDownLetter");

                // This hint plays once, when library2.spawnedTimes is at least 3 and the letter is
                // still wrong.
                if(library2.spawnedTimes >= 3 && !isLetterCorrected && !wasRewriteHelpTextShown)
                {
                    library2.PlayNarrationIShouldRewrite();
                    wasRewriteHelpTextShown = true;
                }

                yield return new WaitForSeconds(1.2f);
                
                

                letterHand.SetActive(false);
                letterTable.SetActive(true);
                ghostAnimator.SetTrigger("Idle");
                ghostAnimator.SetTrigger("Duhong");
                ghostAnimator.SetTrigger("Idle");

                yield return new WaitForSeconds(4f);

                // Plays only when spawnedTimes is exactly 2.
                if (library2.spawnedTimes == 2 && !isLetterCorrected)
                {
                    library2.PlayNarrationTheGhostIsObsessed();
                }

                

                // A corrected letter ends the ghost for good; otherwise it vanishes until the next
                // spawn.
                if (isLetterCorrected)
                {
                    library2.HangingCamera();
                    GameManager.Instance.DisableUserControl();

                    // Forces waypoint 9; shouldRead is still true, so MoveToNextPoint will not
                    // advance it.
                    nextPoint = 9;

                    //Make sure the ghost walks instead of teleport
                    ghostAnimator.SetBool("Walking", true);
                    // Cancels running tweens before the walk to point 9.
                    LeanTween.reset();
                    MoveToNextPoint();
                    isWalking = true;
                    // Should be the same like the LeanTween
                    LeanTween.move(libraryGhost, point[9], reachLastPoint);
                    yield return new WaitForSeconds(reachLastPoint);

                    isWalking = false;
                    ghostAnimator.SetBool("Walking", false);

                    ghostAnimator.SetTrigger("AkasztLeszall");
                    LeanTween.rotateY(libraryGhost, 17, 1);
                    yield return new WaitForSeconds(20f);

                    ghostAnimator.SetTrigger("Idle");
                    ghostAnimator.SetTrigger("Duhong");
                    ghostAnimator.SetTrigger("Idle");

                    yield return new WaitForSeconds(3);

                    // Walks on to waypoint 10, and the mesh is hidden 6 s later.
                    nextPoint = 10;

                    MoveToNextPoint();

                    library2.letterUsableObject.CanBeUsed = true;

                    yield return new WaitForSeconds(6);

                    ghostMesh.SetActive(false);

                    MusicManager.Instance.FadeOutAndStopMusic();
                    MusicManager.Instance.PlayInGameBgMusic();

                    // The flags are set before SaveStateToMemory so that GhostDead is saved as
                    // true.
                    isAlive = false;
                    shouldRead = false;
                    isGhostDied = true;

                    this.SaveStateToMemory();

                    // Destroy is delayed 0.1 s, so the remaining lines run in this same step
                    // before the object is removed.
                    Destroy(this.gameObject, 0.1f);

                    library2.PlayNarrationYouPoorSoul();

                    Player.Instance.IsSceneChangeDisabled = false;
                    GameManager.Instance.EnableUserControl();
                    Player.Instance.EnablePlayerMovement();
                    yield break;
                }

                ghostAnimator.SetTrigger("Duhong");
                ghostAnimator.SetTrigger("Idle");

                yield return new WaitForSeconds(3);

                ghostMesh.SetActive(false);
                ghostDisapearSound.Play();

                MusicManager.Instance.FadeOutAndStopMusic();
                MusicManager.Instance.PlayInGameBgMusic();

                // Setting isAlive false ends the loop, and SpawnGhost will not restart MoveGhost
                // until it is true again.
                isAlive = false;
                shouldRead = false;
                library2.letterUsableObject.CanBeUsed = true;

                Player.Instance.IsSceneChangeDisabled = false;

                // Resets the path so the next spawn walks from the first waypoint.
                nextPoint = 0;
                yield break;
            }

            yield return null;
        }
        yield return null;
    }

    // Replacement of OnCollider (this was moved as a running function in library)
    private bool IsCloseToPoint()
    {
        // True when within 0.8 units of waypoint 9.
        if (Vector3.Distance(gameObject.transform.position, point[9].transform.position) < 0.8f)
        {
            return true;
        }
        return false;
    }

    public void IdleAngry()
    {
        // j ranges over 0–7, so 1 and 2 each give a 1-in-8 angry pause, with Duhong or Belerug
        // triggered one second later.
        int j = Random.Range(0, 8);

        // Should be not controlled from the point of when and if the player should see
        // the ghost don't play animation
        if (!shouldRead && !isLetterCorrected && !isInLibrary4 && ghostAnimator != null)
        {
            if (j == 1)
            {
                // isAngry makes MoveToNextPoint's callback keep nextPoint, and makes MoveGhost
                // hold for 3 s.
                isAngry = true;
                ghostAnimator.SetBool("Walking", false);
                SuperInvoke.Run(() =>
                {
                    ghostAnimator.SetTrigger("Duhong");

                }, 1f);
            }
            else if (j == 2)
            {
                isAngry = true;
                ghostAnimator.SetBool("Walking", false);
                SuperInvoke.Run(() =>
                {
                    ghostAnimator.SetTrigger("Belerug");

                }, 1f);
            }
            if (j == 3 && isInLibrary4)
            {
                isAngry = true;
                ghostAnimator.SetBool("Walking", false);
                SuperInvoke.Run(() =>
                {
                    ghostAnimator.SetTrigger("Sad");

                }, 0.5f);
            }
        }
    }

    #region IK ROPE

    public void HangStart()
    {
        // Starts the rope animation and pins the rope IK chain fully to its target; HangEnd
        // releases it.
        rope.SetTrigger("RopeHang");
        ropeIK.genericChains[0].SetIKPositionWeight(1f);
    }

    public void HangEnd()
    {
        ropeIK.genericChains[0].SetIKPositionWeight(0f);
    }

    #endregion

    #region GHOST EFFECT

    private void StartGhostEffect()
    {
        ParticleSystem.MainModule main = ghostEffectParticles.main;
        // Plays only if not already emitting, so repeated calls do not restart the particles.
        if (!ghostEffectParticles.isEmitting)
        {
            ghostEffectParticles.Play();
            ghostEffectParticles.enableEmission = true;
        }
    }

    private void EndGhostEffect()
    {
        ParticleSystem.MainModule main = ghostEffectParticles.main;
        // Stops the system only if it is playing.
        if (ghostEffectParticles.isPlaying)
        {
            ghostEffectParticles.Stop();
            ghostEffectParticles.enableEmission = false;
        }
    }

    #endregion

    #region LOAD/SAVE STATE FUNCTIONS

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // Reads the two flags SaveStateToMemory adds; isGhostDied then keeps the ghost hidden
            // in library 4.
            isGhostDied = (bool)savedState["GhostDead"];
            shouldGuard = (bool)savedState["ShouldGuard"];
        }

    }

    public override void SaveStateToMemory()
    {
        // The base runs first, so the two ghost flags are added to the state it builds before the
        // whole set is saved under ObjectID.
        base.SaveStateToMemory();

        // Save ghost variables
        currentState.Add("GhostDead", isGhostDied);
        currentState.Add("ShouldGuard", shouldGuard);

        //Save the new state
        GameState.SaveState(this.ObjectID, currentState);
    }

    #endregion
}
