/*
 * Fades a Light from the intensity it had at Start to a target. StartSmooth records the time, and
 * Update lerps with t = elapsed / smoothSpeed, so speed 2 reaches halfway after 1 second and holds
 * the target from 2 seconds on.
 */
using UnityEngine;

public class SmoothLight : MonoBehaviour 
{
	public float currentIntesity;
	public float smoothTarget;
	public float smoothSpeed;

	private Light light;
	
	private bool shouldSmooth;

	private float smoothStartTime;
	
	private void Start () 
	{
		light = gameObject.GetComponent<Light>();

		currentIntesity = light.intensity;

	}
	
	private void Update () 
	{
		if (shouldSmooth)
		{
			light.intensity = Mathf.Lerp(currentIntesity, smoothTarget, (Time.time - smoothStartTime) / smoothSpeed);
		}
	}
	
	public void StartSmooth(float targetIntensity, float speed)
	{
		smoothTarget = targetIntensity;
		smoothSpeed = speed;
		smoothStartTime = Time.time;
		shouldSmooth = true;
	}
}
