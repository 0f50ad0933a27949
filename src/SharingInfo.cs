using System;
using Assets.Scripts.Common;

internal class SceneHintSharingInfo
{
}

/// <summary>
/// Static state that carries the current chapter, level and navigation flags across scene loads. It
/// lives until the application exits.
/// </summary>
internal class SceneSharingInfo
{
    public static ChapterId CurrentChapter
    {
        get;
        set;
    }

    public static Level CurrentLevel
    {
        get;
        set;
    }

    // при возвращении из игры в главное меню или в календарь нужно определять, откуда в игру попали
    public static bool ReturnToMainMenuFromGame
    {
        get;
        set;
    }

    // если вышли из игры т.к. достаточно очков для покупки, нужно вернуть в календарь
    public static bool ReturnToCalendarFromPurchase
    {
        get;
        set;
    }

    // сохраняем дату между открытиями календаря
    public static DateTime ChosenDate
    {
        get;
        set;
    }

    // test
    private static bool isTest = false;
}
