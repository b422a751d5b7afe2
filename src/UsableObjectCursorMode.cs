/// <summary>
/// Rules for choosing inspect or use: always, by selected item, or trigger.
/// </summary>
public enum UsableObjectCursorMode
{
    AlwaysInspect,
    AlwaysUse,
    UseWhenSelectedItemEquals,
    UseBySpecificTrigger
}
