/*
 * Level-selection button that shows a level's number, crystal count and lock state, and opens that
 * level when released over itself. Awake caches the child Crystal, CrystalCount and LevelLabel
 * objects and their GUIText components. Every property setter writes to these, so no setter may
 * run before Awake. LevelBtnsInitializer then sets State and LevelCrystalCount through ILevelInfo.
 * The mouse handlers swap the sprite and label color, and do nothing while the state is Locked.
 */
using Assets.Scripts.Common;
using System.Linq;
using UnityEngine;

public class LevelBtn : MonoBehaviour,ILevelInfo
{
	#region Поля
	private SoundScript soundScript;
	
	private SpriteRenderer spriteRenderer;
	private Transform crystal;
	private Transform crystalCount;
	private GUIText crystalCountText;
	private Transform levelLabel;
	private GUIText levelLabelText;
	
	/// <summary>
	/// Zero-based and set in the Inspector. Awake pushes it through LevelNumber so the label shows
	/// LevelNum + 1.
	/// </summary>
	public int LevelNum;
	private int levelCrystalCount;
	Color orange = new Color32(255, 182, 0, 255);
	Color gray = new Color32(40,40,40,255);
	LevelState state;
	#endregion
	
	#region Свойства
	
	public int LevelNumber
	{
		get { return LevelNum; }
		set
		{
			this.LevelNum = value; 
			// Pads one-digit numbers with a leading space: LevelNum 4 shows " 5", while LevelNum 9
			// shows "10".
			levelLabelText.text = (LevelNum+1< 10 ? " " : string.Empty) + (LevelNum+1).ToString();
		}
	}
	
	
	public int LevelCrystalCount
	{
		get { return levelCrystalCount; }
		set 
		{
			this.levelCrystalCount = value;
			crystalCountText.text = levelCrystalCount.ToString();
		}
	}
	
	public LevelState State
	{
		get { return state; }
		set
		{
			// Any other LevelState value changes nothing on screen but is still stored below.
			switch (value)
			{
			case LevelState.Locked:
				levelLabelText.color = gray;
				crystal.gameObject.SetActive(false);
				crystalCount.gameObject.SetActive(false);
				//ищем в списке спрайтов и назначаем необходимый   
				Utils.ChangeSprite(spriteRenderer, MenuSpritesEnum.ButtonLocked);
				break;
			case LevelState.Avaible:
				levelLabelText.color = Color.white;
				crystal.gameObject.SetActive(true);
				crystalCount.gameObject.SetActive(true);
				Utils.ChangeSprite(spriteRenderer, MenuSpritesEnum.Button);
				break;
			case LevelState.Passed:
				levelLabelText.color = Color.white;
				crystal.gameObject.SetActive(true);
				crystalCount.gameObject.SetActive(true);
				Utils.ChangeSprite(spriteRenderer, MenuSpritesEnum.ButtonCompleted);
				break;
			}
			this.state = value;
		}
	}
	#endregion
	
    void Awake()
    {
		soundScript = SoundScript.GetInstance();
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        crystal = Utils.FindChildChecked(this, "Crystal");
        crystalCount = Utils.FindChildChecked(this, "CrystalCount");
        crystalCountText = Utils.GetComponentChecked<GUIText>(crystalCount);
        levelLabel = Utils.FindChildChecked(this, "LevelLabel");
        levelLabelText = Utils.GetComponentChecked<GUIText>(levelLabel);
        // These defaults are Locked with zero crystals. A button whose number matches no level in
        // the chapter keeps them.
        State = LevelState.Locked;
        LevelNumber = LevelNum;
        LevelCrystalCount = 0;
    }

    private void OnMouseDown()
    {
		if (this.state == LevelState.Locked)
			return;

        soundScript.Play("click");

        // The pressed sprite depends on whether the level is passed. OnMouseUp restores the
        // matching normal sprite.
        Utils.ChangeSprite(spriteRenderer, state != LevelState.Passed ? MenuSpritesEnum.button_level_e : MenuSpritesEnum.butt_compl_level_e);
        levelLabelText.color = orange;
    }
	
    void OnMouseUp()
    {
		if (state == LevelState.Locked)
			return;
		
        levelLabelText.color = Color.white;
		
        Utils.ChangeSprite(spriteRenderer, state != LevelState.Passed ? MenuSpritesEnum.Button : MenuSpritesEnum.ButtonCompleted);

        // Opens the level only if the release is still over this button. First throws when the
        // chapter has no level whose Index equals LevelNumber.
        if (Utils.CheckHitThisCollider(this))
        {
            var level = LevelsManager.Instance.GetLevels(SceneSharingInfo.CurrentChapter).First(l => l.Index == this.LevelNumber);
            SceneChange.FromLevelMenuToGame(level);
        }
    }
}
