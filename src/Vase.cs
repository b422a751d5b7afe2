/*
 * An enemy-type vase that moves to the enemy layer once the current scene, cast to CellarE,
 * reports its boss alive, and that breaks on any hit. Breaking plays one of two clips, calls Die,
 * hides the mesh, breaks and later hides the linked chain, and increments the scene's
 * vasesDestroyed counter.
 */
using UnityEngine;

public class Vase : EnemyBase
{
    public Chain chain;
    AudioSource hitSoundEffect;
    AudioSource breakVaseSoundEffect;
    public AudioClip breakVaseSoundClip1;
    public AudioClip breakVaseSoundClip2;

    public override void Awake()
    {
        base.Awake();
        // Both audio sources are added at runtime; DestroyVase picks the break clip on each break.
        hitSoundEffect = gameObject.AddComponent<AudioSource>();
        hitSoundEffect.clip = Resources.Load("Audio/Slap_with_Glove") as AudioClip;
        breakVaseSoundEffect = gameObject.AddComponent<AudioSource>();
    }

    public override void Start()
    {
        base.Start();
    }

    bool isLayerChanged = false;
    public override void Update()
    {
        base.Update();
        // The layer switch happens once, and until the boss is alive the check repeats every
        // frame.
        if(!isLayerChanged)
        {
            CellarE cellarE = Player.Instance.GetCurrentScene as CellarE;
            if(cellarE.IsBossAlive())
            {
                gameObject.layer = LayerHelper.EnemyLayer;
                isLayerChanged = true;
            }
        }
    }

    void DestroyVase()
    {
        // Integer Random.Range excludes the maximum, so soundInt is 0 or 1 and each clip plays
        // about half the time.
        int soundInt = Random.Range(0, 2);

        if (soundInt == 1)
        {
            breakVaseSoundEffect.clip = breakVaseSoundClip1;
        }
        else
        {
            breakVaseSoundEffect.clip = breakVaseSoundClip2;
        }
        breakVaseSoundEffect.Play();

        Die(gameObject.transform.position);
        gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
        chain.BoostParticles();
        chain.BreakChain(6, true);
        // The chain object is deactivated 1.5 seconds later, after its break effects have started.
        JacobGames.SuperInvoke.SuperInvoke.Run(() => { chain.gameObject.SetActive(false); }, 1.5f);

        CellarE cellarE = Player.Instance.GetCurrentScene as CellarE;
        cellarE.vasesDestroyed++;

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, false, 0.5f, 0.5f);
        }
    }

    protected override bool PrepareForAttackingPlayer()
    {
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
        // Damage and hit position are ignored: a single hit destroys the vase.
        DestroyVase();
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
}
