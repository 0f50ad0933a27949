/*
 * Shows the pressed donate sprite and plays a click while held, then on release restores the
 * normal sprite and opens the purchase scene only if the release lands on this button's collider.
 */
using UnityEngine;

public class DonateBtn : MonoBehaviour
{
	private SoundScript _soundScript;
	private SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = this.GetComponentChecked<SpriteRenderer>();
		_soundScript = SoundScript.GetInstance();
	}

	void OnMouseDown()
	{
		spriteRenderer.ChangeSprite<DonateSpritesEnum>(DonateSpritesEnum.donate_button_e);
		_soundScript.Play("click");
	}

	void OnMouseUp()
	{
		spriteRenderer.ChangeSprite<DonateSpritesEnum>(DonateSpritesEnum.donate_button);
		if (!this.CheckHitThisCollider()) return;
		SceneChange.FromSomeSceneToPurchase();
	}
}
