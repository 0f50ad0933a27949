/*
 * Main-menu button for the daily chapter. It shows the chapter name and highlights both itself and
 * a paired sibling button while pressed. On release it opens the calendar, but only when exactly
 * one day level is present. Update returns the title to white whenever the mouse is not held.
 */
using Assets.Scripts.Common;
using Assets.Scripts.DayLevelsManagerNS;
using System;
using UnityEngine;

public class LevelDayBtn : MonoBehaviour, IChapter
{
    private SoundScript soundScript;
    /// <summary>
    /// Fixed to the Day chapter, unlike LevelsBtn, where the chapter comes from the inspector.
    /// </summary>
    private ChapterId ChapterId = ChapterId.Day;

    private bool levelChapterEnabled;

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer endButtonSpriteRenderer;

    private GUIText headText;

    private SpriteRenderer presentSpriteRenderer;

    Color orange = new Color32(255, 182, 0, 255);
    Color gray = new Color32(80, 80, 80, 255);

    public ChapterId GetChapterId()
    {
        return ChapterId;
    }

    void Awake()
    {
        soundScript = SoundScript.GetInstance();

        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        // The paired button is looked up under the same parent, and its sprite changes in step
        // with this one on press and release.
        var endButton = Utils.FindChildChecked(transform.parent, "MainMenuButton7Menu");
        endButtonSpriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(endButton);
        headText = Utils.GetComponentInChildChecked<GUIText>(this, "ButtonText");
    }


    /// <summary>
    /// Builds a Level for today, identified by a yyyyMMdd integer (year * 10000 + month * 100 +
    /// day). It reports false until the day level has been loaded.
    /// </summary>
    bool IsLevelComplited()
    {
        var date = Int32.Parse(DateTime.Today.ToString("yyyyMMdd"));
        var level = new Level(ChapterId, date, 0, string.Empty, DayLevelsManager.GetLevelFilePath(DateTime.Now, 0));
        return DayLevelsManager.DayLevelLoaded && LevelsManager.Instance.IsLevelComplited(level);
    }

    private void Refresh()
    {
        headText.color = Color.white;
    }

    void Start()
    {
        headText.text = LevelsManager.Instance.GetChapterName(ChapterId);
        Refresh();
    }

    void OnMouseDown()
    {
        soundScript.Play("click");
        // Both sprites switch to their pressed versions together and are restored together in
        // OnMouseUp.
        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button_e);
        Utils.ChangeSprite(endButtonSpriteRenderer, MainMenuSpritesEnum.main_button_menu_day_e);
        headText.color = orange;
    }

    void OnMouseUp()
    {
        headText.color = Color.white;

        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button);
        Utils.ChangeSprite(endButtonSpriteRenderer, MainMenuSpritesEnum.main_button_menu_day);

        // The sprites and color are reset even when the release falls outside the collider.
        if (Utils.CheckHitThisCollider(this))
        {
            // With any other number of day levels, the release only restores the sprites.
            if (DayLevelsManager.AmountDayLevels == 1)
            {
                SceneSharingInfo.CurrentChapter = ChapterId;
                SceneChange.FromMainMenuToCalendar();
            }
        }
    }
    
    /// <summary>
    /// Resets the title color every frame but while the mouse is held, so the orange press color
    /// stays until the release.
    /// </summary>
    void Update()
    {
        if (!Input.GetMouseButton(0))
            Refresh();
    }
}
