/*
 * Keeps a Damnation reference for the Inspector; Start and Update are empty.
 */
using UnityEngine;

public class DamnationCanvas : MonoBehaviour
{
    public Damnation damnation;

    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
