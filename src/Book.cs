/*
 * A flying book enemy that patrols a loop of points with LeanTween, randomly dives at the player,
 * and on any hit falls, drops a note and dies. Update measures distances each frame and tunes the
 * wing animation and sound. The Move coroutine chooses between tweening to the next point and
 * attacking. GetHit clears isAlive, which ends the Move loop, and hands off to BookFalling, the
 * only path that reaches base.Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Book : EnemyBase
{
    public GameObject mesh;
    public Transform[] point;
    public float reachLastPoint;
    public float distance;
    bool isFlying;
    public bool shouldAttack = false;
    /// <summary>
    /// Must start true, because Move runs its loop only while this is set.
    /// </summary>
    public bool isAlive;
    public float distanceToPadre;
    public int nextPoint;
    public int previousPoint;
    public float currentPointHeight;
    public GameObject note;
    public Library3 library3;

    public AudioClip wingSoundClip;
    public AudioClip attackSoundClip;

    Rigidbody rigidBody;
    Animation anim;
    AudioSource wingSound;
    AudioSource attackSound;
    bool slowDown;
    bool playFlySound;
    NavMeshHit navMeshHit;
    Coroutine moveRoutine;

    public override void Awake()
    {
        base.Awake();
        rigidBody = gameObject.GetComponent<Rigidbody>();
        anim = gameObject.GetComponent<Animation>();
        wingSound = gameObject.AddComponent<AudioSource>();
        wingSound.clip = wingSoundClip;
        wingSound.volume = 0.1f;
        attackSound = gameObject.AddComponent<AudioSource>();
        attackSound.clip = attackSoundClip;
    }

    public override void Start()
    {
        base.Start();
        wingSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attackSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        anim.Play("Armature_Book_Fly");
        moveRoutine = StartCoroutine(Move());
    }

    public override void Update()
    {
        base.Update();
        // distance feeds the animator and also MoveToNextPoint's check for moving on to the next
        // point.
        distance = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position);
        animator.SetFloat("Distance", distance);
        distanceToPadre = Vector3.Distance(gameObject.transform.position, Player.Instance.TorsoForIKTarget.transform.position);

        // Climbing toward a higher point gives faster flaps and a higher pitch. A FlySound loop
        // starts on each climbing frame and ends once playFlySound goes false.
        if (currentPointHeight < point[nextPoint].transform.position.y)
        {
            anim["Armature_Book_Fly"].speed = 2.2f;
            playFlySound = true;
            wingSound.pitch = 1.2f;
            StartCoroutine(FlySound(0.1f));
        }
        else
        {
            anim["Armature_Book_Fly"].speed = 0.3f;
            wingSound.pitch = 0.9f;
            playFlySound = false;
        }

        // During BackToPoints the flap speed is held at 3.
        if (slowDown)
        {
            anim["Armature_Book_Fly"].speed = 3;
        }
    }

    IEnumerator FlySound(float playInterval)
    {
        while (playFlySound)
        {
            yield return new WaitForSeconds(playInterval);
            if (!wingSound.isPlaying)
            {
                wingSound.Play();
            }
        }
        yield return null;
    }

    private void LateUpdate()
    {
        var lockOnRota = Quaternion.LookRotation(point[nextPoint].transform.position - gameObject.transform.position);
        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, lockOnRota, Time.deltaTime * 2f);
    }

    public void MoveToNextPoint()
    {

        // previousPoint is nextPoint − 1 clamped to 0, so a nextPoint of 0 or 1 both give 0.
        previousPoint = nextPoint - 1;
        if (previousPoint <= 0)
        {
            previousPoint = 0;
        }
        currentPointHeight = point[previousPoint].transform.position.y;


        // A dive starts only on a roll of 5. With attackRandom at 10 the chance is one in ten per
        // call, and it is never reached when attackRandom is 5 or less.
        int randNum = Random.Range(0, library3.attackRandom);
        if (randNum == 5)
        {
            shouldAttack = true;
        }

        if (point.Length == 0)
        {
            Debug.LogError("No Path points Set!!!");
        }

        if (slowDown)
        {
            // Tween time is distance divided by speed. For example, 8 units take 2 s normally (÷4)
            // or about 4.4 s while slowing down (÷1.8).
            reachLastPoint = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position) / 1.8f;
            currentPointHeight = 0;
        }
        else
        {

            reachLastPoint = Vector3.Distance(gameObject.transform.position, point[nextPoint].transform.position) / 4;
            currentPointHeight = point[previousPoint].transform.position.y;
        }

        LeanTween.move(gameObject, point[nextPoint].transform, reachLastPoint);
        isFlying = true;
        // The book moves on only if it was within 1 unit at the last Update, and it wraps back to
        // point 0 after the last point.
        if (distance < 1)
        {

            nextPoint++;
            if (nextPoint >= point.Length)
            {
                nextPoint = 0;
            }
        }
    }


    IEnumerator Move()
    {
        while (isAlive)
        {
            if (!isFlying && !shouldAttack)
            {
                MoveToNextPoint();
                // Waits for the length of the tween before picking the next point.
                yield return new WaitForSeconds(reachLastPoint);
                isFlying = false;
            }
            else
             if (shouldAttack && isAlive)
            {
                // Called every frame during a dive, so the tween is re-aimed at the player's torso
                // each time.
                AttackPadre();
            }
            yield return null;
        }
        yield return null;
        // Cleared on exit so BackToPoints can tell that the loop has ended and start a new one.
        moveRoutine = null;
    }

    IEnumerator BookFalling()
    {
        // Waits until the fall brings the book to a height of 1.2 or lower.
        yield return new WaitUntil(IsBookGrounded);
        BookHitTheGround();
        yield return new WaitForSeconds(0.3f);
        DropNoteItem();
        yield return new WaitForSeconds(0.5f);

        animator.SetTrigger("Die");

        base.Die(transform.position);

        yield return null;
    }

    void DropNoteItem()
    {
        if (note != null)
        {
            // Places the note on the nearest NavMesh point within 100 units, or leaves it in place
            // if there is none.
            if (NavMesh.SamplePosition(transform.position, out navMeshHit, 100f, NavMesh.AllAreas))
            {
                note.transform.position = navMeshHit.position;
            }

            note.SetActive(true);
        }
    }

    void BookHitTheGround()
    {
        CreateDeadParticleEffect();
        rigidBody.isKinematic = true;
        rigidBody.useGravity = false;
    }

    bool IsBookGrounded()
    {

        if (gameObject.transform.position.y <= 1.2f)
        {
            return true;
        }
        return false;
    }

    void CreateDeadParticleEffect()
    {
        GameObject deadParticleEffect = GameObject.Instantiate(dieParticleEffect, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Left empty, so Die calls from outside do nothing and death comes only from BookFalling.
    /// </summary>
    public override void Die(Vector3 fromPosition)
    {
    }

    void AttackPadre()
    {
        if (!attackSound.isPlaying)
        {
            attackSound.Play();
        }
        LeanTween.cancel(gameObject);
        LeanTween.move(gameObject, Player.Instance.TorsoForIKTarget.transform, distanceToPadre / 4f);
        anim.Stop("Armature_Book_Fly");
        anim.Play("Book_Closed");
        // Within 2 units the hit lands for 5 damage and the book goes back to patrolling.
        if (distanceToPadre < 2)
        {
            Player.Instance.GetHit(5, gameObject);
            shouldAttack = false;
            currentPointHeight = 0;
            isFlying = false;
            anim.Stop("Book_Closed");
            anim.Play("Armature_Book_Fly");

            StartCoroutine(BackToPoints());
        }
    }

    IEnumerator BackToPoints()
    {
        currentPointHeight = 0;
        // slowDown lasts 0.5 s, which slows the next tween and forces the flap speed.
        slowDown = true;
        {
            yield return new WaitForSeconds(0.5f);
            if (moveRoutine == null)
            {
                moveRoutine = StartCoroutine(Move());
            }


            slowDown = false;
        }
        yield return null;
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
        LeanTween.cancel(gameObject);
        isAlive = false;
        anim.Stop("Armature_Book_Fly");
        anim.Play("Book_Closed");
        StopCoroutine(Move());
        // Making the body non-kinematic with gravity lets physics drop the book so BookFalling can
        // detect the landing.
        rigidBody.isKinematic = false;
        rigidBody.useGravity = true;
        StartCoroutine(BookFalling());
        attackSound.Play();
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
}
