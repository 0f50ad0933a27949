/*
 * Sprite set for PurchaseItemsSpritesEnum values, with its behavior inherited from Sprites.
 */
using UnityEngine;

public class PurchaseItemsSprites : Sprites<PurchaseItemsSpritesEnum> {
}
