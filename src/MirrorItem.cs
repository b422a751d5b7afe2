/*
 * Holds references to two scene objects, a normal mirror and a portal mirror.
 */
using UnityEngine;

public class MirrorItem : MonoBehaviour
{
    public GameObject normalMirror;
    public GameObject portalMirror;
}
