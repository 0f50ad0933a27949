/// <summary>
/// Sprite names for LikeSprites; each member names a SpriteEx entry.
/// </summary>
public enum LikeSpritesEnum
{
    like_button,
    like_button_p
}
