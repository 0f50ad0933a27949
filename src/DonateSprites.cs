/*
 * Sprite set for the donate button, keyed by DonateSpritesEnum.
 */
using UnityEngine;

public class DonateSprites : Sprites<DonateSpritesEnum>
{
}
