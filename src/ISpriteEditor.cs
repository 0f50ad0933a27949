/// <summary>
/// Editing hooks of a named sprite set.
/// </summary>
public interface ISpriteEditor
{
    /// <summary>Adds an entry for every name that has none.</summary>
    void RefreshSpritesArr();
    /// <summary>True when every name has an entry with a sprite.</summary>
    bool CheckAllEnumValuesInArrayExistence();
}
