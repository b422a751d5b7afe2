/*
 * Runs a stationary trap enemy that swipes at the player instead of taking damage. A child
 * PlayerDetectorCollider calls PlayerIsClose while the player is inside it. After a 3.5 s cooldown
 * and a facing check, the Hit coroutine plays a left or right swipe and tracks the player for 2 s,
 * cancelling if they step away or turn. Hits on the dress only show one-liners. Attacks and
 * one-liners share lastHitTime, so either one delays the other.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;

public class Dress : EnemyBase
{
    private PlayerDetectorCollider playerDetectorToHit;
    public bool leftToHit;
    public AudioSource hitSoundEffect;
    private Coroutine hit;

    public override void Awake()
    {
        base.Awake();

        playerDetectorToHit = GetComponentInChildren<PlayerDetectorCollider>();
        // Replaces any Inspector value with the first AudioSource on this object.
        hitSoundEffect = gameObject.GetComponent<AudioSource>();
    }

    public override void Start()
    {
        base.Start();

        playerDetectorToHit.AddActionForPlayerEntersOrStays(() => { PlayerIsClose(); });
    }

    private void PlayerIsClose()
    {
        // Needs 3.5 s since lastHitTime, which DressGotHit also updates.
        bool attack = (Time.time - lastHitTime) > 3.5f;
        if (attack && IsPlayerLookAtRightDirectionToHit())
        {
            lastHitTime = Time.time;

            // A new attack stops any earlier Hit coroutine and starts a fresh one.
            if (hit != null)
            {
                StopCoroutine(hit);
            }
            hit = StartCoroutine(Hit());
        }
    }

    private IEnumerator Hit()
    {
        bool shouldHit = true;
        float t = 0;
        if (leftToHit)
        {
            animator.SetTrigger("HitLeft");
        }
        else
        {
            animator.SetTrigger("HitRight");
        }
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, false, 0.1f, 0.5f);
        }
        while (t < 2.0f)
        {
            shouldHit = Vector3.Distance(playerDetectorToHit.gameObject.transform.position,  Player.Instance.transform.position) < 3.0f && IsPlayerLookAtRightDirectionToHit();
            if (!shouldHit)
            {
                animator.SetTrigger("Cancel");
                // Pushing t past 2 ends the loop after this frame. shouldHit stays false, so no
                // damage follows.
                t = 10.0f;
                yield return null;
            }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (shouldHit)
        {
            // Damage lands 0.8 s after the 2 s window, and only if the player is still within 3
            // units then; the facing check is not repeated.
            SuperInvoke.Run(() =>
            {
                if (Vector3.Distance(playerDetectorToHit.gameObject.transform.position, Player.Instance.transform.position) < 3.0f)
                {
                    hitSoundEffect.Play();
                    Player.Instance.GetHit(5, false);
                    lastHitTime = Time.time;
                }
            }, 0.8f);
        }

        yield return null;
    }

    private bool IsPlayerLookAtRightDirectionToHit()
    {
        // Quaternion.Angle already lies in 0–180°, so Abs has no effect. A player facing the same
        // way as the detector (0°) passes; one facing the opposite way (180°) fails.
        return Mathf.Abs(Quaternion.Angle(Player.Instance.transform.rotation,
            playerDetectorToHit.gameObject.transform.rotation)) < 110f;
    }


    private void DressGotHit()
    {
        // One-liners are limited to one per 6 s. The line depends on the selected weapon, and
        // other items show nothing.
        if ((Time.time - lastHitTime) > 6f)
        {
            lastHitTime = Time.time;

            if (Player.Instance.CanPlayerShootEnemy())
            {
                GameManager.Instance.DisplayOneLiner("It already had holes in it, now it has more");
            }
            else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Machete) ||
                     Player.Instance.IsSelectedItemCodeEquals(ItemCode.Crowbar))
            {
                GameManager.Instance.DisplayOneLiner("This gonna work");
            }
        }
    }

    public override void Update()
    {
        base.Update();
    }

    protected override bool PrepareForAttackingPlayer()
    {
        // Dress should always should attack it is a trap!
        return true;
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

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        // base.GetHit is not called, so hits never damage the dress; they only produce one-liners.
        DressGotHit();
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
}
