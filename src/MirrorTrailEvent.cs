/*
 * Spawns a trail effect at this object after delay seconds, points its RFX4_ParticleTrail child at
 * the target object, and destroys the copy 4 seconds later.
 */
using UnityEngine;

public class MirrorTrailEvent : MonoBehaviour
{
	public GameObject mirrorTrailEffect;
	public GameObject mirrorTrailEffectTarget;
	public float delay;

	private void Start ()
	{

	}

	private void Update ()
	{
	
	}
	
	public void PlayMirrorTrailEffect()
	{
		Invoke("InstantiateMirrorTrail", delay);
	}
	
	private void InstantiateMirrorTrail()
	{
		GameObject mirrorTrailInstance = Instantiate(mirrorTrailEffect, this.gameObject.transform.position, Quaternion.identity);
		mirrorTrailInstance.GetComponentInChildren<RFX4_ParticleTrail>().Target = mirrorTrailEffectTarget;
		mirrorTrailInstance.SetActive(true);
		Destroy(mirrorTrailInstance, 4f);
	}
}
