/// <summary>
/// State of a level button in the level menu.
/// </summary>
public enum LevelState
{
    Locked,
    Avaible,
    Passed
}
