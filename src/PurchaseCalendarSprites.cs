/*
 * Closes the generic Sprites base over PurchaseCalendarSpritesEnum without adding members.
 */
using UnityEngine;

public class PurchaseCalendarSprites : Sprites<PurchaseCalendarSpritesEnum>
{
}
