/*
 * Closes the generic Sprites base over LevelsSpritesEnum and adds no members of its own.
 */
using UnityEngine;

public  class LevelsSprites : Sprites<LevelsSpritesEnum>
{
    
}
