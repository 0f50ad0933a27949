/*
 * Tappable hint region on the game field. While pressed it shows the sprite of its "Selected"
 * child. A completed tap asks GameField to show the hint for this object, passing areaMatrix.
 */
using UnityEngine;

public class SelectHintArea : MonoBehaviour {

	SpriteRenderer spriteRenderer;

	Sprite defaultSprite;
	Sprite selectedSprite;

	SoundScript _soundScript;
	public GameField mainScript;


	/// <summary>
	/// Filled in from outside and passed to ShowHint unchanged.
	/// </summary>
	public int[,]  areaMatrix;


	// Use this for initialization
	void Start () {
		_soundScript = SoundScript.GetInstance();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
		defaultSprite  = spriteRenderer.sprite;

		var selectedRenderer = Utils.GetComponentInChildChecked<SpriteRenderer>(this, "Selected");
        // If there is no selected sprite, a press keeps the default look.
        if (selectedRenderer != null)
        {
		    selectedSprite = selectedRenderer.sprite;
        }
	}

	void OnMouseDown()
	{
        if (selectedSprite != null)
        {
		    spriteRenderer.sprite = selectedSprite;
        }
		_soundScript.Play("click");
	}

	void OnMouseUp()
	{
		spriteRenderer.sprite = defaultSprite;
	}

	/// <summary>
	/// Reacts only to a completed tap, not to a bare release.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if(!Utils.CheckHitThisCollider(this)) return;

		mainScript.ShowHint(gameObject, areaMatrix);
	}
}
