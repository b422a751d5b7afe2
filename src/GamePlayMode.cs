/// <summary>
/// Six modes the game can be in, from play to paused.
/// </summary>
public enum GamePlayMode
{
    InGame,
    Inventory,
    GameOver,
    Loading,
    Puzzle,
    Paused
}
