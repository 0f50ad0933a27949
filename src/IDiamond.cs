/// <summary>
/// Level marker on a chapter button, keyed by its level number (counted from 1).
/// </summary>
public interface IDiamond
{
    int LevelNumber { get; }
    bool Active { get; set; }
    bool Hide { get; set; }
}
