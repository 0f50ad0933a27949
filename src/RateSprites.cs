/*
 * Sprite set for RateSpritesEnum values, with its behavior inherited from Sprites.
 */
using UnityEngine;

public class RateSprites : Sprites<RateSpritesEnum> {
}
