using System.Linq;
using UnityEngine;

/// <summary>
/// A set of sprites named after the members of TEnum. Utils.ChangeSprite finds the set for an
/// enum type and takes the sprite whose SpriteName is the member's name.
/// </summary>
public class Sprites<TEnum> : SpritesHolder where TEnum : struct {
    public SpriteEx[] sprites = new SpriteEx[0];

    /// <summary>
    /// The sprite for the member, or null when it has no entry or the entry has no sprite.
    /// </summary>
    public Sprite GetSprite(TEnum value) {
        var spriteEx = sprites.FirstOrDefault(s => s != null && s.SpriteName == value.ToString());
        return spriteEx == null ? null : spriteEx.Sprite;
    }
}
