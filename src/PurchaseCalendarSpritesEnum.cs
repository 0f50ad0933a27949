/// <summary>
/// Sprite names for PurchaseCalendarSprites; each member names a SpriteEx entry.
/// </summary>
public enum PurchaseCalendarSpritesEnum
{
    donate_button_archive,
    donate_button_archive_dis,
    donate_button_archive_e
}
