using UnityEngine;

/// <summary>
/// Like button whose pressed sprite flips on every press, not only while held.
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
		pressed = !pressed;
		spriteRenderer.ChangeSprite<LikeSpritesEnum>(pressed ? LikeSpritesEnum.like_button_p : LikeSpritesEnum.like_button);
	}

	void OnMouseUp()
	{
		if (!this.CheckHitThisCollider()) return;
		// Runs only when the release is inside this collider, but the sprite has already been
		// toggled.
		SceneChange.ShowOrHideLike();
	}
}
