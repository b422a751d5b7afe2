/*
 * Drives a menu character: StartNormalMode loops forever, waiting idleAnimDuration, triggering
 * EquipTorchQuick, waiting torchAnimDuration and triggering Idle, while Torch flips the torch
 * object's active state.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_Padre : MonoBehaviour
{
    public float idleAnimDuration;
    public float torchAnimDuration;
    public GameObject torch;
    public Animator animator;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Each call starts another endless loop that runs beside any earlier one.
    /// </summary>
    public void StartNormalMode()
    {
        StartCoroutine(TorchAnim());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator TorchAnim()
    {
        while (true)
        {
            yield return new WaitForSeconds(idleAnimDuration);
            animator.SetTrigger("EquipTorchQuick");
            yield return new WaitForSeconds(torchAnimDuration);
            animator.SetTrigger("Idle");
        }


    }

    public void Torch()
    {
        if(torch.activeSelf)
        {
            torch.SetActive(false);
        }
        else
        {
            torch.SetActive(true);
        }
    }
}
