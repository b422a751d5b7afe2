/*
 * A zombie enemy that fades in and chases the player, and reacts to hits by sometimes screaming
 * and sometimes teleporting near the player. screamChance holds the shared odds: hits raise it, a
 * teleport raises it further, and a scream that starts or a finished teleport resets it to 0.2.
 * isScreaming and isTeleporting gate each other, so a scream cannot start during a teleport. Spawn
 * runs once from Start. Teleport stops any running DoTeleport before it starts a new one.
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;

public class BlackMassZombie : EnemyBase
{
    public GameObject mesh;
    public bool instantAttackPlayer = true;
    public bool playAttackSound;
    public GameObject[] glowingParts;
    public ParticleSystem screamEffect;
    public GameObject spawnEffect;
    public float screamDistance;
    public bool shouldScream;

    /// <summary>
    /// A probability from 0 to 1 compared with Random.value. It starts and resets at 0.2 and grows
    /// by multiplying, e.g. 0.2 × 1.2 = 0.24 after one hit.
    /// </summary>
    private float screamChance = .2f;
    private AudioSource screamSoundEffect;
    private bool isScreaming;
    private bool isTeleporting;

    private Coroutine teleportRutin;

    public AudioClip deadSoundClip;
    public AudioClip attackSoundClip;
    public AudioClip screamSoundClip;

    public override void Awake()
    {
        base.Awake();

        // Separate sources let the death, attack and scream sounds overlap. The mesh and glowing
        // parts start hidden until Spawn reveals them.
        deadSoundEffect = gameObject.AddComponent<AudioSource>();
        deadSoundEffect.clip = deadSoundClip;
        attackSoundEffect = gameObject.AddComponent<AudioSource>();
        attackSoundEffect.clip = attackSoundClip;
        screamSoundEffect = gameObject.AddComponent<AudioSource>();
        screamSoundEffect.clip = screamSoundClip;
        mesh.SetActive(false);

        foreach (var g in glowingParts)
        {
            g.SetActive(false);
        }

        // Replaces the inspector value at startup, so the scream range is 15 units.
        screamDistance = 15f;
    }

    public override void Start()
    {
        base.Start();

        // Mixer routing is set here rather than in Awake because Start runs after every object's
        // Awake.
        deadSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attackSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        screamSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        StartCoroutine(Spawn());
        SetParticleTriggerCollider();

        if (Settings.IsControllerInput)
        {
            aimedTimerBar.VerticalOffset = 5f;
        }
    }

    public override void Update()
    {
        base.Update();

        // If the player closes to within 4 units, a living zombie's scream is cancelled.
        if (isScreaming && Health > 0 && Vector3.Distance(transform.position, Player.Instance.transform.position) < 4f)
        {
            StopScream();
        }
    }

    private void StopScream()
    {
        animator.SetTrigger("StopScream");

        // Clearing isScreaming makes the delayed callback in Scream skip the sound and particles.
        isScreaming = false;

        if (screamSoundEffect.isPlaying)
        {
            screamSoundEffect.Stop();
        }

        if (screamEffect.isEmitting)
        {
            screamEffect.Stop();
        }
    }

    /// <summary>
    /// Timeline: the mesh appears at 1 s, the glowing parts and the chase start at 2 s, and a
    /// scream is tried at 7 s, still subject to every check in Scream.
    /// </summary>
    private IEnumerator Spawn()
    {
        yield return new WaitForSeconds(1f);
        mesh.SetActive(true);
        yield return new WaitForSeconds(1f);

        foreach (var g in glowingParts)
        {
            g.SetActive(true);
        }

        AttackPlayer();
        yield return new WaitForSeconds(5f);

        if (shouldScream)
        {
            Scream();
        }

        yield return null;

    }

    private void Disapear()
    {
        foreach (var g in glowingParts)
        {
            g.SetActive(false);
        }

        mesh.SetActive(false);

        if (screamSoundEffect.isPlaying)
        {
            screamSoundEffect.Stop();
        }

        if (screamEffect.isEmitting)
        {
            screamEffect.Stop();
        }

        // With the hit collider off, the hidden zombie cannot be shot during a teleport.
        bodyHitCapsuleCollider.enabled = false;
        animator.SetTrigger("Disapear");
    }

    private void EnableMesh()
    {
        foreach (var g in glowingParts)
        {
            g.SetActive(true);
        }

        mesh.SetActive(true);

        bodyHitCapsuleCollider.enabled = true;
        animator.SetTrigger("Apear");
    }

    public void ResetScreamChance()
    {
        screamChance = .2f;
    }

    private void SetParticleTriggerCollider()
    {
        // Puts the player's trigger collider in slot 0 of the scream particles' trigger module.
        // This needs Player.Instance to exist at Start.
        screamEffect.trigger.SetCollider(0, Player.Instance.TriggerCollider());
    }

    private void Scream()
    {
        if (isScreaming)
        {
            return;
        }

        // All of these must hold: screaming is enabled, the player is within screamDistance, a
        // Random.value roll is at or under screamChance, the mesh is visible, and no teleport is
        // under way.
        if (shouldScream && Vector3.Distance(Player.Instance.transform.position, transform.position) <= screamDistance && Random.value <= screamChance && mesh.activeSelf && !isTeleporting)
        {
            isScreaming = true;
            animator.SetTrigger("Scream");

            var lockOnRota = Quaternion.LookRotation(Player.Instance.transform.position - gameObject.transform.position);
            // A single partial Slerp step toward the player, scaled by this frame's deltaTime.
            gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, lockOnRota, Time.deltaTime * 1.0f);

            // After 1 s the sound and particles start only if the scream is still on, the zombie
            // is alive and it is not teleporting. A scream that really starts resets the odds.
            SuperInvoke.Run(() =>
            {
                if (!isTeleporting && IsAlive && isScreaming)
                {
                    if (agent.isOnNavMesh)
                    {
                        agent.isStopped = false;
                    }

                    if (!screamSoundEffect.isPlaying)
                    {
                        screamSoundEffect.Play();
                    }

                    if (!screamEffect.isEmitting)
                    {
                        screamEffect.Play();
                    }
                    ResetScreamChance();
                }
            }, 1f);

            // After 3 s isScreaming is cleared in every case, which allows a new scream.
            SuperInvoke.Run(() =>
            {
                if (agent.isOnNavMesh)
                {
                    agent.isStopped = false;
                }

                isScreaming = false;
            }, 3f);

        }
    }

    /// <summary>
    /// Timeline: the effect shows at 0 s, the zombie hides at 1 s, moves at 3 s and reappears at 4
    /// s with screamChance × 1.3. At 5 s the teleport ends, a scream is tried and the odds reset to
    /// 0.2.
    /// </summary>
    private IEnumerator DoTeleport()
    {
        isTeleporting = true;
        spawnEffect.SetActive(true);

        yield return new WaitForSeconds(1f);

        Disapear();

        yield return new WaitForSeconds(2f);

        // The target is 8 units toward negative z from the player's current position.
        var destination = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, Player.Instance.transform.position.z - 8f);

        FindPointOnNavmesh(destination);

        spawnEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        EnableMesh();
        screamChance *= 1.3f;

        yield return new WaitForSeconds(1f);

        isTeleporting = false;

        Scream();
        ResetScreamChance();

        yield return null;
    }

    void FindPointOnNavmesh(Vector3 pos)
    {
        // Nothing moves unless the agent is enabled and on a NavMesh. The code first tries for a
        // NavMesh point within 1 unit of the target.
        if (agent.enabled && agent.isOnNavMesh)
        {
            UnityEngine.AI.NavMeshHit hit;
            bool blocked = false;
            if (UnityEngine.AI.NavMesh.SamplePosition(pos, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas))
            {
                agent.ResetPath();
                agent.transform.position = hit.position;
                blocked = true;
            }
            else
            {
                // Otherwise it samples around a point 2 units from the target toward the zombie,
                // widening the radius from 1.5 in steps of 0.5 until it finds a point.
                Vector3 dir = (transform.position - pos).normalized;
                float d = 1.5f;
                while (!blocked)
                {
                    if (UnityEngine.AI.NavMesh.SamplePosition(pos + dir * 2f, out hit, d, UnityEngine.AI.NavMesh.AllAreas))
                    {
                        if (hit.position.x != Mathf.Infinity)
                        {
                            agent.ResetPath();
                            agent.transform.position = hit.position;
                            blocked = true;
                        }
                    }
                    d += 0.5f;
                }
            }
            if (!blocked)
            {
                agent.transform.position = pos;
            }
        }
    }

    public override void Die(Vector3 fromPosition)
    {
        foreach (var g in glowingParts)
        {
            g.SetActive(false);
        }

        if (dieParticleEffect != null)
        {
            dieParticleEffect.SetActive(true);
        }

        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        HitKnockback();
        base.GetHit(fromPosition, damage);
        screamChance *= 1.2f;
        Scream();
        // A hit under 25 damage has a one-in-three chance of resetting the odds before Teleport
        // rolls, because Random.Range(0, 3) returns 0, 1 or 2. The teleport chance is then 0.2 /
        // 1.5 ≈ 0.13 instead of 0.24 / 1.5 = 0.16.
        ResetScreamChanceOnLowDamageWeapon(damage);
        Teleport();
    }

    private void Teleport()
    {
        if (Random.value <= screamChance / (1.5f))
        {
            if (teleportRutin != null)
            {
                StopCoroutine(teleportRutin);
            }

            teleportRutin = StartCoroutine(DoTeleport());
        }
    }

    private void ResetScreamChanceOnLowDamageWeapon(int damage)
    {
        if (damage < 25 && Random.Range(0, 3) == 1)
        {
            ResetScreamChance();
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stores currentState under this enemy's ObjectID after the base class has saved.
        GameState.SaveState(ObjectID, currentState);
    }

    private void OnDisable()
    {
    }
}
