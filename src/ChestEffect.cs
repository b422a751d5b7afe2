/*
 * On start, one coroutine plays a fixed timeline of activations for two chests and two effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestEffect : MonoBehaviour
{
    public GameObject chest;
    public GameObject chest2;
    public GameObject effect;
    public GameObject effect2;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Effect());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Effect()
    {
        yield return new WaitForSeconds(9f);
        effect.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        chest.SetActive(false);
        // The delays add up, so chest2 appears about 18.8 s after Start and effect2 about 19.8 s
        // after Start.
        yield return new WaitForSeconds(9.5f);
        chest2.SetActive(true);
        yield return new WaitForSeconds(1f);
        effect2.SetActive(true);
        yield return null;
    }
}
