// Stand-in for the RFX4 effects package's particle trail: keeps the target the trail is drawn toward.
using UnityEngine;

public class RFX4_ParticleTrail : MonoBehaviour {
    public GameObject Target;
}
