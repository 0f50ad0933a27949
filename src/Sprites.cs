using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of sprites named after the members of TEnum. Utils.ChangeSprite finds the set for an
/// enum type and takes the sprite whose SpriteName is the member's name.
/// </summary>
public class Sprites<TEnum> : SpritesHolder where TEnum : struct {
    public SpriteEx[] sprites = new SpriteEx[0];

    /// <summary>
    /// The entry named after the member, or null when there is none.
    /// </summary>
    public SpriteEx GetSpriteEx(TEnum value) {
        string spriteName = value.ToString();
        if (sprites == null)
            return null;
        foreach (var spriteEx in sprites) {
            if (spriteEx != null && spriteEx.SpriteName == spriteName)
                return spriteEx;
        }
        return null;
    }

    /// <summary>
    /// The sprite for the member, or null when it has no entry or the entry has no sprite.
    /// </summary>
    public Sprite GetSprite(TEnum value) {
        var spriteEx = GetSpriteEx(value);
        return spriteEx == null ? null : spriteEx.Sprite;
    }

    /// <summary>
    /// Keeps the existing entries and adds an empty one for each member that has none.
    /// </summary>
    public override void RefreshSpritesArr() {
        var list = new List<SpriteEx>();
        if (sprites != null) {
            foreach (var spriteEx in sprites) {
                if (spriteEx != null)
                    list.Add(spriteEx);
            }
        }
        foreach (var memberName in Enum.GetNames(typeof(TEnum))) {
            if (!list.Exists(s => s.SpriteName == memberName))
                list.Add(new SpriteEx(memberName, null));
        }
        sprites = list.ToArray();
    }

    public override bool CheckAllEnumValuesInArrayExistence() {
        foreach (TEnum value in Enum.GetValues(typeof(TEnum))) {
            if (GetSprite(value) == null)
                return false;
        }
        return true;
    }
}
