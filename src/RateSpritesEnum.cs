/// <summary>
/// Sprite names for RateSprites; each member names a SpriteEx entry.
/// </summary>
public enum RateSpritesEnum
{
    no_button,
    no_button_e,
    yes_button,
    yes_button_e
}
