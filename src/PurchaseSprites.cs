/*
 * Sprite set for PurchaseSpritesEnum values, with its behavior inherited from Sprites.
 */
using UnityEngine;

public class PurchaseSprites : Sprites<PurchaseSpritesEnum> {
}
