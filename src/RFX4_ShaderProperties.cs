/// <summary>
/// Color and numeric shader property names, spelled with their leading underscores.
/// </summary>
public enum RFX4_ShaderProperties
{
    _TintColor,
    _Cutoff,
    _Color,
    _EmissionColor,
    _MaskPow,
    _Cutout,
    _Speed,
    _BumpAmt
}
