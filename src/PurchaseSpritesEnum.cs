/// <summary>
/// Sprite names for PurchaseSprites; each member names a SpriteEx entry.
/// </summary>
public enum PurchaseSpritesEnum
{
    donate_button,
    donate_button_20,
    donate_button_20dis,
    donate_button_20e,
    donate_button_50,
    donate_button_50dis,
    donate_button_50e,
    donate_button_e,
    donate_button_inf,
    donate_button_infdis,
    donate_button_infe,
    restore_button,
    restore_button_e
}
