/*
 * Gathers app-wide settings: store and contact addresses, the full-game flag, PlayerPrefs key
 * names, item folder prefixes, level counts and paths, a sorting order, a delay and frame-rate
 * limits. All but the grid size are compile-time constants.
 */
using System;
using UnityEngine;

internal static class Constants {
  public const string AppStoreAddress = "https://itunes.apple.com/en/app/laser-box-puzzle/id000000000";
  public const string GooglePlayAddress = "https://play.google.com/store/apps/details?id=com.example.LaserBoxWinter";
  public const string GooglePlayAdvertisingAddress = "https://play.google.com/store/apps/details?id=com.example.LaserBoxWinter";
  public const string DevEmailAddress = "mailto:developers@mail.example?subject=ToLaserBoxDevelopers&body=";
  public const bool IsFullGame = false;
  public const string InstallSeconds = "InstallSeconds";
  public const string WasFirstTime = "WasFirstTime";
  public const string WasRatingQuestion = "WasRatingQuestion";
  public const string ChapterCompleted = "ChapterCompleted";
  /// <summary>
  /// Matches the three NameOfItem prefixes below, each ending in a slash so it can be joined
  /// directly to a path.
  /// </summary>
  public const Int32 CountOfItems = 3;
  public const String NameOfItem1 = "Basic/";
  public const String NameOfItem2 = "Retro/";
  public const String NameOfItem3 = "Royal/";
  public const Int32 CountOfLevels = 20;
  /// <summary>
  /// The zero-based index of the last level, one less than CountOfLevels.
  /// </summary>
  public const Int32 NumberOfLastLevel = 19;
  public const String PathToLevels = "Levels/";
  public const Int32 FlyingSortingOrder = 15;
  public const Single DelayAfterCompleted = 2.3f;
  public const Int32 CountFPS_Min = 10;
  public const Int32 CountFPS_Max = 25;
  /// <summary>
  /// Grid dimensions are static fields, not constants, so code can change them at run time.
  /// </summary>
  public static Int32 CountY = 9;
  public static Int32 CountX = 6;
}
