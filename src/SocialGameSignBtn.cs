/*
 * Sign-in toggle whose sprite shows whether the player is signed in, refreshed every frame except
 * while pressed. A release over it signs out when signed in. Otherwise it signs in, and its
 * callback posts LevelsManager.Instance.Points to the main leaderboard.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class SocialGameSignBtn : MonoBehaviour {
	
	private SoundScript _soundScript;

	private SpriteRenderer spriteRenderer;

	public Sprite SignedBtn;
	public Sprite UnsignedBtn;
	public Sprite PressedBtn;
	
	bool _bPressed;
	
	// Use this for initialization
	void Start () {
		_soundScript = SoundScript.GetInstance();
	}
	
	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
		UpdateSpite();
	}
	
	void UpdateSpite()
	{
		if (SocialGameManager.DefaultManager.isSignedIn)
			SetSprite(SignedBtn);
		else
			SetSprite(UnsignedBtn);		
	}
	
	void SetSprite ( Sprite sprite )
	{
		// Skips the assignment when the sprite is already shown, because Update reaches this every
		// frame.
		if (spriteRenderer.sprite != sprite)
		{
			spriteRenderer.sprite = sprite;
		}		
	}
	
	void OnMouseDown()
	{
		// Set before the sprite swap, so Update leaves the pressed sprite alone until release.
		this._bPressed = true;
		
		SetSprite(PressedBtn);
		
		_soundScript.Play("click");
	}
	
    void OnMouseUp()
    {
		_bPressed = false;
		
		UpdateSpite();
		
		// A release away from the button only restores the sprite.
		if(!Utils.CheckHitThisCollider(this))
			return;		
		
		if ( SocialGameManager.DefaultManager.isSignedIn )
			SocialGameManager.DefaultManager.SignOut();
		else		
			SocialGameManager.DefaultManager.SignIn((bool success) =>
			{     
				SocialGameManager.DefaultManager.PostMainLeaderboard(LevelsManager.Instance.Points);
			});
	}
	
	// Update is called once per frame
	void Update () {
		if (!_bPressed)
			UpdateSpite();
	}
}
