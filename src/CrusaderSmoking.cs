/*
 * Times a smoking sequence from state entry. The scene's cigar flame is on only while the timer
 * lies strictly between the start and end flame times. The smoke effect plays once, when the timer
 * passes the flush time, and after that updates change nothing.
 */
using UnityEngine;

public class CrusaderSmoking : StateMachineBehaviour
{
	public float timeToFlushSmoke;
	public float timeToStartCigarFlame;
	public float timeToEndCigarFlame;
	
	private float timer;
	private bool smokeIsDone;
	
	private Balcony sceneManager;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (sceneManager == null)
		{
			sceneManager = FindObjectOfType<Balcony>();
		}
		
		timer = 0;
		smokeIsDone = false;
	}
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!smokeIsDone)
		{
			timer += Time.deltaTime;
			
			if (timer > timeToStartCigarFlame && timer < timeToEndCigarFlame)
			{
				sceneManager.cigarFlame.SetActive (true);
			}
			else
			{
				sceneManager.cigarFlame.SetActive (false);
			}
			
			if (timer > timeToFlushSmoke)
			{
				sceneManager.crusaderSmoke.Play ();
				
				smokeIsDone = true;
			}
		}
	}
	
}
