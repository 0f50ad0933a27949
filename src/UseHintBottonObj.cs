/*
 * Hint button in the game scene. With no hints owned, it opens the hint shop. Otherwise, while
 * GameField has unused hints, each tap shows or hides the hint. While a hint is shown, the button
 * keeps its pressed sprite.
 */
using UnityEngine;

public class UseHintBottonObj : MonoBehaviour {

	SoundScript _soundScript;
	GameField _gameField;

	SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
	}

	// Use this for initialization
	void Start () {
		// Expects a GameField component on the object named MainScene.
		_gameField = GameObject.Find("MainScene").GetComponent<GameField>();
		_soundScript = SoundScript.GetInstance();
	}

	void OnMouseDown()
	{
		Utils.ChangeSprite(spriteRenderer, LevelsSpritesEnum.hint_button_e);
		_soundScript.Play("click");
	}
	
	void OnMouseUp()
	{
		if(!Utils.CheckHitThisCollider(this)) return;
		// This is checked before GameField, so a player with no hints always goes to the shop.
		if (!ShopManager.HaveAnyHints)
		{
            SceneChange.FromGameToPurchaseHints();
            Utils.ChangeSprite(spriteRenderer, LevelsSpritesEnum.hint_button);
            return;
		}
		if (_gameField.HasUnusedHints())
        {
			// ShowHint receives a callback that restores the normal sprite, so the pressed look
			// lasts until GameField calls it.
			if (!_gameField.HintShown)
                _gameField.ShowHint(Utils.GetComponentChecked<BoxCollider2D>(this), () => { Utils.ChangeSprite(spriteRenderer, LevelsSpritesEnum.hint_button); });
			else
			{
				_gameField.HideHint();
				Utils.ChangeSprite(spriteRenderer, LevelsSpritesEnum.hint_button);
			}
		}
		else
		{
            Utils.ChangeSprite(spriteRenderer, LevelsSpritesEnum.hint_button);
		}
	}
}
