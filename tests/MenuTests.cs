/*
 * Drives the game's menu scripts through a simulated engine host. Each test builds a scene by hand
 * from GameObjects and components, runs frames, then checks sprites, texts, PlayerPrefs, log lines
 * and the list of loaded scenes. MainMenu and LevelMenu assemble the two menu layouts, and
 * Complete marks levels done in LevelsManager beforehand. SceneSharingInfo carries the chosen
 * chapter and level that the assertions read. Completed levels, PlayerPrefs and the current
 * chapter are read by the menus when they start, so tests set them before building the scene.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.Loader;
using System.Threading;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Six chapter buttons; Day is left out because MainMenu always adds its own DayBtn with a
    /// different component.
    /// </summary>
    static readonly ChapterId[] AllButDay = { ChapterId.Basic, ChapterId.Classic, ChapterId.Advance, ChapterId.Royal, ChapterId.Final, ChapterId.Extra };
    /// <summary>
    /// Text colour the press test expects on ButtonText while the mouse is held down.
    /// </summary>
    static readonly Color Orange = new Color32(255, 182, 0, 255);

    /// <summary>
    /// Gives the object a sprite set with one entry per enum member, each sprite named after its
    /// member, so a test can tell which sprite a script picked by reading its name.
    /// </summary>
    static void Sprites<T, TEnum>(GameObject g) where T : Sprites<TEnum> where TEnum : struct
    {
        g.AddComponent<T>().sprites = Enum.GetNames(typeof(TEnum)).Select(n => new SpriteEx(n, Named(n))).ToArray();
    }

    /// <summary>
    /// A 1x1 texture is enough, since only the sprite's name is ever compared.
    /// </summary>
    static Sprite Named(string name)
    {
        var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    /// <summary>
    /// The SpriteRenderer and BoxCollider2D are added before setUp. The script added there finds
    /// them at start, and a click at the button's position can hit it.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, Action<GameObject> setUp)
    {
        return Build(name, parent, b =>
        {
            b.transform.position = new Vector3(x, y, 0);
            b.AddComponent<SpriteRenderer>();
            b.AddComponent<BoxCollider2D>();
            setUp(b);
        });
    }

    /// <summary>
    /// Fails the test with an exception when nothing is found at the path or no sprite is set.
    /// </summary>
    static string SpriteOf(string path)
    {
        return GameObject.Find(path).GetComponent<SpriteRenderer>().sprite.name;
    }

    static string TextOf(string path)
    {
        return GameObject.Find(path).guiText.text;
    }

    /// <summary>The main menu: a button a chapter (Day's with its menu button), a level-menu button for Royal, the status panel.</summary>
    static void MainMenu(ChapterId[] chapters, params int[] diamonds)
    {
        Camera();
        Build("MainMenu", null, m =>
        {
            Sprites<MainMenuSprites, MainMenuSpritesEnum>(m);
            m.AddComponent<MainScene>();
            m.AddComponent<LevelsBtnCheck>();
            Build("StatusPanel", m.transform, p => { Text("CrystalCount", p.transform); p.AddComponent<MainMenuStatusPanel>(); });
            // Chapter i sits at (0, 4 - i): the first at y = 4, the sixth at y = -1, above DayBtn
            // at y = -3.
            for (int i = 0; i < chapters.Length; i++)
            {
                Button(chapters[i] + "Btn", m.transform, 0, 4 - i, b =>
                {
                    Text("ButtonText", b.transform);
                    Build("Crystal", b.transform, c => { });
                    Text("CrystalCount", b.transform);
                    // One Diamond per requested number, named "Diamond" + n with LevelNum = n.
                    // Diamond20 on ClassicBtn therefore belongs to level 20 of Classic.
                    foreach (var n in diamonds)
                        Build("Diamond" + n, b.transform, d => { d.AddComponent<SpriteRenderer>(); d.AddComponent<Diamond>().LevelNum = n; });
                    b.AddComponent<LevelsBtn>().ChapterId = chapters[i];
                });
            }
            // Royal's level-menu button shares the top row with the first chapter button, at x =
            // 3.
            Button("MainMenuButton4Menu", m.transform, 3, 4, b => b.AddComponent<LevelsBtnMenu>().ChapterId = ChapterId.Royal);
            Button("MainMenuButton7Menu", m.transform, 3, -3, b => b.AddComponent<LevelDayBtnMenu>());
            Button("DayBtn", m.transform, 0, -3, b => { Text("ButtonText", b.transform); b.AddComponent<LevelDayBtn>(); });
        });
        // One frame lets the new components start before the caller asserts.
        EngineHost.Frame();
    }

    /// <summary>
    /// Indexes are zero-based and reach LevelOf as i + 1. Complete(c, 0, 1) therefore marks the
    /// levels the menu shows as 1 and 2.
    /// </summary>
    static void Complete(ChapterId chapter, params int[] indexes)
    {
        foreach (var i in indexes)
            LevelsManager.Instance.SetLevelCompleted(LevelOf(chapter, i + 1));
    }

    [Fact]
    public void MainMenuStartsDownloadsPlaysTheMenuThemeTriesSignInShowsThePointsAndQuitsOnEscape()
    {
        PlayerPrefs.SetInt("Points", 12);
        PlayerPrefs.Save();
        Restart();
        // Set to true so the assertion below shows the main menu clears it.
        SceneSharingInfo.ReturnToMainMenuFromGame = true;

        MainMenu(AllButDay);

        Assert.Equal("12", TextOf("StatusPanel/CrystalCount"));
        Assert.True(LoggedLine("AudioSource.Play music_menu"));
        Assert.Equal(1, PlayerPrefs.GetInt("SocialSignInTry"));
        Assert.False(SceneSharingInfo.ReturnToMainMenuFromGame);
        // With all six chapter buttons present, no chapter-check message is expected in the log.
        Assert.False(LoggedLine("глав"));
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);

        // A new start of the game in a fresh copy of the scripts: the menu's DownloadManager.Init starts the update timer.
        var fresh = new AssemblyLoadContext(null).LoadFromAssemblyPath(typeof(MainScene).Assembly.Location);
        long timers = Timer.ActiveCount;
        fresh.GetType(typeof(Assets.Scripts.DownloadManagerNS.DownloadManager).FullName).GetMethod("Init").Invoke(null, null);
        Assert.Equal(timers + 1, Timer.ActiveCount);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LevelsBtnCheckLogsAMissingOrADoubledChapterButton(bool doubled)
    {
        // Either five chapter buttons, or the same five plus a second Basic button, six in all.
        MainMenu(doubled ? AllButDay.Take(5).Append(ChapterId.Basic).ToArray() : AllButDay.Take(5).ToArray());

        // The count message is expected only for the five-button layout, while the duplicate
        // message is expected in both cases.
        Assert.Equal(!doubled, LoggedLine("Количество глав уровней у элемента не соответствует"));
        Assert.True(LoggedLine("Дублируется глава уровня у объекта"));
    }

    [Fact]
    public void ChapterButtonShowsItsNameCostAndDiamondsAndATapResumesAfterTheLastCompletedLevel()
    {
        // Levels 1 and 2 of Classic are done; the red diamonds and the resume point below follow
        // from this.
        Complete(ChapterId.Classic, 0, 1);
        MainMenu(new[] { ChapterId.Classic }, 1, 2, 3, 20);

        Assert.Equal("Classic", TextOf("ClassicBtn/ButtonText"));
        var cost = GameObject.Find("ClassicBtn").transform.Find("CrystalCount").gameObject;
        // The cost text holds 15 but its object is switched off, and no active Crystal child is
        // found.
        Assert.Equal("15", cost.guiText.text);
        Assert.False(cost.activeSelf);
        Assert.Null(GameObject.Find("ClassicBtn/Crystal"));
        // Diamonds 1 and 2 are red because those levels are done, 3 shows the plain sprite and 20
        // the second one.
        Assert.Equal(new[] { "mainmenu_diamond_red", "mainmenu_diamond_red", "mainmenu_diamond", "mainmenu_diamond2" },
            new[] { 1, 2, 3, 20 }.Select(n => SpriteOf("ClassicBtn/Diamond" + n)));

        var button = GameObject.Find("ClassicBtn");
        // Pressing over the button shows the pressed sprite and orange text. Moving to x = -6
        // before release cancels the tap, restoring the sprite and loading nothing.
        EngineHost.MoveMouse(EngineHost.ScreenPoint(button.transform.position));
        EngineHost.PressMouse();
        EngineHost.Frame();
        Assert.Equal("main_button_e", SpriteOf("ClassicBtn"));
        Assert.Equal(Orange, GameObject.Find("ClassicBtn/ButtonText").guiText.color);
        EngineHost.MoveMouse(EngineHost.ScreenPoint(new Vector3(-6, 0, 0)));
        EngineHost.ReleaseMouse();
        EngineHost.Frames(5);
        Assert.Equal("main_button", SpriteOf("ClassicBtn"));
        Assert.Empty(EngineHost.LoadedLevels);

        // With levels 1 and 2 done, the click starts index 2 of Classic in the hint-level scene
        // and sets the flag to return to the main menu.
        EngineHost.Click(button);
        EngineHost.Frames(5);
        Assert.Contains("LevelsWithHint", EngineHost.LoadedLevels);
        Assert.Equal(2, SceneSharingInfo.CurrentLevel.Index);
        Assert.Equal(ChapterId.Classic, SceneSharingInfo.CurrentLevel.Chapter);
        Assert.True(SceneSharingInfo.ReturnToMainMenuFromGame);
    }

    [Theory]
    [InlineData(new[] { 0, 19 }, "LevelsWithHint")]
    [InlineData(null, "menu")]
    public void ChapterButtonAfterTheLastLevelStartsTheFirstUncompletedOneOrOpensTheLevelMenu(int[] completed, string scene)
    {
        // {0, 19} leaves index 1 as the first undone level. Null completes all twenty, so the
        // button opens the level menu instead.
        Complete(ChapterId.Basic, completed ?? Enumerable.Range(0, 20).ToArray());
        MainMenu(new[] { ChapterId.Basic });

        EngineHost.Click(GameObject.Find("BasicBtn"));
        EngineHost.Frames(5);

        // Entries starting with "+" are skipped when picking the scene the click opened.
        Assert.Equal(scene, EngineHost.LoadedLevels.First(l => !l.StartsWith("+")));
        Assert.Equal(ChapterId.Basic, SceneSharingInfo.CurrentChapter);
        if (scene == "LevelsWithHint")
            Assert.Equal(1, SceneSharingInfo.CurrentLevel.Index);
    }

    [Theory]
    [InlineData("MainMenuButton4Menu", "menu", ChapterId.Royal)]
    [InlineData("DayBtn", "Calendar", ChapterId.Day)]
    [InlineData("MainMenuButton7Menu", "Calendar", ChapterId.Day)]
    public void MenuButtonsOpenTheChaptersLevelMenuOrTheDayCalendar(string button, string scene, ChapterId chapter)
    {
        // Starting from Basic shows that each button writes its own chapter.
        SceneSharingInfo.CurrentChapter = ChapterId.Basic;
        MainMenu(AllButDay);

        EngineHost.Click(GameObject.Find(button));

        // Exactly one scene loads, straight from the click with no extra frames.
        Assert.Equal(new[] { scene }, EngineHost.LoadedLevels);
        Assert.Equal(chapter, SceneSharingInfo.CurrentChapter);
    }

    /// <summary>The level menu of the current chapter: status panel with back button, a level button a number.</summary>
    static void LevelMenu(params int[] numbers)
    {
        Camera();
        Build("MainScene", null, m =>
        {
            Sprites<MenuSprites, MenuSpritesEnum>(m);
            m.AddComponent<MenuPrepare>();
            Build("StatusPanel", m.transform, p =>
            {
                Text("LevelLabel", p.transform);
                Button("BackBtn", p.transform, -6, 4, b => b.AddComponent<BackBtn>());
                p.AddComponent<MenuStatusPanel>();
            });
            Build("Levels", m.transform, l =>
            {
                foreach (var n in numbers)
                    Button("Level" + n, l.transform, n % 5 - 2, 2 - n / 5, b =>
                    {
                        Build("Crystal", b.transform, c => { });
                        Text("CrystalCount", b.transform);
                        Text("LevelLabel", b.transform);
                        b.AddComponent<LevelBtn>().LevelNum = n;
                    });
                l.AddComponent<LevelBtnsInitializer>();
            });
        });
        EngineHost.Frame();
    }

    [Fact]
    public void LevelMenuShowsTheChapterAndEachLevelsStateAndATapStartsAnOpenLevelButNotALockedOne()
    {
        Complete(ChapterId.Classic, 0);
        SceneSharingInfo.CurrentChapter = ChapterId.Classic;
        var all = Enumerable.Range(0, 21).ToArray(); // twenty levels and a button with none
        var levels = all.SkipLast(1);
        LevelMenu(all);

        Assert.Equal("Classic", TextOf("StatusPanel/LevelLabel"));
        // Labels are one-based and right-aligned to two characters: " 1" for Level0, "21" for
        // Level20.
        Assert.Equal(all.Select(n => $"{n + 1,2}"), all.Select(n => TextOf("Level" + n + "/LevelLabel")));
        // Cost rises by one every two levels: Level0 shows 4, Level19 shows 13.
        Assert.Equal(levels.Select(n => (4 + n / 2).ToString()), levels.Select(n => TextOf("Level" + n + "/CrystalCount")));
        // Only index 0 is complete, indexes 1 to 19 are open, and the button past the twentieth
        // level is locked.
        Assert.Equal(all.Select(n => n == 0 ? "ButtonCompleted" : n < 20 ? "Button" : "ButtonLocked"), all.Select(n => SpriteOf("Levels/Level" + n)));
        Assert.Null(GameObject.Find("Level20/Crystal"));

        // A click on the locked button loads nothing.
        EngineHost.Click(GameObject.Find("Level20"));
        EngineHost.Frames(5);
        Assert.Empty(EngineHost.LoadedLevels);
        foreach (var n in levels)
        {
            // The host is reset and the menu rebuilt for each level, since every accepted click
            // loads a scene.
            EngineHost.Reset();
            LevelMenu(all);
            EngineHost.Click(GameObject.Find("Level" + n));
            EngineHost.Frames(5);
            Assert.Contains("LevelsWithHint", EngineHost.LoadedLevels);
            Assert.Equal(n, SceneSharingInfo.CurrentLevel.Index);
        }
    }

    [Fact]
    public void LevelMenuRefusesDoubledLevelNumbers()
    {
        SceneSharingInfo.CurrentChapter = ChapterId.Basic;

        // Two buttons with number 1 make the menu throw while it starts.
        var error = Assert.Throws<Exception>(() => LevelMenu(1, 1));

        Assert.Contains("Дублируется номер уровня", error.Message);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LevelMenuBackButtonAndEscapeLeadToTheMainMenu(bool escape)
    {
        LevelMenu(0);

        if (escape)
            EngineHost.PressKey(KeyCode.Escape);
        else
            EngineHost.Click(GameObject.Find("BackBtn"));
        EngineHost.Frame();

        // Both ways load only the main menu scene.
        Assert.Equal(new[] { "mainmenu" }, EngineHost.LoadedLevels);
    }

    [Fact]
    public void PlayButtonsShowThePlaySpriteAndConnectorForOpenLevelsHideOutOfRangeAndATapStartsTheLevel()
    {
        SceneSharingInfo.CurrentChapter = ChapterId.Advance;
        Camera();
        // Scene objects carrying the lock, play and play-next sprites by name, for LevelMenuScript
        // to find.
        foreach (var name in new[] { "SpriteLock", "SpritePlay", "SpritePlayPressed", "SpritePlayNext", "SpritePlayNextPressed" })
            Build(name, null, g => g.AddComponent<SpriteRenderer>().sprite = Named(name));
        // Buttons 2 and 19 lie inside the chapter's range, 20 and 21 past it. x = n % 5 - 2 gives
        // 0, 2, -2 and -1.
        foreach (var n in new[] { 2, 19, 20, 21 })
            Button("Play" + n, null, n % 5 - 2, 0, b =>
            {
                // Connectors start enabled only for 20 and 21. The checks below show the script
                // turns them on for 2 and 19 and off for 20 and 21.
                var conn = Build("Conn" + n, null, c => c.AddComponent<SpriteRenderer>().enabled = n >= 20);
                var play = b.AddComponent<LevelMenuScript>();
                play.btnNumLevel = n;
                play.conn = conn;
            });
        EngineHost.Frame();

        Assert.Equal("SpritePlay", SpriteOf("Play2"));
        Assert.Equal("SpritePlay", SpriteOf("Play19"));
        Assert.True(GameObject.Find("Conn2").renderer.enabled && GameObject.Find("Conn19").renderer.enabled);
        Assert.False(GameObject.Find("Play21").renderer.enabled);
        Assert.False(GameObject.Find("Conn21").renderer.enabled);
        // Past the chapter's twenty levels: hidden, and a tap starts nothing.
        Assert.False(GameObject.Find("Play20").renderer.enabled || GameObject.Find("Conn20").renderer.enabled);
        EngineHost.Click(GameObject.Find("Play20"));
        EngineHost.Frames(5);
        Assert.Empty(EngineHost.LoadedLevels);

        // Play19 starts level index 19 of the current chapter, Advance.
        EngineHost.Click(GameObject.Find("Play19"));
        EngineHost.Frames(5);
        Assert.Contains("LevelsWithHint", EngineHost.LoadedLevels);
        Assert.Equal(19, SceneSharingInfo.CurrentLevel.Index);
        Assert.Equal(ChapterId.Advance, SceneSharingInfo.CurrentLevel.Chapter);
    }
}
