/*
 * Drives the daily-levels calendar through the engine host and checks what it shows and loads. The
 * constructor resets the calendar's static month and year counters and registers a scene builder,
 * so each scene the game loads by name is rebuilt from objects the helpers make. Helpers lay out
 * 42 day cells with Prev, Next and Reload, find the cell of any date with a Monday-first offset,
 * and press a button and run a frame. Tests cover paging and day states, playing a downloaded day
 * level to the win menu, the purchase path for a closed day, removal and update of downloaded
 * files, and leaving to the main menu.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common;
using Assets.Scripts.DayLevelsManagerNS;
using UnityEngine;
using Xunit;

public class CalendarTests : GameTest
{
    static readonly DateTime Today = DateTime.Today;

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test; the counters are
    /// private statics, set through reflection, and outlive a single test.
    /// </summary>
    public CalendarTests()
    {
        // A new start of the game: the calendar shows the current month again.
        typeof(Calendar).GetField("monthCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Today.Month - 1);
        typeof(Calendar).GetField("yearCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        // The host calls this with each scene name the game loads; only Calendar, LevelsWithHint
        // and purchase_calendar get objects, and any other name, such as mainmenu, builds nothing.
        EngineHost.SceneBuilder = (name, additive) =>
        {
            if (name == "Calendar")
                BuildCalendar();
            else if (name == "LevelsWithHint")
            {
                BuildLevelScene();
                BuildWinMenu();
            }
            else if (name == "purchase_calendar")
            {
                Camera();
                Build("MainScene", null, m => { m.AddComponent<PurchaseCalendarScene>(); StatusPanel(m); });
            }
        };
    }

    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Button<T>(string name, GameObject parent, float x, float y) where T : Component
    {
        var go = Child(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// Day cells and the three paging buttons share this shape: a CalendarDayButton with its num
    /// and a Text child holding the GUIText the calendar writes; only day cells pass day = true and
    /// so have CanDisabled set.
    /// </summary>
    static GameObject Labeled(string name, GameObject parent, float x, float y, int num, bool day = false)
    {
        var go = Button<CalendarDayButton>(name, parent, x, y);
        go.GetComponent<CalendarDayButton>().num = num;
        go.GetComponent<CalendarDayButton>().CanDisabled = day;
        Child("Text", go).AddComponent<GUIText>();
        return go;
    }

    static void StatusPanel(GameObject main)
    {
        var panel = Child("StatusPanel", main);
        Button<BackBtn>("BackBtn", panel, -7, 4.5f);
        Child("LevelLabel", panel).AddComponent<GUIText>();
    }

    /// <summary>The calendar scene as it holds its objects: day cells numbered 1..42, Monday first.</summary>
    static Calendar BuildCalendar(int monthFrom = 0, int yearFrom = 0)
    {
        Camera();
        Build("MainScene", null, m =>
        {
            m.AddComponent<CalendarScene>();
            StatusPanel(m);
            m.transform.Find("StatusPanel").gameObject.AddComponent<CalendarStatusPanel>();
        });
        return Build("CalendarPanel", null, p =>
        {
            var c = p.AddComponent<Calendar>();
            // Cell i sits at column i % 7 and row i / 7, giving x from -3 to 3 and y from 3 down
            // to -2; i = 8 is Day9 at (-2, 2). Forty-two cells fit the widest month, 31 days
            // starting on a Sunday, whose last day is index 6 + 30 = 36.
            c.DayLabels = Enumerable.Range(0, 42).Select(i => Labeled("Day" + (i + 1), p, i % 7 - 3, 3 - i / 7, i + 1, true)).ToArray();
            c.HeaderLabel = Child("Header", p);
            Child("Text", c.HeaderLabel).AddComponent<GUIText>();
            // Prev, Next and Reload get numbers outside 1..42; Press finds them by these names
            // under CalendarPanel.
            c.ButtonPrev = Labeled("Prev", p, -5, 4.5f, -100);
            c.ButtonNext = Labeled("Next", p, 5, 4.5f, 100);
            c.ButtonReload = Labeled("Reload", p, 0, 4.5f, 111);
            c.MonthFrom = monthFrom;
            c.YearFrom = yearFrom;
            p.AddComponent<CalendarSetting>();
        }).GetComponent<Calendar>();
    }

    /// <summary>
    /// The menu is built inactive under a root, with six sprite children named after its buttons
    /// and their pressed forms, and two LevelCompletedMenu buttons, Next numbered 0 and Exit
    /// numbered 1, which the win test finds as WinMenu/Next and WinMenu/Exit.
    /// </summary>
    static void BuildWinMenu()
    {
        var root = new GameObject("WinMenuRoot");
        var menu = Child("WinMenu", root);
        menu.SetActive(false);
        foreach (var n in new[] { "Exit", "ExitPressed", "NextLevel", "NextLevelPressed", "Replay", "ReplayPressed" })
            Child("SpriteButton" + n, menu).AddComponent<SpriteRenderer>();
        Button<LevelCompletedMenu>("Next", menu, -2, -4).GetComponent<LevelCompletedMenu>().numberOfButton = 0;
        Button<LevelCompletedMenu>("Exit", menu, 2, -4).GetComponent<LevelCompletedMenu>().numberOfButton = 1;
    }

    /// <summary>
    /// DayOfWeek counts Sunday as 0, so adding 6 modulo 7 makes Monday 0 and Sunday 6, matching the
    /// Monday-first grid. A month starting on a Wednesday gives first = (3 + 6) % 7 = 2, and its
    /// 10th day is DayLabels[2 + 10 - 1], the cell named Day12.
    /// </summary>
    static GameObject Cell(DateTime d)
    {
        int first = ((int)new DateTime(d.Year, d.Month, 1).DayOfWeek + 6) % 7;
        return GameObject.Find("CalendarPanel").GetComponent<Calendar>().DayLabels[first + d.Day - 1];
    }

    static GUIText TextOf(GameObject go) => go.transform.Find("Text").GetComponent<GUIText>();
    static CalendarDayButton Day(DateTime d) => Cell(d).GetComponent<CalendarDayButton>();
    static string Header(DateTime d) => d.Month + " '" + d.Year;
    static string Downloaded(DateTime d) => Path.Combine(Application.persistentDataPath, DayLevelsManager.GetLevelFileName(d, 0));

    static void Press(string button)
    {
        EngineHost.Click(GameObject.Find("CalendarPanel/" + button));
        EngineHost.Frame();
    }

    /// <summary>
    /// Counting the active cells and then checking the run from firstCell together prove that
    /// exactly the month's days are shown, in one block from its first weekday.
    /// </summary>
    [Fact]
    public void TheMonthOpensOnTheCurrentMonthMondayFirstWithTodayGreenAndChoosable()
    {
        var calendar = BuildCalendar();
        EngineHost.Frame();

        var first = new DateTime(Today.Year, Today.Month, 1);
        int firstCell = ((int)first.DayOfWeek + 6) % 7;
        int days = DateTime.DaysInMonth(Today.Year, Today.Month);
        Assert.Equal(Header(Today), TextOf(calendar.HeaderLabel).text);
        Assert.Equal("1", TextOf(calendar.DayLabels[firstCell]).text);
        Assert.Equal(days, calendar.DayLabels.Count(l => l.activeSelf));
        Assert.True(calendar.DayLabels.Skip(firstCell).Take(days).All(l => l.activeSelf));
        Assert.Equal(Today.Day.ToString(), TextOf(Cell(Today)).text);
        Assert.Equal(Color.green, TextOf(Cell(Today)).color);
        Assert.Equal(1, Day(Today).SpriteIndex);
        Assert.True(Day(Today).IsEnabled);
    }

    [Fact]
    public void NextShowsFutureDaysGreyAndUnchoosablePreviousShowsPastDaysAndStopsAtMonthFrom()
    {
        var previous = Today.AddMonths(-1);
        var calendar = BuildCalendar(previous.Month, previous.Year);
        EngineHost.Frame();

        Press("Next");
        // AddMonths clamps the day to the target month's length and Cell uses that clamped day, so
        // the checked cell always belongs to the next month.
        var next = Today.AddMonths(1);
        Assert.Equal(Header(next), TextOf(calendar.HeaderLabel).text);
        Assert.Equal(Color.gray, TextOf(Cell(next)).color);
        Assert.Equal(0, Day(next).SpriteIndex);
        Assert.False(Day(next).IsEnabled);
        EngineHost.Click(Cell(next));
        EngineHost.Frames(3);
        Assert.Empty(EngineHost.LoadedLevels);

        // The first Prev returns to the current month, the second reaches MonthFrom, and the third
        // must leave the header there.
        Press("Prev");
        Press("Prev");
        Press("Prev");
        Assert.Equal(Header(previous), TextOf(calendar.HeaderLabel).text);
        Assert.Equal(Color.white, TextOf(Cell(previous)).color);
        Assert.Equal(1, Day(previous).SpriteIndex);
        Assert.True(Day(previous).IsEnabled);
    }

    [Theory]
    [InlineData("Next")]
    [InlineData("Exit")]
    public void ChoosingADayPlaysItsDownloadedLevelAndTheWinMenuLeadsBackToTheCalendarShowingItPassed(string winButton)
    {
        // A downloaded day level, unlike the shipped one: its mirror starts at (4, 3).
        File.WriteAllText(Downloaded(Today), "<level cols=\"6\" rows=\"4\" gap=\"0\"><cell x=\"0\" y=\"0\" type=\"LaserSource\"/>" +
            "<cell x=\"3\" y=\"2\" type=\"Receiver\" lasers=\"1\"/><cell x=\"4\" y=\"3\" type=\"Mirror\" moveable=\"true\" winx=\"3\" winy=\"0\"/></level>");
        foreach (var key in new[] { "WasRatingQuestion", "Hard", "Box" })
            PlayerPrefs.SetInt(key, 1);
        BuildCalendar();
        EngineHost.Frame();

        EngineHost.Click(Cell(Today));
        EngineHost.Frames(6);

        Assert.Equal(new[] { "+LoadProgress", "LevelsWithHint" }, EngineHost.LoadedLevels);
        Assert.Equal(ChapterId.Day, SceneSharingInfo.CurrentLevel.Chapter);
        // A day level's index is the date's eight digits of year, month and day read as one
        // integer.
        Assert.Equal(int.Parse(Today.ToString("yyyyMMdd")), SceneSharingInfo.CurrentLevel.Index);
        Assert.Equal(Today, SceneSharingInfo.ChosenDate);
        Assert.Equal(ObjectType.Mirror, PieceAt(4, 3).ObjectType);

        // Moves the mirror to the winning cell (3, 0) given in the file, then waits half a second
        // past the delay after completion so the win menu is up before its button is clicked.
        Drag(4, 3, 3, 0);
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.5f);
        EngineHost.Click(GameObject.Find("WinMenu/" + winButton));
        EngineHost.Frames(2);

        Assert.Equal("Calendar", EngineHost.LoadedLevels.Last());
        // Sprite index 2 marks the day as passed, against 1 for an open day in the first test.
        Assert.Equal(2, Day(Today).SpriteIndex);
    }

    /// <summary>
    /// Making the day unclickable with sprite 3 by hand makes its click load the purchase scene
    /// instead of the level; the back button that returns is the one the scene builder puts in
    /// purchase_calendar.
    /// </summary>
    [Fact]
    public void AClosedDayOpensTheArchivePurchaseWhoseExitReturnsToTheCalendar()
    {
        BuildCalendar();
        EngineHost.Frame();
        Day(Today).IsEnabled = false;
        Day(Today).SpriteIndex = 3;

        EngineHost.Click(Cell(Today));
        EngineHost.Frames(2);
        Assert.Equal(new[] { "purchase_calendar" }, EngineHost.LoadedLevels);

        EngineHost.Click(GameObject.Find("MainScene/StatusPanel/BackBtn"));
        EngineHost.Frame();
        Assert.Equal(new[] { "purchase_calendar", "Calendar" }, EngineHost.LoadedLevels);
    }

    /// <summary>
    /// Only the shown month's files must go, and today keeps sprite 2 after the redraw because its
    /// completion was recorded through LevelsManager, not in the deleted file.
    /// </summary>
    [Fact]
    public void ReloadRemovesTheShownMonthsDownloadedDaysAndRedraws()
    {
        var otherMonth = Today.AddMonths(-1);
        File.WriteAllText(Downloaded(Today), "<level/>");
        File.WriteAllText(Downloaded(otherMonth), "<level/>");
        BuildCalendar();
        EngineHost.Frame();
        LevelsManager.Instance.SetLevelCompleted(new Level(ChapterId.Day, int.Parse(Today.ToString("yyyyMMdd")), 0, "", ""));

        Press("Reload");

        Assert.False(File.Exists(Downloaded(Today)));
        Assert.True(File.Exists(Downloaded(otherMonth)));
        Assert.Equal(2, Day(Today).SpriteIndex);

        // January is not taken for October to December.
        File.WriteAllText(Downloaded(new DateTime(2027, 10, 5)), "<level/>");
        DayLevelsUpdate.RemoveMonthDayLevels(new DateTime(2027, 1, 1));
        Assert.True(File.Exists(Downloaded(new DateTime(2027, 10, 5))));
    }

    [Fact]
    public void AnUpdateListRunsOncePerUpdateNameSkipsMissingLevelsAndRemoveAllEmptiesTheFolder()
    {
        var list = DayLevelsManager.GetFileByName("updatelevels.xml");
        var level = Downloaded(new DateTime(2026, 12, 1));
        File.WriteAllText(list, "<updatelevels><updatelevel name=\"u1\"><level name=\"daylevel_20261201_0.xml\"/>" +
            "<level name=\"daylevel_20261202_0.xml\"/></updatelevel></updatelevels>");
        File.WriteAllText(level, "<level/>");

        // The list holds one update, u1, naming two files of which only the first exists: the run
        // deletes it, passes over the missing one without failing, and leaves an Update_u1 marker
        // that keeps a second run of u1 from deleting again.
        DayLevelsUpdate.Run(list);
        Assert.False(File.Exists(level));
        Assert.True(File.Exists(DayLevelsManager.GetFileByName("Update_u1")));

        File.WriteAllText(level, "<level/>");
        DayLevelsUpdate.Run(list);
        Assert.True(File.Exists(level));

        File.WriteAllText(list, "<levels/>");
        Assert.Equal("XML: Invalid updatelevels", Assert.Throws<Exception>(() => DayLevelsUpdate.Run(list)).Message);

        // The folder must end with no files at all, so whatever the earlier steps left there is
        // removed as well.
        DayLevelsUpdate.RemoveAllDayLevels();
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath));
    }

    /// <summary>
    /// Both the on-screen back button and Escape must load only mainmenu; with CurrentChapter set
    /// to Day first, the label must show the day chapter's name.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackAndEscapeLeadToTheMainMenuUnderTheDayChaptersName(bool escape)
    {
        SceneSharingInfo.CurrentChapter = ChapterId.Day;
        BuildCalendar();
        EngineHost.Frame();
        Assert.Equal("Daily levels", GameObject.Find("StatusPanel/LevelLabel").GetComponent<GUIText>().text);

        if (escape)
            EngineHost.PressKey(KeyCode.Escape);
        else
            EngineHost.Click(GameObject.Find("MainScene/StatusPanel/BackBtn"));
        EngineHost.Frame();

        Assert.Equal(new[] { "mainmenu" }, EngineHost.LoadedLevels);
    }
}
