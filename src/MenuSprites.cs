/*
 * Closes the generic Sprites base over MenuSpritesEnum without adding members.
 */
using UnityEngine;

public class MenuSprites : Sprites<MenuSpritesEnum>
{
}
