/*
 * Main-menu button for one level chapter. A locked chapter shows the locked sprite and its unlock
 * cost; an open chapter shows its name. Awake gathers the child diamonds by level number, and
 * Start marks each diamond from the completion data in LevelsManager. Releasing on an open chapter
 * starts the next level to play, or opens the chapter's level menu if there is none. Presses on a
 * locked chapter are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Common;
using System.Linq;
using System;

public class LevelsBtn : MonoBehaviour, IChapter
{
    private SoundScript soundScript;

    /// <summary>
    /// Set in the inspector; chooses which chapter's data in LevelsManager drives this button.
    /// </summary>
    public ChapterId ChapterId;

    private bool levelChapterEnabled;
    private int startLevelNumber;

    /// <summary>
    /// The keys are 1-based level numbers, matched against Level.Index + 1 in Start.
    /// </summary>
    private Dictionary<int, IDiamond> diamonds;

    private SpriteRenderer spriteRenderer;

    private Transform crystal;
    private Transform crystalCount;
    private GUIText crystalCountText;

    private GUIText headText;

    Color orange = new Color32(255, 182, 0, 255);
    Color gray = new Color32(80, 80, 80, 255);

    public ChapterId GetChapterId()
    {
        return ChapterId;
    }

    /// <summary>
    /// The argument is inverted: true (chapter available) hides the crystal and its cost, and false
    /// shows them.
    /// </summary>
    private void SetCrystalVisibleState(bool visible)
    {
        crystal.gameObject.SetActive(!visible);
        crystalCount.gameObject.SetActive(!visible);
    }

    private void SetDiamondsVisibleState(bool visible)
    {
        foreach (var diamond in diamonds)
            diamond.Value.Hide = !visible;
    }

    void Awake()
    {
        soundScript = SoundScript.GetInstance();

        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        headText = Utils.GetComponentInChildChecked<GUIText>(this, "ButtonText");
        crystal = Utils.FindChildChecked(this, "Crystal");
        crystalCount = Utils.FindChildChecked(this, "CrystalCount");
        crystalCountText = Utils.GetComponentChecked<GUIText>(crystalCount);

        var interfaces = Utils.GetChildInterfaces<IDiamond>(gameObject);
        var allCount = interfaces.Count();
        // ToDictionary below needs unique keys, so duplicate level numbers are rejected first with
        // an exception that names this object.
        if (interfaces.GroupBy(d => d.LevelNumber).Count() != allCount)
            throw new Exception(string.Format("Дублируются номера алмазов у объекта с названием {0}", name));

        var levels = LevelsManager.Instance.GetLevels(ChapterId);
        var levelsCount = levels.Count();

        diamonds = interfaces.ToDictionary(d => d.LevelNumber);
    }

    void Start()
    {
        crystalCountText.text = LevelsManager.Instance.GetChapterCost(ChapterId).ToString();
        levelChapterEnabled = LevelsManager.Instance.IsChapterAvailable(ChapterId);
        if (levelChapterEnabled)
        {
            headText.text = LevelsManager.Instance.GetChapterName(ChapterId);
        }
        else
        {
            Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button_locked);
            headText.text = string.Empty;
        }

        var allLevels = LevelsManager.Instance.GetLevels(ChapterId);
        foreach (var diamond in diamonds)
        {
            // Diamond n represents the level whose Index is n - 1. A diamond with no matching
            // level is left inactive.
            var level = allLevels.FirstOrDefault(l => l.Index + 1 == diamond.Key);
            bool completed = false;
            if (level != null)
            {
                completed = LevelsManager.Instance.IsLevelComplited(level);
            }
            diamond.Value.Active = completed;
        }

        SetCrystalVisibleState(levelChapterEnabled);
        
        // A locked chapter gets an empty title in the gray color.
        headText.color = levelChapterEnabled ? Color.white : gray;
    }

    void OnMouseDown()
    {
        if (!levelChapterEnabled)
            return;

        soundScript.Play("click");
        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button_e);
        headText.color = orange;
    }

    void OnMouseUp()
    {
        if (!levelChapterEnabled)
            return;

        headText.color = Color.white;

        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button);

        if (!Utils.CheckHitThisCollider(this))
            return;

        var allLevels = LevelsManager.Instance.GetLevels(ChapterId);
        Level startLevel = null;

        // Finds the last level that is unlocked and already completed, then starts from whatever
        // GetNextLevel returns for it.
        var lastcompitedOrFirst = allLevels.LastOrDefault(l => !LevelsManager.Instance.IsLevelLocked(l) && LevelsManager.Instance.IsLevelComplited(l));
        if (lastcompitedOrFirst != null)
        {
            startLevel = LevelsManager.Instance.GetNextLevel(lastcompitedOrFirst);
        }

        // Used when nothing is completed yet, or when the last completed level has no next level.
        // It falls back to the first unlocked level that is not yet completed.
        if (startLevel == null)
        {
            startLevel = allLevels.FirstOrDefault(l => !LevelsManager.Instance.IsLevelLocked(l) && !LevelsManager.Instance.IsLevelComplited(l));
        }

        if (startLevel != null)
        {
            SceneSharingInfo.CurrentChapter = ChapterId;
            // Set just before going to the game; LevelsBtnCheck clears it again when the main menu
            // loads.
            SceneSharingInfo.ReturnToMainMenuFromGame = true;
            SceneChange.FromLevelMenuToGame(startLevel);
        }
        else
        {
            // Used when no playable level was found, for example when every unlocked level is
            // complete.
            SceneChange.FromMainMenuToLevelMenu(ChapterId);
        }
    }
}
