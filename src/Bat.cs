/*
 * Flies a bat enemy along a looping list of path transforms using LeanTween moves, sometimes
 * breaking off to dive at the player's torso before returning to the path. Start launches Move,
 * which starts one MoveToNextPoint leg at a time, waits out that leg's duration, and calls
 * AttackPadre each frame once shouldAttack is set. Update refreshes the distances and the climb
 * check that set wing speed and pitch. LateUpdate turns the bat toward its target, and a hit stops
 * both loops and drops the bat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bat : EnemyBase
{

    public GameObject mesh;
    public Transform[] path;
    public float reachLastPoint;
    public float distance;
    public bool shouldAttack;
    /// <summary>
    /// Gates the Move loop. It is separate from the inherited IsAlive, which Update uses to mute
    /// the sounds.
    /// </summary>
    public bool isAlive;
    public AudioClip wingSoundClip;
    public AudioClip attackSoundClip;
    public float distanceToPadre;
    public int nextPoint;
    public int previousPoint;
    /// <summary>
    /// Holds the y of the previous path point, or 0 during slowDown. Update compares it with the
    /// next point's y to tell climbing from gliding.
    /// </summary>
    public float currentPointHeight;

    Rigidbody rigidBody;
    Animation anim;
    AudioSource wingSound;
    AudioSource attackSound;

    Coroutine move;
    Coroutine moveToNextPoint;
    Coroutine backToPoints;

    bool isFlying;
    bool slowDown;
    bool dead;
    bool playFlySound;
    bool isAttacking;

    public override void Awake()
    {
        base.Awake();
        rigidBody = this.gameObject.GetComponent<Rigidbody>();
        anim = this.gameObject.GetComponent<Animation>();
        wingSound = this.gameObject.AddComponent<AudioSource>();
        wingSound.clip = wingSoundClip;
        wingSound.volume = 0.5f;
        attackSound = this.gameObject.AddComponent<AudioSource>();
        attackSound.clip = attackSoundClip;
    }

    public override void Start()
    {
        base.Start();
        wingSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attackSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        anim.Play("Fly");
        IsTriggeringPunisherAchievement = false;
        move = StartCoroutine(Move());
    }

    public override void Update()
    {
        base.Update();
        distance = Vector3.Distance(this.gameObject.transform.position, path[nextPoint].transform.position);
        animator.SetFloat("Distance", distance);

        if (IsAlive == false)
        {
            wingSound.volume = 0;
            attackSound.volume = 0;
        }

        distanceToPadre = Vector3.Distance(this.gameObject.transform.position, Player.Instance.TorsoForIKTarget.transform.position);

        // When climbing, the bat gets fast flaps, a higher pitch and the wing-sound loop.
        // Otherwise it glides slowly at a lower pitch, and clearing playFlySound ends any FlySound
        // loop at its next check.
        if (currentPointHeight < path[nextPoint].transform.position.y)
        {
            anim["Fly"].speed = 2.2f;
            playFlySound = true;
            wingSound.pitch = 1.2f;
            StartCoroutine(FlySound(0.01f));
        }
        else
        {
            anim["Fly"].speed = 0.3f;
            wingSound.pitch = 0.9f;
            playFlySound = false;
        }

        if (slowDown == true)
        {
            anim["Fly"].speed = 3;
        }
    }

    IEnumerator FlySound(float playInterval)
    {
        while (playFlySound)
        {
            yield return new WaitForSeconds(playInterval);
            if (wingSound.isPlaying == false && IsAlive == true)
            {
                wingSound.Play();
            }
        }
        yield return null;
    }

    void LateUpdate()
    {
        if (isAttacking == false)
        {
            Quaternion targetRotation = Quaternion.LookRotation(path[nextPoint].transform.position - this.gameObject.transform.position);
            // Slerp with t = deltaTime*2 closes a fixed share of the remaining angle each frame,
            // about 3% at 60 fps, so turning eases out.
            this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, targetRotation, Time.deltaTime * 2f);
        }
        else
        {
            Quaternion targetRotation = Quaternion.LookRotation(Player.Instance.gameObject.transform.position - this.gameObject.transform.position);
            this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, targetRotation, Time.deltaTime * 2f);
        }
    }

    IEnumerator MoveToNextPoint()
    {
        // A nextPoint of 0 gives a previousPoint of 0, not the last point, because the clamp does
        // not wrap.
        previousPoint = nextPoint - 1;
        if (previousPoint <= 0)
        {
            previousPoint = 0;
        }

        currentPointHeight = path[previousPoint].transform.position.y;

        // Range(0,20) yields 0 to 19, so each leg has a 1 in 20 chance to start an attack.
        int r = Random.Range(0, 20);
        if (r == 3 && isAttacking == false)
        {
            shouldAttack = true;
        }
        if (path.Length == 0)
        {
            Debug.LogError("No Path paths Set!!!");
        }
        if (slowDown == true)
        {
            // Leg duration is distance divided by a speed: 30 units takes 3 s normally and 5 s
            // during slowDown.
            reachLastPoint = Vector3.Distance(this.gameObject.transform.position, path[nextPoint].transform.position) / 6;
            currentPointHeight = 0;
        }
        else
        {
            reachLastPoint = Vector3.Distance(this.gameObject.transform.position, path[nextPoint].transform.position) / 10;
            currentPointHeight = path[previousPoint].transform.position.y;
        }

        LeanTween.move(this.gameObject, path[nextPoint].transform, reachLastPoint);
        isFlying = true;
        // distance comes from the last Update, so the index advances only once the bat is within 1
        // unit of the point. Until then, the next leg targets the same point again. With 4 points,
        // index 3 wraps to 0.
        if (distance < 1)
        {
            nextPoint++;
            if (nextPoint >= path.Length)
            {
                nextPoint = 0;
            }
        }
        yield return null;
    }

    IEnumerator Move()
    {
        while (isAlive)
        {
            if (isFlying == false && shouldAttack == false)
            {
                if (moveToNextPoint != null)
                {
                    StopCoroutine(moveToNextPoint);
                }
                // StartCoroutine runs MoveToNextPoint up to its first yield at once, so
                // reachLastPoint already holds the new leg's duration when the wait reads it.
                moveToNextPoint = StartCoroutine(MoveToNextPoint());
                yield return new WaitForSeconds(reachLastPoint);
                // Clearing isFlying, which MoveToNextPoint set, lets the next pass start a new
                // leg.
                isFlying = false;
            }
            if (shouldAttack == true && isAlive == true)
            {
                AttackPadre();
            }
            yield return null;
        }
        yield return null;
    }

    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
    }

    void AttackPadre()
    {
        isAttacking = true;
        if (moveToNextPoint != null)
        {
            StopCoroutine(moveToNextPoint);
        }
        if (attackSound.isPlaying == false)
        {
            attackSound.Play();
        }
        LeanTween.cancel(this.gameObject);
        // The tween is cancelled and restarted on each per-frame call with duration
        // distanceToPadre/7. For example, 14 units gives 2 s, so the dive keeps following the
        // torso.
        LeanTween.move(this.gameObject, Player.Instance.TorsoForIKTarget.transform, distanceToPadre / 7);
        anim.Stop("Fly");
        anim.Play("Pose1");
        // Within 2 units the bat deals 5 damage and clears shouldAttack and isFlying, so Move
        // resumes patrolling. It also restarts BackToPoints.
        if (distanceToPadre < 2)
        {
            Player.Instance.GetHitWithoutBlockingAndHitAnims(5, this.gameObject);
            shouldAttack = false;
            isFlying = false;
            anim.Stop("Pose1");
            anim.Play("Fly");
            if (backToPoints != null)
            {
                StopCoroutine(backToPoints);
            }
            backToPoints = StartCoroutine(BackToPoints());
        }
    }

    /// <summary>
    /// The slowDown phase lasts 0.5 s; the Move loop that made the attack goes on patrolling.
    /// </summary>
    IEnumerator BackToPoints()
    {
        currentPointHeight = 0;
        slowDown = true;
        // Clearing isAttacking makes LateUpdate face the path again.
        isAttacking = false;
        yield return new WaitForSeconds(0.5f);
        slowDown = false;
        yield return new WaitForSeconds(1.5f);
        yield return null;
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
        // The body becomes physics-driven so it falls. Stopping Move and BackToPoints ends
        // patrolling and attacks.
        rigidBody.isKinematic = false;
        rigidBody.useGravity = true;

        if (backToPoints != null)
        {
            StopCoroutine(backToPoints);
        }
        if (move != null)
        {
            StopCoroutine(move);
        }

        attackSound.Stop();
        wingSound.Stop();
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
