/*
 * Pulses a usable cross's glow while GameState.CanDoRedemption holds and the player is alive, and
 * otherwise marks it Deactivated with a black glow.
 */
using UnityEngine;

public class RedemptionCross : UsableObject
{
    public SIG_GlowMask_For_Renderer crossGlowRenderer;
    private float time;
    private float startTime;
    public AnimationCurve pulsingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 0.5f);
    public float pulsingTime = 1f;

    public override void Awake()
    {
        base.Awake();
        startTime = Time.time;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        if (GameState.CanDoRedemption() && Player.Instance != null && Player.Instance.IsAlive)
        {
            this.Deactivated = false;
            time = Time.time - startTime;
            // A sawtooth: elapsed time restarts after pulsingTime. With the default eased curve
            // from 0 to 0.5, the grey rises from 0 through 0.25 at half time to 0.5, then drops
            // back.
            float alpha = pulsingCurve.Evaluate(time / pulsingTime);
            crossGlowRenderer.glowMasks[0].glowTint = new Color(alpha, alpha, alpha);
            if(time > pulsingTime)
            {
                startTime = Time.time;
            }
        }
        else
        {
            this.Deactivated = true;
            crossGlowRenderer.glowMasks[0].glowTint = new Color(0f, 0f, 0f);
        }
    }
}
