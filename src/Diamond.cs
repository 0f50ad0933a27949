/*
 * Marks whether one level of a chapter is completed. Setting Active swaps between a plain and a
 * red sprite, and setting Hide turns the renderer off.
 */
using UnityEngine;
using Assets.Scripts.Common;

public class Diamond : MonoBehaviour, IDiamond
{
    SpriteRenderer spriteRenderer;

    public int LevelNum;
    bool _active, _hide;


    public int LevelNumber
    {
        get { return LevelNum; }
        set { LevelNum = value; }
    }

    public bool Active
    {
        get { return _active; }
        // The sprite pair is chosen from LevelNum at the moment of assignment, so LevelNum must
        // already be set. For example, LevelNum 20 with true gives mainmenu_diamond2_red.
        set
        {
            _active = value;
            if (LevelNum < 20)
            {
                Utils.ChangeSprite(spriteRenderer, value ? MainMenuSpritesEnum.mainmenu_diamond_red : MainMenuSpritesEnum.mainmenu_diamond);
            }
            else 
            {
                Utils.ChangeSprite(spriteRenderer, value ? MainMenuSpritesEnum.mainmenu_diamond2_red : MainMenuSpritesEnum.mainmenu_diamond2);
            }
        }
    }

    public bool Hide
    {
        get { return _hide; }
        set 
        {
            _hide = value;
            spriteRenderer.enabled = !value;
        }
    }

	void Awake ()
	{
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        // Every diamond starts in the plain sprite until its chapter button marks it.
        Active = false;
	}

	void Update ()
	{

	}
}
