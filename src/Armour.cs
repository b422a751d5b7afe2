/*
 * Drives an armoured EnemyBase enemy. It creates its own audio sources, loops a walking sound
 * while its nav agent moves during the melee chase, and picks one of two attack animations.
 * Pistol, rifle or crossbow hits deal no damage and play a metal clang with a narration line.
 * Other hits play one of two random clips. On death it turns, swaps its held weapon for a dropped
 * copy and hides the mesh three seconds later.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using JacobGames.SuperInvoke;

public class Armour : EnemyBase
{
    public GameObject weapon;
    public GameObject weaponDrop;
    public GameObject mesh;

    AudioSource scretchNoise;
    AudioSource hitSound;
    public AudioSource walkSound;
    public AudioClip walkSoundClip;
    public AudioClip scretchNoiseClip;
    public AudioClip hitSoundClip;
    public AudioClip hitSoundClip2;
    public AudioClip metalHitSoundClip;
    public AudioClip attackSoundEffectClip;
    public AudioClip deadSoundEffectClip;
    public AudioClip hitOnPadreClip;

    bool walkPlaying;

    public override void Awake()
    {
        base.Awake();
        // Every source is added at runtime, so the public walkSound is replaced here whatever was
        // assigned to it. attackSoundEffect, hitOnPadreSoundEffect and deadSoundEffect are not
        // declared in this class and come from the base class.
        scretchNoise = this.gameObject.AddComponent<AudioSource>();
        scretchNoise.clip = scretchNoiseClip;
        scretchNoise.volume = 0.5f;
        attackSoundEffect = this.gameObject.AddComponent<AudioSource>();
        attackSoundEffect.clip = attackSoundEffectClip;
        hitOnPadreSoundEffect = this.gameObject.AddComponent<AudioSource>();
        hitOnPadreSoundEffect.clip = hitOnPadreClip;
        deadSoundEffect = this.gameObject.AddComponent<AudioSource>();
        deadSoundEffect.clip = deadSoundEffectClip;
        walkSound = this.gameObject.AddComponent<AudioSource>();
        walkSound.clip = walkSoundClip;
        // hitSound gets no clip here because GetHit picks one on every hit.
        hitSound = this.gameObject.AddComponent<AudioSource>();
    }

    public override void Start()
    {
        base.Start();
        // Mixer routing happens in Start, so MusicManager.Instance must exist by then.
        scretchNoise.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        attackSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        hitOnPadreSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        deadSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        walkSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        hitSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        // Keeps the walk loop silent until Update starts it.
        walkSound.Stop();
    }

    public override void Update()
    {
        base.Update();
        if (IsAlive && agent.enabled == true)
        {
            // walkPlaying keeps this branch from restarting the looping clip every frame, and it
            // is cleared only when the agent stops.
            if (agent.isStopped == false && walkPlaying == false && IsMeleeAttackPlayerRunning == true)
            {
                StartCoroutine(PlayWalkSound());
            }
            else if (agent.isStopped == true && walkSound.isPlaying == true)
            {
                walkSound.Stop();
                walkPlaying = false;
            }
        }
    }
    IEnumerator PlayWalkSound()
    {
        walkPlaying = true;
        walkSound.loop = true;
        walkSound.Play();
        yield return null;
    }

    protected override bool PrepareForAttackingPlayer()
    {
        // Random.Range with int bounds excludes the maximum, so AttackType is 0 or 1.
        animator.SetInteger("AttackType", Random.Range(0, 2));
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
        Debug.Log(string.Format("Save state finished for {0} : {1}", ObjectID, PrintCurrentState()));
    }

    public override void Die(Vector3 fromPosition)
    {
        base.Die(fromPosition);
        // A negative y component of the rotation quaternion turns the body to -100 degrees about
        // Y, and any other value turns it to 100, over one second.
        if (this.gameObject.transform.rotation.y < 0)
        {
            if (this.gameObject.transform.rotation.y > -180)
            {
                LeanTween.rotateY(this.gameObject, -100, 1);
            }
            else
            {
                LeanTween.rotateY(this.gameObject, 100, 1);
            }
        }
        else
        {
            LeanTween.rotateY(this.gameObject, 100, 1);
        }
        walkSound.Stop();
        // Swaps the held weapon for the separate drop object, placed at the held weapon's
        // position.
        weapon.SetActive(false);
        weaponDrop.SetActive(true);
        weaponDrop.transform.position = weapon.transform.position;
        SuperInvoke.Run(() =>
        {
            mesh.SetActive(false);
        }, 3f);
    }
    public override void GetHit(Vector3 fromPosition, int damage)
    {
        if (Player.Instance.ItemInHand == ItemCode.Pistol ||
            Player.Instance.ItemInHand == ItemCode.Rifle ||
            Player.Instance.ItemInHand == ItemCode.Crossbow)
        {
            CorridorToAttic scene = Player.Instance.GetCurrentScene as CorridorToAttic;
            scene.PlayNarration("TheBulletGlancedOffIt", 0.5f);
            // Damage is set to 0 before base.GetHit, so the base hit handling still runs but deals
            // nothing. The current scene is cast to CorridorToAttic to play the narration.
            damage = 0;
            hitSound.clip = metalHitSoundClip;
        }
        else
        {
            // The result is 0 or 1, choosing hitSoundClip or hitSoundClip2 with equal odds.
            int ran = Random.Range(0, 2);
            if (ran == 0)
            {
                hitSound.clip = hitSoundClip;
            }
            else if (ran == 1)
            {
                hitSound.clip = hitSoundClip2;
            }
        }
        hitSound.Play();
        base.GetHit(fromPosition, damage);
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
    /// <summary>
    /// Does nothing while the scratch noise is already playing, so repeated calls do not restart
    /// it. The delay is in seconds.
    /// </summary>
    public void PlayNoise(float delay = 0f)
    {
        if (scretchNoise.isPlaying == false)
        {
            scretchNoise.PlayDelayed(delay);
        }
    }
}
