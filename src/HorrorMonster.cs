/*
 * Runs a tentacle enemy driven by three player detectors and an IK chain aimed at the player's
 * torso. Entering the danger zone sets inDanger, and FixedUpdate then eases the chain weight
 * toward 1. Entering the outer detector calls Pull, which freezes player control while FixedUpdate
 * drags the player toward tentacleStart. Entering the close detector calls Bite, which restores
 * control, damages the player and drops the IK weight to 0. Update samples the chain weight so
 * FixedUpdate's SmoothDamp continues from the current value.
 */
using Generics.Dynamics;
using UnityEngine;
using JacobGames.SuperInvoke;
using UnityEngine.Events;

public class HorrorMonster : EnemyBase
{
    /// <summary>
    /// Units per second; FixedUpdate converts it into the per-step pull distance.
    /// </summary>
    private float speed = 8;
    public Transform tentacleBoneL;
    public Transform padreHitTarget;
    public Transform tentacleStart;

    public PlayerDetectorCollider dangerZone;
    public PlayerDetectorCollider playerDetector;
    public PlayerDetectorCollider playerCloseDetector;

    private float ikCurrentWeight;
    private float velocity;
    private float pullSpeed = 2f;
    private float smoothTime = 0.2f;

    public bool isBiten;
    public bool isPulling;
    public bool inDanger;
    private InverseKinematics ik;

    #region Unity Functions
    public override void Awake()
    {
        base.Awake();
        ik = GetComponent<InverseKinematics>();
    }

    public override void Start()
    {
        base.Start();

        // Assigned in Start, after Awake has cached ik, so the chain tracks the player's torso.
        ik.genericChains[0].target = Player.Instance.TorsoForIKTarget;

        playerDetector.AddActionForPlayerEnters(() =>
        {
            Pull();
        });

        playerCloseDetector.AddActionForPlayerEnters(() =>
        {
            Bite();
            // Cleared after Bite so FixedUpdate stops dragging the player.
            isPulling = false;
        });

        playerCloseDetector.AddActionForPlayerExit(() =>
        {
            isBiten = false;
        });

        dangerZone.AddActionForPlayerExit(() =>
        {
            inDanger = false;
        });

        dangerZone.AddActionForPlayerEnters(() =>
        {
            isBiten = false;
            inDanger = true;
        });
    }

    public void Pull()
    {
        Player.Instance.DisablePlayerMovement();
        GameManager.Instance.DisableUserControl();

        // A zero-damage hit applied when the pull begins.
        Player.Instance.GetHit(0,false);
        isPulling = true;
        // Cleared so FixedUpdate takes the pulling branch instead of easing the IK weight up.
        inDanger = false;
    }

    public void Bite()
    {
        animator.SetTrigger("Bite");

        Player.Instance.EnablePlayerMovement();
        GameManager.Instance.EnableUserControl();

        if (isBiten)
        {
            SuperInvoke.Run(() =>
            {
                playerCloseDetector.enabled = false;
                isBiten = false;
            }, 1f);
        }

        Player.Instance.GetHit(damageToPadre, true);
        playerCloseDetector.enabled = true;
        isBiten = true;

        // Snaps the weight to 0; FixedUpdate eases from there, back toward 1 only if inDanger is
        // set again.
        ik.genericChains[0].SetIKPositionWeight(0);
    }

    public override void Update()
    {
        base.Update();

        ikCurrentWeight = ik.genericChains[0].weight;
    }

    public void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate is the fixed step, so with a 0.02 s step the player
        // moves 8 × 0.02 = 0.16 units per step.
        pullSpeed = speed * Time.deltaTime;

        if(inDanger)
        {
            ik.genericChains[0].SetIKPositionWeight(Mathf.SmoothDamp(ikCurrentWeight, 1, ref velocity, smoothTime));
        }
        else if (!isPulling && !inDanger)
        {
            // Eases back to 0 whenever the player is neither in danger nor being pulled; velocity
            // is shared by both SmoothDamp calls.
            ik.genericChains[0].SetIKPositionWeight(Mathf.SmoothDamp(ikCurrentWeight, 0, ref velocity, smoothTime));
        }
        else if (isPulling)
        {
            // While pulling, the IK weight is left unchanged and MoveTowards never carries the
            // player past tentacleStart.
            Player.Instance.transform.position = Vector3.MoveTowards(Player.Instance.transform.position, tentacleStart.position, pullSpeed);
        }
    }

    #endregion
}
