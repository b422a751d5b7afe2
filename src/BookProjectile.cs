/*
 * A thrown book that, on a collision, leaves a hit effect and removes itself. It then reports a
 * player hit to its LibraryGhost, or plays an impact sound when it hits the map.
 */
using UnityEngine;

public class BookProjectile : MonoBehaviour
{
    public GameObject bookHitEffectProjectile;
    public GameObject bookProjectile;
    AudioSource bookSound;
    public AudioClip bookSoundClip;

    LibraryGhost ghost;

    /// <summary>
    /// Must be called before the book can hit the player, because the player branch uses ghost.
    /// </summary>
    public void SetGhost(LibraryGhost l)
    {
        ghost = l;
    }

    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnCollisionEnter(Collision collision)
    {
        GameObject book = Instantiate(bookHitEffectProjectile, bookProjectile.transform.position, bookProjectile.transform.rotation);
        Destroy(book, 3f);
        Destroy(gameObject, 0.01f);

        if (collision.gameObject.layer == LayerHelper.PlayerLayer)
        {
            ghost.ProjectileHit();
        }
        else
        if (collision.gameObject.layer == LayerHelper.MapLayer)
        {
            if (bookSound == null)
            {
                // The sound is attached to the spawned effect, so it keeps playing for the
                // effect's 3 s after the projectile is gone.
                bookSound = book.AddComponent<AudioSource>();
                bookSound.clip = bookSoundClip;
                bookSound.volume = 0.1f;
                bookSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
            }
            if (!bookSound.isPlaying)
            {
                bookSound.Play();
            }
        }
    }
}
