/*
 * Draws a month grid into a fixed array of day cells and lets the user page between months, reload
 * a month or pick a day. The colour, enabled state and sprite code of each date come from
 * delegates set by another component, and picking a day raises eventDateChosen. The selected month
 * is kept in static counters, so it survives the scene being loaded again. Redrawing always calls
 * ClearLabels before CreateCalendar, because CreateCalendar only hides cells and never shows them
 * again.
 */
using UnityEngine;
using System;
using Assets.Scripts.Common;
using Assets.Scripts.DayLevelsManagerNS;

/// <summary>
/// Controller in MVC for simple calendar
/// </summary>
public class Calendar : MonoBehaviour {
  /// <summary>
  /// Zero-based month index, starting at the current month.
  /// </summary>
  private static int monthCounter = DateTime.Now.Month - 1;
  /// <summary>
  /// Offset in years from the current year, changed when paging past December or January.
  /// </summary>
  private static int yearCounter = 0;

  public GameObject[] DayLabels;
  public GameObject HeaderLabel;
  public GameObject ButtonNext;
  public GameObject ButtonPrev;
  public GameObject ButtonReload;

  /// <summary>
  /// One-based month and the year of the earliest month the user may page back to.
  /// </summary>
  public int MonthFrom;
  public int YearFrom;

  public delegate bool _isEnable(DateTime d);

  public _isEnable funcIsEnable;

  public delegate void _dateChosen(DateTime d);

  public event _dateChosen eventDateChosen;
  public event _dateChosen eventDatePressed;

  public delegate Ncolor _getDayColor(DateTime d);

  public _getDayColor funcGetDayColor;

  public delegate Int32 _getDaySpriteIndex(DateTime d);

  public _getDaySpriteIndex funcGetDaySpriteIndex;

  private string[] Months;
  private int firstIndex = 0;
  private DateTime iMonth;

  public Boolean IsTodayShow {
    get;
    set;
  }

  void Start() {
    ClearLabels();
    CreateMonths(DateTime.Now.Year + yearCounter);
    CreateCalendar(iMonth);
    SetText(ButtonNext, string.Empty, Ncolor.white);
    SetText(ButtonPrev, string.Empty, Ncolor.white);

    CalendarDayButton btnP = ButtonPrev.GetComponent<CalendarDayButton>();
    btnP.eventButtonPressedUp += new MonthChangeButtonPressed(btnPressedUp);

    CalendarDayButton btnN = ButtonNext.GetComponent<CalendarDayButton>();
    btnN.eventButtonPressedUp += new MonthChangeButtonPressed(btnPressedUp);

    CalendarDayButton btnR = ButtonReload.GetComponent<CalendarDayButton>();
    btnR.eventButtonPressedUp += new MonthChangeButtonPressed(btnPressedUp);

    for(Int32 i = 0; i < DayLabels.Length; i++) {
      CalendarDayButton btn = DayLabels[i].GetComponent<CalendarDayButton>();
      btn.eventButtonPressedUp += new MonthChangeButtonPressed(btnPressedUp);
    }
  }

  /// <summary>
  /// The month labels are plain numbers, the same for every year, so they are built once and reused
  /// when paging across years.
  /// </summary>
  private void CreateMonths(Int32 year) {
    Months = new string[12];

    for(Int32 i = 0; i < 12; i++) {
      iMonth = new DateTime(year, i + 1, 1);
      Months[i] = iMonth.Month.ToString();
    }

    SetText(HeaderLabel, Months[monthCounter] + " '" + year.ToString(), Ncolor.white);
    iMonth = new DateTime(year, monthCounter + 1, 1);
  }

  private void CreateCalendar(DateTime month) {
    DateTime nextMonth = month;
    // Monday-based weekday of the 1st, from 1 to 7; start - 1 blank cells come before day 1.
    Int32 start = GetDays(nextMonth.DayOfWeek);
    Int32 day = 0;
    firstIndex = start - 1;

    // Cells before firstIndex get default values and leave the date unchanged; each later cell
    // shows one date. If the 1st falls on a Wednesday, start is 3, cells 0 and 1 stay blank and
    // day 1 goes into cell 2. DayLabels needs up to 37 cells, for 6 blanks plus 31 days.
    while(nextMonth.Month == month.Month) {
      Ncolor col = funcGetDayColor == null ? 0 : (Ncolor)(day >= start - 1 ? funcGetDayColor(nextMonth) : 0);
      Boolean isEnabled = funcIsEnable == null ? false : (day >= start - 1 ? funcIsEnable(nextMonth) : false);
      DayLabels[day].GetComponent<CalendarDayButton>().IsEnabled = isEnabled;
      Int32 spriteIndex = funcGetDaySpriteIndex == null ? -1 : (day >= start - 1 ? funcGetDaySpriteIndex(nextMonth) : -1);
      DayLabels[day].GetComponent<CalendarDayButton>().SpriteIndex = spriteIndex;

      if(day >= start - 1) {
        // Today's date appears in bold and larger only when IsTodayShow is set.
        SetText(DayLabels[day], nextMonth.Day.ToString(), col, IsTodayShow ? IsToday(nextMonth) ? 1 : 0 : 0);
        nextMonth = nextMonth.AddDays(1d);
      }
      day++;
    }

    Int32 cntHide = 0;
    while(cntHide < firstIndex) {
      DayLabels[cntHide].SetActive(false);
      cntHide++;
    }

    // After the loop, day equals firstIndex plus the month length, so every cell from there to the
    // end is hidden.
    cntHide = day;
    while(cntHide < DayLabels.Length) {
      DayLabels[cntHide].SetActive(false);
      cntHide++;
    }
  }

