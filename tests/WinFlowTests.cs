/*
 * Tests the level scene's hint use, the hint shop and the path after a level is won: win menu,
 * next level, exit, rate and advert scenes, final menu and the receiver's effects. Helpers build
 * the level's UI objects by hand. Win sets SceneBuilder so a LevelsWithHint load builds the level
 * scene with its win objects, then starts the level and calls LevelCompleted directly. It then
 * runs past Constants.DelayAfterCompleted, so the step after a win has happened. Tests read
 * EngineHost.LoadedLevels, whose last entry shows where the flow went, and set PlayerPrefs keys to
 * mark a rating question or an advert as already seen.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

public class WinFlowTests : GameTest
{
    /// <summary>The level scene's hint panel and hint button, beside the board.</summary>
    private static (GameObject button, GUIText count) HintControls()
    {
        // The labels are built before the panel component, and the button gets its normal and _e
        // sprites before UseHintBottonObj. One frame runs before returning, so the count label's
        // text is already set when the test reads it.
        var panel = Build("HintStatusPanel", null, p =>
        {
            Text("LevelLabel", p.transform);
            Text("HintCountLabel", p.transform);
            p.AddComponent<HintGameStatusPanel>();
        });
        var button = Button("UseHintButton", null, new Vector3(-7, 4, 0));
        button.AddComponent<LevelsSprites>().sprites = new[]
        {
            new SpriteEx("hint_button", Resources.Load<Sprite>("Textures/Levels/hint_area")),
            new SpriteEx("hint_button_e", Resources.Load<Sprite>("Textures/Levels/hint_area_selected"))
        };
        button.AddComponent<UseHintBottonObj>();
        EngineHost.Frame();
        return (button, panel.transform.FindChild("HintCountLabel").GetComponent<GUIText>());
    }

    /// <summary>The hint shop scene added over the level.</summary>
    private static void BuildHintShop()
    {
        // Everything hangs under one HintScene root, so a single Find shows the whole shop is
        // gone. PurchaseHintsScene is added last, after all its children exist.
        Build("HintScene", null, root =>
        {
            Build("Main Camera", root.transform, c => { c.AddComponent<Camera>(); c.AddComponent<AudioListener>(); });
            var main = Build("MainScene", root.transform, m => { });
            Button("BackBtn", Build("StatusPanel", main.transform, p => { }).transform, new Vector3(7, 4, 0)).AddComponent<BackBtn>();
            foreach (var parent in new[] { "ButtonPurchase20Hints", "ButtonPurchase50Hints", "ButtonPurchaseInfHints" })
            {
                var p = Build(parent, main.transform, g => { });
                Build("ButtonHint", p.transform, g => { g.AddComponent<GUIText>(); g.AddComponent<ObjectCenterLabel>(); });
                Text("Location", p.transform);
            }
            root.AddComponent<PurchaseHintsScene>();
        });
    }

    /// <summary>The level scene's win objects.</summary>
    private static void BuildWinObjects()
    {
        // Six sprite holders for the button states, then a LevelLabel and a ReloadBtn. The three
        // win-menu buttons are numbered 0 for next, 1 for exit and 2 for replay, and they, the
        // NextLevelLabel and the WinLevelPicture start inactive.
        foreach (var name in new[] { "Exit", "ExitPressed", "NextLevel", "NextLevelPressed", "Replay", "ReplayPressed" })
            Build("SpriteButton" + name, null, g => g.AddComponent<SpriteRenderer>());
        Text("LevelLabel", null);
        Button("ReloadBtn", null, new Vector3(7, -4, 0)).AddComponent<GameReloadBtn>();
        Build("WinMenuRoot", null, root =>
        {
            var names = new[] { "NextLevelBtn", "ExitBtn", "ReplayBtn" };
            for (int i = 0; i < 3; i++)
            {
                var b = Button(names[i], root.transform, new Vector3(-2 + 2 * i, -3, 0));
                b.AddComponent<LevelCompletedMenu>().numberOfButton = i;
                b.SetActive(false);
            }
            Build("NextLevelLabel", root.transform, l => l.AddComponent<NextLevel>().localizeKey = "NextLevel").SetActive(false);
        });
        Build("WinLevelRoot", null, r => Build("WinLevelPicture", r.transform, p => { }).SetActive(false));
    }

    /// <summary>Plays a level whose scene holds the win objects and completes it, as its last move would.</summary>
    private static void Win(ChapterId chapter, int number) => Win(LevelOf(chapter, number));

    private static void Win(Level level)
    {
        // Only a LevelsWithHint load builds anything; other loads such as hint, rate or ad just
        // add their names to LoadedLevels.
        EngineHost.SceneBuilder = (name, additive) =>
        {
            if (name == "LevelsWithHint") { BuildLevelScene(); BuildWinObjects(); }
        };
        Camera();
        SceneSharingInfo.CurrentChapter = level.Chapter;
        SceneChange.FromLevelMenuToGame(level);
        // Six frames let the level start. The run then covers the completion delay plus 0.2 s, so
        // the post-win step has run.
        EngineHost.Frames(6);
        LevelCompletedAction.LevelCompleted();
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.2f);
    }

    /// <summary>
    /// Lists only enabled colliders; tests compare their names to see which objects can still be
    /// clicked.
    /// </summary>
    private static BoxCollider2D[] EnabledColliders() =>
        Object.FindObjectsOfType(typeof(BoxCollider2D)).OfType<BoxCollider2D>().Where(c => c.enabled).ToArray();

    [Fact]
    public void HintsShowAreasPlaceAPieceAndCanSolveTheLevel()
    {
        var field = Play(ChapterId.Basic, 2);
        ShopManager.GiveHints(3);
        var (button, count) = HintControls();
        Assert.Equal("3", count.text);

        // The first click shows two hint areas; while they are shown, only the areas and the hint
        // button stay clickable.
        EngineHost.Click(button);
        var areas = Object.FindObjectsOfType(typeof(SelectHintArea)).OfType<SelectHintArea>().ToArray();
        Assert.True(field.HintShown);
        Assert.Equal(2, areas.Length);
        Assert.Equal(areas.Select(a => a.name).Append(button.name).OrderBy(n => n), EnabledColliders().Select(c => c.name).OrderBy(n => n));

        // Clicking again hides the areas without using a hint, so the count stays at 3.
        EngineHost.Click(button);
        EngineHost.Frame();
        Assert.False(field.HintShown);
        Assert.Equal(Pieces().Length + 2, EnabledColliders().Length); // areas gone, the board's and the two buttons' colliders back
        Assert.Equal("3", count.text);

        Drag(4, 2, 3, 0); // onto the other mirror's solution cell
        // Each round clicks the first hint area, which fixes one mirror and uses one hint (3, then
        // 2, then 1 left). After both rounds the level counts as completed.
        for (int used = 1; used <= 2; used++)
        {
            EngineHost.Click(button);
            EngineHost.Click(Object.FindObjectsOfType(typeof(SelectHintArea)).OfType<SelectHintArea>().First().gameObject);
            EngineHost.Frames(10);
            Assert.False(field.HintShown);
            Assert.Empty(Object.FindObjectsOfType(typeof(SelectHintArea)));
            Assert.Equal((3 - used).ToString(), count.text);
            Assert.Equal(used, Pieces().Count(p => p.ObjectType == ObjectType.Mirror && !p.IsMoveable));
            if (used == 1) // the mirror standing on the hinted one's solution took its old cell
                Assert.True(PieceAt(2, 3).IsMoveable && !PieceAt(3, 0).IsMoveable);
        }
        Assert.False(PieceAt(3, 0).IsMoveable);
        Assert.False(PieceAt(3, 3).IsMoveable);
        Assert.True(LevelCompletedAction.IsCompleted);

        // With no unused hints left on the board, a click shows no areas and uses nothing, so the
        // count stays at 1.
        Assert.False(field.HasUnusedHints());
        EngineHost.Click(button);
        Assert.False(field.HintShown);
        Assert.Equal("1", count.text);
    }

    [Fact]
    public void WithNoHintsTheHintButtonOpensTheHintShopOverTheLevelAndItsBackButtonClosesIt()
    {
        Play(ChapterId.Basic, 2);
        var (button, count) = HintControls();
        EngineHost.SceneBuilder = (name, additive) => { if (name == "purchase_hints") BuildHintShop(); };

        // With no hints given, the click adds purchase_hints over the level. It disables the count
        // label, the hint button and the pieces' colliders.
        EngineHost.Click(button);
        EngineHost.Frames(2);

        Assert.Equal("+purchase_hints", EngineHost.LoadedLevels.Last());
        Assert.False(count.enabled);
        Assert.False(button.GetComponent<BoxCollider2D>().enabled);
        Assert.False(PieceAt(2, 3).GetComponent<BoxCollider2D>().enabled);

        // The shop's Back removes the whole HintScene and re-enables the count and every collider.
        EngineHost.Click(GameObject.Find("HintScene/MainScene/StatusPanel/BackBtn"));
        EngineHost.Frame();

        Assert.Null(GameObject.Find("HintScene"));
        Assert.True(count.enabled);
        Assert.All(Object.FindObjectsOfType(typeof(BoxCollider2D)).OfType<BoxCollider2D>(), c => Assert.True(c.enabled));
        Assert.False(GameObject.Find("MainScene").GetComponent<GameField>().HintShown);
    }

    [Fact]
    public void ALevelWithHintTextAddsTheHintSceneWhenItStartsButReplayAndReloadDoNot()
    {
        // Both ways of replaying load LoadProgress additively and then LevelsWithHint for the same
        // level, index 0, with no "+hint" this time and the completion reset.
        foreach (var replay in new[] { "ReplayBtn", "ReloadBtn" })
        {
            Win(ChapterId.Basic, 1);
            Assert.Equal("+hint", EngineHost.LoadedLevels.Last());
            EngineHost.LoadedLevels.Clear();

            EngineHost.Click(GameObject.Find(replay));
            EngineHost.Frames(6);

            Assert.Equal(new[] { "+LoadProgress", "LevelsWithHint" }, EngineHost.LoadedLevels);
            Assert.Equal(0, SceneSharingInfo.CurrentLevel.Index);
            Assert.False(LevelCompletedAction.IsCompleted);
        }
    }

    [Fact]
    public void SolvingALevelShowsTheWinMenuWithItsSoundAndItsHideButtonHidesAndShowsIt()
    {
        // Every non-additive load builds the level and its win objects.
        EngineHost.SceneBuilder = (name, additive) => { if (!additive) { BuildLevelScene(); BuildWinObjects(); } };
        Play(ChapterId.Basic, 1);
        Drag(5, 3, 3, 0);
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.2f);

        var buttons = new[] { "BackBtn", "ButtonHideMenu", "ExitBtn", "NextLevelBtn", "ReloadBtn", "ReplayBtn" };
        Assert.True(LevelCompletedAction.LevelMenuShown);
        // After the win only the win buttons, the hide button, Back and Reload stay clickable, and
        // the level label turns gray.
        Assert.Equal(buttons, EnabledColliders().Select(c => c.name).OrderBy(n => n));
        Assert.Equal(Color.gray, GameObject.Find("LevelLabel").guiText.color);
        Assert.Equal(Localization.GetText("NextLevel"), GameObject.Find("WinMenuRoot/NextLevelLabel").guiText.text);

        Assert.True(LoggedLine("PlayOneShot tada"));
        // Hiding deactivates the win buttons so Find no longer sees them, and shows the win
        // picture; the next click reverses both.
        EngineHost.Click(GameObject.Find("ButtonHideMenu"));
        Assert.Null(GameObject.Find("ExitBtn"));
        Assert.NotNull(GameObject.Find("WinMenuRoot"));
        Assert.NotNull(GameObject.Find("WinLevelRoot/WinLevelPicture"));
        Assert.Equal(new[] { "BackBtn", "ButtonHideMenu", "ReloadBtn" }, EnabledColliders().Select(c => c.name).OrderBy(n => n));

        EngineHost.Click(GameObject.Find("ButtonHideMenu"));
        Assert.Null(GameObject.Find("WinLevelPicture"));
        Assert.Equal(buttons, EnabledColliders().Select(c => c.name).OrderBy(n => n));
    }

    [Fact]
    public void WinMenuNextLevelStartsTheNextLevelAndAfterTheLastGoesToTheMainMenu()
    {
        // Levels 1 and 19 go on to indices 1 and 19. Level 20 is the chapter's last, so its label
        // is empty and NextLevel loads mainmenu, leaving the index at 19.
        foreach (var number in new[] { 1, 19, 20 })
        {
            Win(ChapterId.Basic, number);
            Assert.Equal(number < 20 ? Localization.GetText("NextLevel") : "", GameObject.Find("WinMenuRoot/NextLevelLabel").guiText.text);
            EngineHost.Click(GameObject.Find("NextLevelBtn"));
            EngineHost.Frames(6);
            Assert.Equal(number < 20 ? "LevelsWithHint" : "mainmenu", EngineHost.LoadedLevels.Last());
            Assert.Equal(System.Math.Min(number, 19), SceneSharingInfo.CurrentLevel.Index);
        }
    }

    [Fact]
    public void WinMenuExitAndEscapeGoToTheChapterMenuOrToTheCalendar()
    {
        Win(ChapterId.Basic, 1);
        EngineHost.Click(GameObject.Find("ExitBtn"));
        Assert.Equal("menu", EngineHost.LoadedLevels.Last());

        Win(ChapterId.Basic, 1);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal("menu", EngineHost.LoadedLevels.Last());

        // With the rating flag set the day win does not go to the rate scene, so the win menu
        // appears and its Exit loads the Calendar.
        PlayerPrefs.SetInt("WasRatingQuestion", 1);
        WinDay(5);
        EngineHost.Click(GameObject.Find("ExitBtn"));
        Assert.Equal("Calendar", EngineHost.LoadedLevels.Last());
    }

    [Fact]
    public void NextLevelLabelIsEmptyForDayLevelsAndFromIndex19()
    {
        // A day level and a Basic level at index 19 both leave the label empty when it is built.
        foreach (var level in new[] { new Level(ChapterId.Day, 20261205, 10, "", ""), new Level(ChapterId.Basic, 19, 7, "", "level1") })
        {
            SceneSharingInfo.CurrentLevel = level;
            var label = Build("NextLevelLabel", null, l => l.AddComponent<NextLevel>().localizeKey = "NextLevel");
            Assert.Equal(string.Empty, label.guiText.text);
        }
    }

    /// <summary>Wins the day level of 2026-12-day as the calendar starts it; the last scene loaded.</summary>
    private static string WinDay(int day)
    {
        SceneSharingInfo.ChosenDate = new System.DateTime(2026, 12, day);
        // The level id and resource name come from the day, padded to two digits: day 5 gives 05.
        Win(new Level(ChapterId.Day, 20261200 + day, 10, "", "Levels/Day/daylevel_202612" + day.ToString("00") + "_0"));
        return EngineHost.LoadedLevels.Last();
    }

    [Fact]
    public void AnUnseenDownloadedAdForThisLevelOpensAd2First()
    {
        // The game reads the ad list once a run; forget it afterwards, as a new start would.
        var config = typeof(AdConfigurator).GetField("config", BindingFlags.NonPublic | BindingFlags.Static);
        var isInit = typeof(AdConfigurator).GetField("isInit", BindingFlags.NonPublic | BindingFlags.Static);
        // The advert entry names chapters and a level that Basic level 2 falls in, as the ad2 load
        // below shows.
        System.IO.File.WriteAllText(Application.persistentDataPath + "/updateresh.xml",
            "<updateres><res name=\"ad_basic.png\" action=\"advert\" link=\"http://127.0.0.1/ad\" chapters=\"0,2\" levels=\"1\"/></updateres>");
        try
        {
            Win(ChapterId.Basic, 2);
            Assert.Equal("ad2", EngineHost.LoadedLevels.Last());
            Assert.Equal("ad_basic.png", Ad2Btn.AdConf.name);

            PlayerPrefs.SetInt("ad_basic.png", 1); // what the ad's button keeps once it was used
            // Once its key is set, the same win skips ad2 and shows the win menu.
            Win(ChapterId.Basic, 2);
            Assert.Equal("LevelsWithHint", EngineHost.LoadedLevels.Last());
            Assert.NotNull(GameObject.Find("ExitBtn"));
        }
        finally
        {
            isInit.SetValue(null, false);
            ((System.Collections.IList)config.GetValue(null)).Clear();
        }
    }

    [Fact]
    public void ADayLevelAsksTheRatingOnceThenShowsTheHardAdOnDays1And15AndTheBoxAdOnDays10And25Once()
    {
        // Without the rating flag each day win loads rate in the rating_without_hints state; with
        // the flag, day 5 shows the win menu.
        Assert.Equal("rate", WinDay(5));
        Assert.Equal(RateScene.RateSceneStateEnum.rating_without_hints, RateScene.RateSceneState);
        Assert.Equal("rate", WinDay(1));
        PlayerPrefs.SetInt("WasRatingQuestion", 1); // what the rate scene keeps once it asked
        Assert.Equal("LevelsWithHint", WinDay(5));

        // In each pair the first day loads ad with that app. The second day, after the key named
        // by the enum is set, shows the win menu.
        foreach (var (first, second, ad) in new[] { (1, 15, AdBtn.AdAppEnum.Hard), (25, 10, AdBtn.AdAppEnum.Box) })
        {
            Assert.Equal("ad", WinDay(first));
            Assert.Equal(ad, AdBtn.AdAppNum);
            PlayerPrefs.SetInt(ad.ToString(), 1); // what the ad's button keeps once it was used
            Assert.Equal("LevelsWithHint", WinDay(second));
        }
    }

    [Fact]
    public void AChapterCompletedForTheFirstTimeOpensTheRateSceneOnce()
    {
        // Every level but the first is marked completed, so winning level 1 completes the chapter
        // for the first time: Basic gets without_hints_and_rating, Classic full. Winning level 2
        // afterwards does not load rate again.
        foreach (var (chapter, state) in new[] { (ChapterId.Basic, RateScene.RateSceneStateEnum.without_hints_and_rating), (ChapterId.Classic, RateScene.RateSceneStateEnum.full) })
        {
            foreach (var level in LevelsManager.Instance.GetLevels(chapter).Skip(1))
                LevelsManager.Instance.SetLevelCompleted(level);
            Win(chapter, 1);
            Assert.Equal("rate", EngineHost.LoadedLevels.Last());
            Assert.Equal(state, RateScene.RateSceneState);

            Win(chapter, 2);
            Assert.Equal("LevelsWithHint", EngineHost.LoadedLevels.Last());
        }
    }

    [Fact]
    public void FinalMenuIsLoggedAndLoadedWithNoWinSoundWhileEffectsAreOff()
    {
        Play(ChapterId.Final, 5);
        // Effects are off before the final menu, so no tada is played, yet the GA event is still
        // logged.
        LevelsManager.Instance.soundEffectsTurn(false);
        SceneChange.FromGameToFinalMenu();
        EngineHost.Frame();
        Assert.True(LoggedLine("GA event: level/finalmenu/level_4_4/0"));
        Assert.Equal("finalmenu", EngineHost.LoadedLevels.Last());
        Assert.False(LoggedLine("PlayOneShot tada"));
    }

    private static void AnimationEvent(GameObject target, string method)
    {
        // Calls the named public method with a float 0 on every MonoBehaviour of the target that
        // has it, as an animation event would; components lacking it are skipped.
        foreach (var c in target.GetComponents<MonoBehaviour>())
            c.GetType().GetMethod(method)?.Invoke(c, new object[] { 0f });
    }

    [Fact]
    public void TheLitReceiverTurnsItsFireOnceThenShowsTheActivatedSpriteAndBlicksHoldTheFrameRate()
    {
        Play(ChapterId.Basic, 1);
        var receiver = PieceAt(3, 2).transform;
        var fire = receiver.FindChild("FinalFireEffect/FirstFire");
        Drag(5, 3, 3, 0);
        // After a second of play following the solving move, the bomb sound has played once. The
        // first fire's angle no longer changes, the next fire plays and the receiver shows its
        // activated sprite.
        EngineHost.RunFor(1f);

        Assert.Single(EngineHost.Log, l => l.Contains("PlayOneShot bomb"));
        var angle = fire.localEulerAngles.z;
        EngineHost.Frames(5);
        Assert.Equal(angle, fire.localEulerAngles.z);
        Assert.True(receiver.FindChild("FinalFireEffect/NextFire").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(receiver.FindChild("ElemActivated").GetComponent<SpriteRenderer>().enabled);
        Assert.False(receiver.GetComponent<SpriteRenderer>().enabled);

        // The frame rate is 10 at rest. StartBlick raises it to 25, StopBlick leaves 25, and it
        // falls back to 10 only after some frames.
        Assert.Equal(10, Application.targetFrameRate);
        var blick = receiver.FindChild("Blick").gameObject;
        AnimationEvent(blick, "StartBlick");
        Assert.Equal(25, Application.targetFrameRate);
        AnimationEvent(blick, "StopBlick");
        Assert.Equal(25, Application.targetFrameRate);
        EngineHost.Frames(10);
        Assert.Equal(10, Application.targetFrameRate);
    }
}
