/// <summary>
/// Cursor states for each action, several paired with a separate Click variant.
/// </summary>
public enum CursorState
{
    Normal,
    Move,
    MoveClick,
    Attack,
    AttackClick,
    AttakPlusDefence,
    AttakPlusDefenceClick,
    Push,
    Use,
    UseClick,
    Aiming,
    Inspect,
    InspectClick,
    Unavailable
}
