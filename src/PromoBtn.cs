/*
 * Settings-menu button that shows its pressed sprite and clicks on press. On release it restores
 * the normal sprite and opens the promo scene if the release is over its collider.
 */
using UnityEngine;
using Assets.Scripts.DayLevelsManagerNS;

public class PromoBtn : MonoBehaviour {

	SoundScript _soundScript;
	SpriteRenderer spriteRenderer;

	public Sprite NormalBtn;
	public Sprite PressedBtn;

    void Start()
    {
        _soundScript = SoundScript.GetInstance();
    }
	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
		spriteRenderer.sprite = NormalBtn;
		// Activates this object and all of its children.
		gameObject.SetActiveRecursively(true);
	}

	void OnMouseDown()
	{
		spriteRenderer.sprite = PressedBtn;
		_soundScript.Play("click");
	}
	
	void OnMouseUp()
	{
		spriteRenderer.sprite = NormalBtn;
		if(!Utils.CheckHitThisCollider(this)) return;
        SceneChange.FromSettingMenuToPromo();
	}
}
