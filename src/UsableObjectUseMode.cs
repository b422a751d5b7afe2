/// <summary>
/// Ways to use an object: normal, torch fire, high, low, or without animation.
/// </summary>
public enum UsableObjectUseMode
{
    NormalUse,
    TorchFire,
    High,
    Low,
    NoAnimUse
}
