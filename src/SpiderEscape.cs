/*
 * Makes a spider fall under gravity, land on the navmesh, and flee once the player holds a torch.
 * The agent first walks to the start of a randomly chosen escape path, then a LeanTween bezier
 * tween carries it along that path for four seconds. After that the spider is killed and its mesh
 * hidden. This death triggers no kill voice phrase, no punisher achievement and no death
 * particles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class SpiderEscape : MonoBehaviour
{
    private bool isEscaping = false;
    private bool escapeStarted = false;
    private bool grounded = false;
    private Spider spider = null;

    private Transform firstPointInPath;
    private Rigidbody rb;

    /// <summary>
    /// Component Awake method
    /// </summary>
    public void Awake()
    {
        spider = gameObject.GetComponent<Spider>();
        rb = gameObject.GetComponent<Rigidbody>();
    }

    public void Start()
    {
        escapeStarted = false;
        rb.isKinematic = false;
        rb.useGravity = true;
        spider.ShouldPlayKillVoicePhrase = false;
        spider.IsTriggeringPunisherAchievement = false;
        Destroy(spider.dieParticleEffect);
    }

    public void Update()
    {
        // StartEscape sets escapeStarted before its first yield, so the escape begins only once
        // even though this check runs every frame.
        if (!escapeStarted && Player.Instance.ItemInHand == ItemCode.Torch && IsSpiderPreparedForEscape())
        {
            StartCoroutine(StartEscape(PreparedPath(RandomEscapePath())));
        }
    }

    private bool IsSpiderPreparedForEscape()
    {
        if (gameObject != null && spider.Agent.isOnNavMesh && grounded)
        {
            return true;
        }

        return false;
    }

    private void FixedUpdate()
    {
        // The 0.8-unit downward ray decides landing; once it hits, movement is handed from physics
        // to the NavMeshAgent, which the escape check requires.
        grounded = Physics.Raycast(gameObject.transform.position, Vector3.down, 0.8f);

        if (grounded)
        {
            rb.useGravity = false;
            rb.isKinematic = true;
            gameObject.GetComponent<NavMeshAgent>().enabled = true;
        }
    }

    private IEnumerator StartEscape(LTBezierPath ltPath)
    {
        escapeStarted = true;
        Debug.Log("StartEscape");
        spider.StopMeleeAttackPlayer();
        spider.IgnorePlayer = true;
        spider.Agent.stoppingDistance = 0.1f;
        spider.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        spider.Agent.speed = 5; // Change spider move speed to max speed
        spider.Agent.ResetPath();
        spider.Agent.SetDestination(firstPointInPath.transform.position);

        isEscaping = false;

        if (spider.Agent != null)
        {
            // Fallback timer: EscapeFinished runs after 12 seconds even if the spider has not
            // reached the path or finished the tween.
            Invoke("EscapeFinished", 12f);
        }

        // Waits until the agent is within 1.5 units of the first path point, or is no longer on
        // the navmesh.
        while (spider.Agent.isOnNavMesh && Vector3.Distance(gameObject.transform.position, firstPointInPath.transform.position) > 1.5f)
        {
            yield return null;
        }

        LeanTween.move(gameObject, ltPath, 4)
            .setOrientToPath(true)
            .setDelay(0.1f)
            .setEase(LeanTweenType.easeInOutQuad)
            .setOnComplete(EscapeFinished);

        yield return null;
    }

    /// <summary>
    /// Picks random escape path
    /// </summary>
    private Transform[] RandomEscapePath()
    {
        var path = new Transform[0];

        if (Player.Instance.GetCurrentScene != null)
        {
            var scene = Player.Instance.GetCurrentScene as CorridorToCellar;


            // Random.Range with int bounds excludes the upper one, so each of the four paths is
            // picked with equal odds.
            switch (Random.Range(0, 4))
            {
                case 0:
                    path = scene.EscapePath1;
                    break;
                case 1:
                    path = scene.EscapePath2;
                    break;
                case 2:
                    path = scene.EscapePath3;
                    break;
                case 3:
                    path = scene.EscapePath4;
                    break;
            }

            // Kept for the agent's walk in StartEscape, which reads it only after this method has
            // run as part of building its argument.
            firstPointInPath = path[0];

            return path;
        }

        return null;
    }

    /// <summary>
    /// Prepares path where spider moves
    /// </summary>
    /// <param name="path">Predefined paths</param>
    /// <returns>Array of paths</returns>
    private LTBezierPath PreparedPath(Transform[] path = null)
    {
        isEscaping = true;

        // The path needs at least four transforms; they form one bezier segment passed in the
        // order 0, 3, 2, 1, so path[0] is where the tween starts.
        LTBezierPath ltPath = new LTBezierPath(new Vector3[]{
                path[0].transform.position,
                path[3].transform.position,
                path[2].transform.position,
                path[1].transform.position
        });
        return ltPath;
    }

    /// <summary>
    /// Invokes spiders death state
    /// </summary>
    private void EscapeFinished()
    {
        // The spider dies at its own position, and then its skinned mesh is hidden so it vanishes.
        spider.Die(transform.position);
        spider.mesh.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }
}
