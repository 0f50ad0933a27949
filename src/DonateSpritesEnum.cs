/// <summary>
/// Sprite names for DonateSprites; each member names a SpriteEx entry.
/// </summary>
public enum DonateSpritesEnum
{
    donate_button,
    donate_button_e
}
