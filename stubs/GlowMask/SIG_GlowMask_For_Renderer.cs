// Stand-in for the SIG glow-mask package's renderer glow: one glow mask (with its tint) per material of
// the Renderer on the same object. UpdateMaskInfo brings the mask list in line with the renderer's
// materials, keeping the masks already there.
using System;
using UnityEngine;

[Serializable]
public class SIG_GlowMask {
    public Color glowTint = Color.white;
}

public class SIG_GlowMask_For_Renderer : MonoBehaviour {
    public SIG_GlowMask[] glowMasks = { new SIG_GlowMask() };

    void Awake() {
        UpdateMaskInfo();
    }

    public void UpdateMaskInfo() {
        Renderer target = GetComponent<Renderer>();
        int count = target != null ? Math.Max(1, target.materials.Length) : Math.Max(1, glowMasks.Length);
        if (count == glowMasks.Length) return;
        var masks = new SIG_GlowMask[count];
        for (int i = 0; i < count; i++) masks[i] = i < glowMasks.Length ? glowMasks[i] : new SIG_GlowMask();
        glowMasks = masks;
    }
}
