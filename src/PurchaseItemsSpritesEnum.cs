/// <summary>
/// Sprite names for PurchaseItemsSprites; each member names a SpriteEx entry.
/// </summary>
public enum PurchaseItemsSpritesEnum
{
    donate_all_button,
    donate_all_button_dis,
    donate_all_button_e,
    donate_button,
    donate_button_dis,
    donate_button_e
}
