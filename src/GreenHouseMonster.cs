/*
 * Runs an enemy that cannot be hurt. A coroutine started in Start loops while IsAlive, swinging an
 * attack when the player is close and otherwise playing random idle actions. GetHit only counts
 * hits, and from the fourth hit on it makes the player speak a line. Die disables the hit
 * colliders, tells the current scene, swaps to the dead material a second later and saves state.
 * LoadState restores that dead look directly when a saved state shows the enemy already died.
 */
using UnityEngine;
using System.Collections;
using JacobGames.SuperInvoke;

public class GreenHouseMonster : EnemyBase
{
    public Material aliveMaterial;
    public Material deadMaterial;
    public SkinnedMeshRenderer skin;
    public GameObject attackObject;
    /// <summary>
    /// Counts every GetHit call and is never reset, so each hit after the third repeats the phrase
    /// and the one-liner.
    /// </summary>
    int hitCounter;
    public GameObject[] eyes;
    public override void Awake()
    {
        base.Awake();
        keepGameObjectAtLoadWhenDead = true;
    }
    public override void Start()
    {
        base.Start();
        StartCoroutine(MoveAndHit());
    }
    public override void Update()
    {
        base.Update();

    }
    IEnumerator MoveAndHit()
    {
        // Each pass waits 2 s after an attack or 1 s otherwise, so the loop never repeats within a
        // single frame.
        while (IsAlive)
        {
            // Clears leftover triggers from the previous pass so an unconsumed trigger cannot fire
            // later alongside the new one.
            ResetTriggers();
            // Attacks only if more than 4 s have passed since lastHitTime and the player is within
            // 7 units. For example, at 5 units and 4.5 s since the last hit, it attacks.
            if (Time.time - lastHitTime > 4 && Vector3.Distance(Player.Instance.transform.position, transform.position) < 7.0f)
            {
                lastHitTime = Time.time;
                animator.SetTrigger("Hit");
                attackObject.SetActive(true);
                // The attack object stays active for 1.25 s, inside the 2 s wait that follows.
                SuperInvoke.Run(() => { attackObject.SetActive(false); }, 1.25f);
                yield return new WaitForSeconds(2);
            }
            else
            {
                // Integer Range excludes the max, so r is 1–99. Values 1–9 play Action (9 values),
                // 10–19 play ActionLeft, 20–29 play ActionRight, and 30–99 (70 values) play
                // nothing this pass.
                int r = UnityEngine.Random.Range(1, 100);
                if (r < 10)
                {
                    animator.SetTrigger("Action");
                }
                else if (r < 20)
                {
                    animator.SetTrigger("ActionLeft");
                }
                else if(r < 30)
                {
                    animator.SetTrigger("ActionRight");
                }
                yield return new WaitForSeconds(1);
            }
        }
    }
    /// <summary>
    /// Picks the first material slot from IsAlive and shows the eyes only while alive.
    /// Renderer.materials returns a copy of the array, so the edited array has to be assigned back
    /// at the end.
    /// </summary>
    void SetMaterial()
    {
        Material[] mats = skin.materials;
        if(IsAlive)
        {
            mats[0] = aliveMaterial;
        }
        else
        {
            mats[0] = deadMaterial;
        }

        foreach(var eye in eyes)
        {
            eye.SetActive(IsAlive);
        }
        skin.materials = mats;

    }
    void ResetTriggers()
    {
        animator.ResetTrigger("Hit");
        animator.ResetTrigger("Action");
        animator.ResetTrigger("ActionLeft");
        animator.ResetTrigger("ActionRight");
    }
    public override void Die(Vector3 fromPosition)
    {
        // Health is zeroed here directly, since GetHit never lowers it.
        Health = 0;
        animator.SetTrigger("Die");

        if (dieParticleEffect != null)
        {
            dieParticleEffect.SetActive(true);
        }

        //If we don't have a scene then set the scene as the current scene of the player.
        if (CurrentScene == null && Player.Instance != null)
        {
            //Try and get the scene.
            CurrentScene = Player.Instance.GetCurrentScene;
        }

        //If we've successfully got the scene, let it know we've died.
        if (CurrentScene != null)
        {
            CurrentScene.EnemyDied(this);
        }

        if (deadSoundEffect != null)
        {
            deadSoundEffect.Play();
        }

        if(bodyHitCapsuleCollider != null)
        {
            bodyHitCapsuleCollider.enabled = false;
        }

        if (bodyHitCollider != null)
        {
            bodyHitCollider.SetActive(false);
        }

        if (headHitCollider != null)
        {
            headHitCollider.SetActive(false);
        }

        // The dead material and hidden eyes are applied one second after the Die trigger is set.
        SuperInvoke.Run(() => {
            SetMaterial();
        }, 1f);

        //Save the state of the enemy so it remains ded even after we leave the scene
        this.SaveStateToMemory();
    }
    /// <summary>
    /// The damage value is ignored; only hitCounter changes.
    /// </summary>
    public override void GetHit(Vector3 fromPosition, int damage)
    {
        hitCounter++;
        if(hitCounter > 3)
        {
            Player.Instance.PlayPhrase(VoicePhraseCode.Ahhh);
            GameManager.Instance.DisplayOneLiner("I can't hurt this..");
        }
    }
    public override void LoadState()
    {
        base.LoadState();

        //If we have a saved state, the player has already killed this enemy so we should
        //set it's state to be dead.
        if (savedState != null && !IsAlive)
        {
            // Sets the Dead bool instead of the Die trigger and swaps the material at once,
            // skipping the timed sequence that Die runs.
            animator.SetBool("Dead", true);
            SetMaterial();
        }
    }
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Persists currentState under ObjectID after the base call has run.
        GameState.SaveState(ObjectID, currentState);
    }
    /// <summary>
    /// Empty override, so the base reaction to this magic never runs for this enemy.
    /// </summary>
    public override void ApplyPadreDefenceMagic()
    {
    }
    protected override bool PrepareForAttackingPlayer()
    {
        return base.PrepareForAttackingPlayer();
    }
}
