/*
 * Each frame, this places the probe at the camera position mirrored across y = 0 and re-renders
 * it; a camera at y 3 puts the probe at y -3.
 */
using UnityEngine;

public class RFX4_RealtimeReflection : MonoBehaviour
{
    private ReflectionProbe probe;
    private Transform camT;

    void Awake()
    {
        probe = GetComponent<ReflectionProbe>();
        camT = Camera.main.transform;
    }


    void Update()
    {
        Vector3 p = camT.position;
        probe.transform.position = new Vector3(p.x, p.y*-1, p.z);
        probe.RenderProbe();
    }
}