  /// <summary>
  /// Codes 100, -100 and 111 belong to the next, previous and reload buttons. Any other code is a
  /// day cell, mapped to the day num - firstIndex: with firstIndex 2, num 5 gives the 3rd.
  /// </summary>
  protected void btnPressedUp(Int32 num) {
    switch(num) {
      case 100:
        nextMonth();
        break;
      case -100:
        previousMonth();
        break;
      case 111:
        reload();
        break;
      default:
        try {
          DateTime d = new DateTime(iMonth.Year, iMonth.Month, num - firstIndex);

          if(eventDateChosen != null) {
            eventDateChosen(d);
          }
        }
        catch { }
        break;
    }
  }

  private void reload() {
    DayLevelsUpdate.RemoveMonthDayLevels(iMonth);
    ClearLabels();
    CreateCalendar(iMonth);
  }

  private void nextMonth() {
    monthCounter++;

    if(monthCounter > 11) {
      monthCounter = 0;
      yearCounter++;
    }

    SetText(HeaderLabel, Months[monthCounter] + " '" + (DateTime.Now.Year + yearCounter).ToString(), Ncolor.white);
    ClearLabels();
    iMonth = iMonth.AddMonths(1);
    CreateCalendar(iMonth);
  }

  /// <summary>
  /// Takes a zero-based month and tells whether the month before it is on or after
  /// MonthFrom/YearFrom. With MonthFrom 12, going back from January to December of YearFrom is
  /// allowed, since 11 + 1 equals 12.
  /// </summary>
  private Boolean IsAvailablePrevMonth(Int32 m, Int32 y) {
    m--;

    if(m < 0) {
      m = 11;
      y--;
    }

    if(y < YearFrom) return false;
    if(y == YearFrom && m + 1 < MonthFrom) return false;
    return true;
  }

  private void previousMonth() {
    if(IsAvailablePrevMonth(monthCounter, DateTime.Now.Year + yearCounter) == false) {
      return;
    }

    monthCounter--;

    if(monthCounter < 0) {
      monthCounter = 11;
      yearCounter--;
    }

    SetText(HeaderLabel, Months[monthCounter] + " '" + (DateTime.Now.Year + yearCounter).ToString(), Ncolor.white);
    ClearLabels();
    iMonth = iMonth.AddMonths(-1);
    CreateCalendar(iMonth);
  }

  protected Boolean IsToday(DateTime d) {
    return DateTime.Now.Date == d.Date;
  }

  /// <summary>
  /// Maps the week so that Monday is 1 and Sunday is 7, so the grid columns start on Monday.
  /// </summary>
  private Int32 GetDays(DayOfWeek day) {
    switch(day) {
      case DayOfWeek.Monday:
        return 1;
      case DayOfWeek.Tuesday:
        return 2;
      case DayOfWeek.Wednesday:
        return 3;
      case DayOfWeek.Thursday:
        return 4;
      case DayOfWeek.Friday:
        return 5;
      case DayOfWeek.Saturday:
        return 6;
      case DayOfWeek.Sunday:
        return 7;
      default:
        throw new Exception("Unexpected DayOfWeek: " + day);
    }
  }

  public enum Ncolor {
    gray = 0,
    green = 1,
    red = 2,
    white = 3,
    gold = 4,
  }

  private Color GetColor(Ncolor col) {
    switch(col) {
      case Ncolor.gray:
        return Color.gray;
      case Ncolor.red:
        return Color.red;
      case Ncolor.green:
        return Color.green;
      case Ncolor.white:
        return Color.white;
      case Ncolor.gold:
        return new Color(0.8f, 0.68f, 0.16f);
      default:
        return Color.gray;
    }
  }

  /// <summary>
  /// GameObject.Find looks up "&lt;cell name&gt;/Text" across the whole scene, so cell names must
  /// be unique. A diff of 1 gives bold 18-point text and anything else normal 14-point text.
  /// </summary>
  private void SetText(GameObject go, String text, Ncolor col = Ncolor.gray, Int32 diff = 0) {
    String childText = go.name + "/Text";
    GameObject txt = GameObject.Find(childText);
    txt.guiText.text = text;
    txt.guiText.color = GetColor(col);
    txt.guiText.fontStyle = diff == 1 ? FontStyle.Bold : FontStyle.Normal;
    txt.guiText.fontSize = diff == 1 ? 18 : 14;
  }

  /// <summary>
  /// Shows every cell again and resets its text, enabled flag and sprite code to -1, undoing the
  /// hiding done by the previous draw.
  /// </summary>
  private void ClearLabels() {
    for(Int32 i = 0; i < DayLabels.Length; i++) {
      DayLabels[i].SetActive(true);
      SetText(DayLabels[i], string.Empty);
      DayLabels[i].GetComponent<CalendarDayButton>().IsEnabled = false;
      DayLabels[i].GetComponent<CalendarDayButton>().SpriteIndex = -1;
    }
  }
}
