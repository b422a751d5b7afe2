/*
 * Scene logic for the crawler encounter, built on SceneBase. LoadState sets two flags from saved
 * data. ApplyStateAfterLoadedItems reads those flags and picks one of three outcomes: on a first
 * visit it plays the spawn cutscene; on a revisit it walks a living, unmirrored crawler from a
 * fixed spot; otherwise it hides the crawler. SaveStateToMemory stores whether the crawler was
 * mirrored. Selecting the EmpoweredMirror item while the crawler is alive triggers the player's
 * mirror attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Creatures : SceneBase
{
    public Crawler crawler;
    public GameObject crawlerMesh;
    public ParticleSystem crawlerEffect;

    public GameObject cross;

    /// <summary>
    /// A revisit places the crawler here before it walks toward the balcony.
    /// </summary>
    private Vector3 crawlerWaitingPosition = new Vector3(-19.29f, -4.33f, 2.978f);

    /// <summary>
    /// Set true only when LoadState finds no saved state for this scene.
    /// </summary>
    private bool firstVisitOnScene;
    private bool isCrawlerMirrored;

   

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // This branch relies on flags that LoadState has already set.
        if (firstVisitOnScene)
        {
            StartCoroutine(SpawnCrawler());
        }
        else if (crawler != null && crawler.IsAlive)
        {
            if (!isCrawlerMirrored)
            {
                crawler.transform.position = crawlerWaitingPosition;
                crawler.transform.rotation = Quaternion.Euler(0, 90, 0);

                StartCoroutine(MoveCrawlerTowardsBalcony());
                MusicManager.Instance.PlayCrawlerMusic(true);
            }
            else
            {
                crawler.gameObject.SetActive(false); // If mirrored then dont spawn again
            }
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // The key is read back in LoadState, and a missing key counts as not mirrored.
        currentState.Add("CrawlerMirrored", crawler.IsMirrored);
        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // The flag is true only when the key exists and holds true.
            isCrawlerMirrored = savedState.ContainsKey("CrawlerMirrored") && (bool)savedState["CrawlerMirrored"];
            firstVisitOnScene = false;

            // This copies the saved mirrored flag onto the crawler, so the next save writes it
            // again.
            if (isCrawlerMirrored && crawler != null)
            {
                crawler.IsMirrored = true;
            }
        }
        else
        {
            firstVisitOnScene = true;
        }
    }

    public override void PlayerSelectedItemChanged()
    {
        // The attack fires each time the selection changes to the mirror, but only while the
        // crawler exists and is alive.
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) && crawler != null && crawler.IsAlive)
        {
            Player.Instance.DoCrawlerMirrorAttack();
        }
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
    }

    /// <summary>
    /// User control stays disabled for the whole cutscene. The waits total 12.3 s (2 + 2.5 + 0.5 +
    /// 1.5 + 3 + 2.8) before control is restored.
    /// </summary>
    private IEnumerator SpawnCrawler()
    {
        MusicManager.Instance.PlayCrawlerMusic(true);

        DisableCamViewColliders();

        GameManager.Instance.DisableUserControl();

        Player.Instance.SetStand();

        crawler.PlayFromMirrorAudioEffect(1f);
        yield return new WaitForSeconds(2f);
        Player.Instance.FireAnimatorTrigger("NerviousLookOver");

        LeanTween.rotateY(Player.Instance.gameObject, -90, 3f);

        yield return new WaitForSeconds(2.5f);

        // The turn, the drop and the scale-up run at the same time as tweens, while the coroutine
        // continues.
        LeanTween.rotateY(crawler.gameObject, 88f, 0.7f);
        
        LeanTween.moveY(crawler.gameObject, -2.33f, 0.7f);

        LeanTween.scale(crawler.gameObject, new Vector3(7.7f, 7.7f, 7.7f), 2.0f);

        yield return new WaitForSeconds(0.5f);

        crawler.SetToForward();
        crawler.SetSpeed(1.0f);

        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(3f);
        // After about 5 s of walking, the crawler stops and attacks.
        crawler.SetSpeed(0f);
        crawler.SetAnimationTrigger("Attack");
        crawler.PlayCrawlerScreamAudioEffect(1f);
        yield return new WaitForSeconds(2.8f);

        // The cutscene ends by hiding the crawler mesh and the cross before control comes back.
        crawlerMesh.SetActive(false);
        cross.SetActive(false);
        GameManager.Instance.EnableUserControl();
    }

    /// <summary>
    /// The crawler walks forward at speed 1 for 5.5 s, then stops.
    /// </summary>
    private IEnumerator MoveCrawlerTowardsBalcony()
    {
        crawler.SetToForward();
        crawler.SetSpeed(1.0f);
        yield return new WaitForSeconds(5.5f);
        crawler.SetSpeed(0f);
    }
}
