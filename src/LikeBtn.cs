using UnityEngine;

/// <summary>
/// Like button whose pressed sprite flips on every tap released over it, with the like panel.
/// </summary>
public class LikeBtn : MonoBehaviour
{
	private SoundScript _soundScript;
	bool pressed = false;

	void Start()
	{
		_soundScript = SoundScript.GetInstance();
	}

	SpriteRenderer spriteRenderer;
	void Awake()
	{
		spriteRenderer = this.GetComponentChecked<SpriteRenderer>();
	}

	void OnMouseDown()
	{
		_soundScript.Play("click");
	}

	void OnMouseUp()
	{
		if (!this.CheckHitThisCollider()) return;
		pressed = !pressed;
		spriteRenderer.ChangeSprite<LikeSpritesEnum>(pressed ? LikeSpritesEnum.like_button_p : LikeSpritesEnum.like_button);
		SceneChange.ShowOrHideLike();
	}
}
