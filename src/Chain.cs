/*
 * Drives a chain of linked objects whose last element is the base, which is moved to crawlerNeck
 * every frame. Awake fills the component arrays from chains. Each frame the end-to-end distance is
 * measured, and that distance later sets the particle limit. BreakChain hides part of the chain
 * and switches the particle limit to a fixed count. An optional point light is cloned and tweened
 * along the chain in a loop.
 */
using UnityEngine;

public class Chain : MonoBehaviour
{
    public GameObject[] chains;
    public Transform crawlerNeck;
    public float baseToAnchorDistance;
    public float maxDistance;
    public ParticleSystem[] particles;
    public SpringJoint[] chainJoints;
    public BoxCollider[] chainColliders;
    public bool shouldCreateLight;
    public float lightMoveDelay;
    Rigidbody chainBaseRb;
    bool chainBroke;

    GameObject markerLight;

    /// <summary>
    /// The three arrays are rebuilt here from chains, replacing any values set in the Inspector, so
    /// index i in each array refers to chains[i].
    /// </summary>
    private void Awake() {
        chainBaseRb = chains[chains.Length - 1].GetComponent<Rigidbody>();
        particles = new ParticleSystem[chains.Length];
        chainJoints = new SpringJoint[chains.Length];
        chainColliders = new BoxCollider[chains.Length];

        for (int i = 0; i < chains.Length; i++) {
            particles[i] = chains[i].GetComponent<ParticleSystem>();
            chainJoints[i] = chains[i].GetComponent<SpringJoint>();
            chainColliders[i] = chains[i].GetComponent<BoxCollider>();
        }
    }

    void Start() {
        maxDistance = Vector3.Distance(chains[0].transform.position, chains[chains.Length-1].transform.position);
        // A duration of 0 applies the 140-degree Y rotation at once.
        LeanTween.rotateY(chains [0], 140, 0);
        if (shouldCreateLight) {
            Invoke("InstantiateLightAndMove", lightMoveDelay);
        }
    }

    void Update() {
        if (crawlerNeck != null) {
            chainBaseRb.MovePosition(crawlerNeck.position);
        }

        baseToAnchorDistance = Vector3.Distance(chains[0].transform.position, chains[chains.Length-1].transform.position);

        // Each frame schedules another BoostParticles two seconds later, so the particle limit
        // trails the measured distance by that delay.
        Invoke("BoostParticles", 2);
        
    }

    public void BreakChain(int chainNumber, bool withCollision) {
        chainJoints[chainNumber].breakForce = 200;

        // Elements from chainNumber through the last are hidden, and that range includes the base
        // at the end of the array.
        for (int i = chainNumber; i < chains.Length; i++) {
            var obj = chains [i];
            obj.SetActive (false);
        }

        chainBroke = true;
        if (withCollision) {
            for (int i = 0; i < chains.Length; i++) {
                var obj = chainColliders [i];
                obj.enabled = true;
            }
        }
    }

    public void BoostParticles () {
        // With the chain intact, a distance of 3.4 rounds to 3 and gives 90 particles per system.
        // Once the chain is broken, each system gets 40.
        var num = Mathf.RoundToInt(baseToAnchorDistance);

        for (int i = 0; i < particles.Length; i++) {
            var particle = particles [i];

            if (!chainBroke) {
                particle.maxParticles = num * 30;
            } else {
                particle.maxParticles = 40;
            }
        }
    }

    /// <summary>
    /// Emission stops at once and resumes after delay seconds.
    /// </summary>
    public void EnableEmissionDelayed(float delay) {
        DisableParticles();
        Invoke("EnableParticles", delay);
    }

    void DisableParticles() {
        for (int i = 0; i < particles.Length; i++) {
            var particle = particles [i];
            particle.playOnAwake = false;
            particle.enableEmission = false;
            particle.Stop();
        }
    }

    void EnableParticles() {
        for (int i = 0; i < particles.Length; i++) {
            var particle = particles [i];
            particle.enableEmission = true;
            particle.Play();
        }
    }

    void InstantiateLightAndMove() {
        markerLight = new GameObject("Marker Light");
        Light light = markerLight.AddComponent<Light>();
        light.type = LightType.Point;
        light.range = 1;
        light.intensity = 8;
        markerLight.transform.parent = this.gameObject.transform;

        // The clone is what moves. It tweens from chains[0] to chains[10] over three seconds and
        // repeats, so chains needs at least eleven elements.
        GameObject instanceLight = Object.Instantiate(markerLight, chains[0].transform.position, Quaternion.identity);
        LeanTween.move(instanceLight, chains[10].transform.position, 3).setLoopClamp().setRepeat(-1);
    }

    /// <summary>
    /// Only the child template held in markerLight is destroyed; the moving clone is not kept in
    /// any field.
    /// </summary>
    public void DestroyMarkerLight() {
        Destroy(markerLight);
    }
}
