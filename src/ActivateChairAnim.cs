/*
 * Holding Num Lock disables the player's NavMeshAgent, turns the player to yaw 90 over 1.5 s and
 * fires its "Chair" trigger; StartChair fires the chair animator's "Start" trigger.
 */
using UnityEngine;
using UnityEngine.AI;


public class ActivateChairAnim : MonoBehaviour
{
    public Animator chairAnimator;
    public Animator playerAnimator;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // GetKey is true on every frame the key is held, so these steps repeat each frame.
        if (Input.GetKey(KeyCode.Numlock))
        {
            playerAnimator.gameObject.GetComponent<NavMeshAgent>().enabled = false;
            LeanTween.rotateY(playerAnimator.gameObject, 90, 1.5f);
            playerAnimator.SetTrigger("Chair");
        }
    }

    public void StartChair()
    {
        chairAnimator.SetTrigger("Start");
    }
}
