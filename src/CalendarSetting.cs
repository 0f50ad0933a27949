/*
 * Supplies the calendar with day-level rules: which dates exist, are locked, are passed or may be
 * chosen. Choosing a date starts the game with that date's level. Everything is wired in Awake, so
 * the delegates are set before Calendar draws its first month in Start.
 */
using UnityEngine;
using System;
using Assets.Scripts.Common;
using Assets.Scripts.DayLevelsManagerNS;


/// <summary>
/// Adapter for calendar in MVC
/// </summary>
public class CalendarSetting : MonoBehaviour {
  private ChapterId ChapterId = ChapterId.Day;

  void Awake() {
    GameObject go = GameObject.Find("CalendarPanel");
    Calendar calendar = go.GetComponent<Calendar>();

    calendar.eventDateChosen += new Calendar._dateChosen(DateChosen);
    calendar.funcGetDayColor += new Calendar._getDayColor(GetDayColor);
    calendar.funcGetDaySpriteIndex += new Calendar._getDaySpriteIndex(GetDaySpriteIndex);
    calendar.funcIsEnable += new Calendar._isEnable(IsEnable);
  }

  private void DateChosen(DateTime date) {
    Debug.Log(date);

    // Starts only for today or a past date, only when there is one level per date, and only when
    // that level exists.
    if(false == IsMoreThanToday(date) && DayLevelsManager.AmountDayLevels == 1 && DayLevelsManager.IsExistLevelThisDate(date, 0)) {
      // The level number is the date written as an eight-digit yyyyMMdd integer.
      Int32 _numCount = Int32.Parse(date.ToString("yyyyMMdd"));
      SceneSharingInfo.CurrentChapter = ChapterId;
      SceneSharingInfo.ChosenDate = date;
      SceneChange.FromLevelMenuToGame(new Level(ChapterId, _numCount, 10, string.Empty,
                                                                  DayLevelsManager.GetLevelFilePath(date, 0)));
    }
  }

  private Calendar.Ncolor GetDayColor(DateTime d) {
    if(IsMoreThanToday(d))
      return Calendar.Ncolor.gray;

    if(DayLevelsManager.IsExistLevelThisDate(d, 0)) {
      return IsToday(d) ? Calendar.Ncolor.green : Calendar.Ncolor.white;
    }

    return Calendar.Ncolor.gray;
  }

  private Int32 GetDaySpriteIndex(DateTime d) {
    if(IsMoreThanToday(d))
      return 0;

    // An existing level gives code 3 when locked, 2 when passed and 1 otherwise; future dates and
    // missing levels give 0.
    if(DayLevelsManager.IsExistLevelThisDate(d, 0)) {
      if(IsLocked(d))
        return 3;

      var num = Int32.Parse(d.ToString("yyyyMMdd"));

      if(DayLevelsManager.IsPassedLevelThisDate(new Level(ChapterId, num, 0, string.Empty, DayLevelsManager.GetLevelFilePath(d, 0)))) {
        return 2;
      }

      return 1;
    }

    return 0;
  }

  private Boolean IsEnable(DateTime d) {
    if(IsMoreThanToday(d))
      return false;

    // Selectable only when the date is today or earlier, not locked, and its level exists.
    if(! IsLocked(d))
      if(DayLevelsManager.IsExistLevelThisDate(d, 0)) {
        return true;
      }

    return false;
  }

  private Boolean IsMoreThanToday(DateTime d) {
    return DateTime.Now.Date < d.Date;
  }

  /// <summary>
  /// Future dates are always locked. Past dates unlock when the shop reports all archive levels
  /// free; otherwise days 0 to 2 back stay open and anything 3 or more days old is locked.
  /// </summary>
  private Boolean IsLocked(DateTime d) {
    if(DateTime.Now.Date < d.Date)
      return true;
    var diff = DateTime.Now - d.Date; int days = diff.Days;
    try {
      if(ShopManager.IsAllArchiveLevelsFree())
        return false;
    } catch { }
    return days >= 3;
  }

  private Boolean IsToday(DateTime d) {
    return (d.Date == DateTime.Now.Date) ? true : false;
  }

}
