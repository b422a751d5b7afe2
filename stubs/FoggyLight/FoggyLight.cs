// Stand-in for the FoggyLight package: the foggy halo of a point light. It keeps its settings and
// hands them to the material of the halo's Renderer (if the object has one) every frame, or at once
// through UpdateManually.
using UnityEngine;

public class FoggyLight : MonoBehaviour {
    public float PointLightIntensity = 1f;

    void Update() {
        UpdateManually();
    }

    public void UpdateManually() {
        Renderer halo = GetComponent<Renderer>();
        if (halo != null && halo.material != null) halo.material.SetFloat("_PointLightIntensity", PointLightIntensity);
    }
}
