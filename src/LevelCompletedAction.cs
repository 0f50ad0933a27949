/*
 * Static hub for level completion and the win menu: LevelCompleted records the current level
 * through LevelsManager and sets IsCompleted, Init clears the flags, and the navigation methods
 * hand off to SceneChange.
 */
using Assets.Scripts.Common;
using UnityEngine;

public static class LevelCompletedAction
{ 
    public static bool LevelMenuShown = false;
    public static bool IsCompleted = false;
    public static void OnLaserReceiverStateChanged(GameObject obj, int needLasers, int currentLasers)
    { 
    }

    /// <summary>
    /// Static flags keep their values across scene loads, so they must be reset here when a level
    /// starts.
    /// </summary>
    public static void Init()
    {
        IsCompleted = false;
        LevelMenuShown = false;
    }

    public static void Add(GameObject go)
    {
    }

    public static void LevelCompleted()
    {
        LevelsManager.Instance.SetLevelCompleted(SceneSharingInfo.CurrentLevel);
        IsCompleted = true;
    }

    public static void MainMenu()
    {
        SceneChange.FromGameToMainMenu();
    }
    public static void Exit()
    {
        SceneChange.FromWinMenuToLevelMenu();
    }
    public static void NextLevel()
    {
        SceneChange.FromWinMenuToGameNextLevel();
    }

    public static void Replay()
    {
        SceneChange.FromWinMenuToGameReplay();
    }
}
