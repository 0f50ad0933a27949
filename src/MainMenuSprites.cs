/*
 * Specializes the generic Sprites base class for MainMenuSpritesEnum and adds no members.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class MainMenuSprites : Sprites<MainMenuSpritesEnum>
{
}
