/// <summary>
/// Where a sprite is attached on the field. None (the default) places it by its cell; the others
/// attach it to a screen edge.
/// </summary>
public enum SpriteAlign
{
    None,
    Left,
    Right,
    Top,
    Bottom
}
