/*
 * Leaderboard button whose sprite follows the sign-in state every frame: normal when signed in,
 * disabled otherwise. A release over it shows the main leaderboard. If the player is not signed
 * in, it signs in first and, on success, posts LevelsManager.Instance.Points before showing the
 * leaderboard.
 */
using UnityEngine;
using Assets.Scripts.Common;

public class SocialGameLeaderboardBtn : MonoBehaviour {
	
	private SoundScript _soundScript;
	
	private SpriteRenderer spriteRenderer;
	
	public Sprite NormalBtn;
	public Sprite PressedBtn;
	public Sprite DisableBtn;
	
	/// <summary>
	/// True between press and release, so Update does not overwrite the pressed sprite.
	/// </summary>
	bool _bPressed;
	// Use this for initialization
	void Start () {
		_soundScript = SoundScript.GetInstance();
	}
	
	/// <summary>
	/// Runs before Start, so the sprite matches the sign-in state from the first frame.
	/// </summary>
	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
		UpdateSpite();
	}
	
	void UpdateSpite()
	{
		if (SocialGameManager.DefaultManager.isSignedIn)
			SetSprite(NormalBtn);
		else
			SetSprite(DisableBtn);		
	}
	
	void SetSprite ( Sprite sprite )
	{
		// Assigns only when the sprite changes, because Update reaches this every frame.
		if (spriteRenderer.sprite != sprite)
		{
			spriteRenderer.sprite = sprite;
		}		
	}
	
	void OnMouseDown()
	{
		
		SetSprite(PressedBtn);
		this._bPressed = true;
		
		_soundScript.Play("click");
	}
	
    void OnMouseUp()
    {
		_bPressed = false;
		
		UpdateSpite();
		
		if(!Utils.CheckHitThisCollider(this))
			return;
		
		if (!SocialGameManager.DefaultManager.isSignedIn)
			SocialGameManager.DefaultManager.SignIn((bool success) =>
			{     
				// A failed sign-in shows nothing.
				if (success)
				{
					SocialGameManager.DefaultManager.PostMainLeaderboard(LevelsManager.Instance.Points);
					SocialGameManager.DefaultManager.ShowMainLeaderboard();
				}
			});
		else
		{
			SocialGameManager.DefaultManager.ShowMainLeaderboard();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!_bPressed)
			UpdateSpite();
	}
}
