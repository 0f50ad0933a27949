/*
 * Sprite set for the like button, keyed by LikeSpritesEnum.
 */
using UnityEngine;

public class LikeSprites : Sprites<LikeSpritesEnum>
{
}
