/// <summary>
/// Sprite names for MenuSprites; each member names a SpriteEx entry.
/// </summary>
public enum MenuSpritesEnum
{
    Button,
    ButtonCompleted,
    ButtonLocked,
    butt_compl_level_e,
    button_level_e
}
