/// <summary>
/// Sprite names for LevelsSprites; each member names a SpriteEx entry.
/// </summary>
public enum LevelsSpritesEnum
{
    hint_button,
    hint_button_e
}
