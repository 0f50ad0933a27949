/*
 * SpriteEx is a serializable name-to-Sprite pair. SpritesHolder's virtual members do nothing by
 * default and report every enum value as present.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteEx
{
	public string SpriteName;
	public Sprite Sprite;

	public SpriteEx()
	{
		SpriteName = string.Empty;
		Sprite = null;
	}
	
	public SpriteEx(string spriteName, Sprite sprite)
	{
		SpriteName = spriteName;
		Sprite = sprite;
	}
}

public class SpritesHolder : MonoBehaviour, ISpriteEditor
{
    public virtual void RefreshSpritesArr() {}
    public virtual bool CheckAllEnumValuesInArrayExistence() {return true;}
}
