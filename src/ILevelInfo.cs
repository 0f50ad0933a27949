/// <summary>
/// A level button that the level menu fills in from the chapter's levels.
/// </summary>
public interface ILevelInfo
{
    int LevelNumber { get; }
    LevelState State { get; set; }
    int LevelCrystalCount { get; set; }
}
