/*
 * Checks the game's shared services: level progress and points in LevelsManager and their survival
 * across Restart, the chapter config chosen by install seconds, chapter rules and costs, localized
 * texts and the language file, the single sound object, the simple menu buttons, and the choice of
 * analytics provider. State is changed through the game's own calls and read back from
 * PlayerPrefs, the engine log or the names of loaded levels.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

public class FoundationTests : GameTest
{
    private static LevelsManager Levels
    {
        get { return LevelsManager.Instance; }
    }

    /// <summary>
    /// Progress keys are level_, the chapter's number, a slash and a number; Basic's number is 0,
    /// as level_0/4 appears once Basic's first level is done.
    /// </summary>
    [Fact]
    public void CompletingALevelAddsItsPointsOnceOpensTheNextGroupAndSurvivesARestart()
    {
        foreach (ChapterId chapter in new[] { ChapterId.Basic, ChapterId.Extra })
            Assert.Equal(1, PlayerPrefs.GetInt(string.Format("level_{0}/3", (int)chapter)));
        Assert.False(PlayerPrefs.HasKey("level_0/4"));

        // The first completion clears LastSetComplitedIsNotFirst and writes level_0/4; the repeat
        // sets the flag and must not add points again, so Points stays 3, and Restart reads both
        // back.
        Levels.SetLevelCompleted(LevelOf(ChapterId.Basic, 1));
        Assert.False(LevelsManager.LastSetComplitedIsNotFirst);
        Assert.Equal(1, PlayerPrefs.GetInt("level_0/4"));
        Levels.SetLevelCompleted(LevelOf(ChapterId.Basic, 1));
        Assert.True(LevelsManager.LastSetComplitedIsNotFirst);
        Assert.Equal(3, Levels.Points);

        Restart();
        Assert.Equal(3, Levels.Points);
        Assert.True(Levels.IsLevelComplited(LevelOf(ChapterId.Basic, 1)));
        Assert.False(Levels.IsLevelComplited(LevelOf(ChapterId.Basic, 2)));
    }

    /// <summary>
    /// 44 and 45 pin the edge between Common3 and the plain Common config.
    /// </summary>
    [Theory]
    [InlineData(0, "Levels/Common1")]
    [InlineData(20, "Levels/Common2")]
    [InlineData(44, "Levels/Common3")]
    [InlineData(45, "Levels/Common")]
    public void TheChapterConfigIsPickedByInstallSeconds(int seconds, string config)
    {
        // Saved before Restart so the new start reads these seconds; Royal must have 20 levels
        // whichever config is picked.
        PlayerPrefs.SetInt(Constants.InstallSeconds, seconds);
        PlayerPrefs.Save();
        Restart();
        Assert.Contains("strConfigPath " + config, EngineHost.Log);
        Assert.Equal(20, Levels.GetLevels(ChapterId.Royal).Length);
    }

    [Fact]
    public void ChaptersFollowTheirRules()
    {
        // Assert.Same needs the very object LevelOf gives for level 2, not an equal copy; level 20
        // is Classic's last, so it has no next.
        Assert.Same(LevelOf(ChapterId.Classic, 2), Levels.GetNextLevel(LevelOf(ChapterId.Classic, 1)));
        Assert.Null(Levels.GetNextLevel(LevelOf(ChapterId.Classic, 20)));
        Assert.False(Levels.IsChapterCompleted(ChapterId.Classic));
        foreach (var level in Levels.GetLevels(ChapterId.Classic))
            Levels.SetLevelCompleted(level);
        Assert.True(Levels.IsChapterCompleted(ChapterId.Classic));
        Assert.Equal(170, Levels.Points);
        // ShopManager answers that all levels are free, so every chapter is open and available.
        Assert.True(Levels.IsAllChaptersUnlocked());
        Assert.True(Levels.IsAllChaptersAvailable());
        Assert.Equal(130, Levels.GetChapterCost(ChapterId.Extra));
    }

    /// <summary>
    /// Clearing Localization's private _inittialized flag makes the next GetText load the texts
    /// again in the culture just set, instead of keeping those already loaded.
    /// </summary>
    private static string TextIn(string culture, string key)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        typeof(Localization).GetField("_inittialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        return Localization.GetText(key);
    }

    [Fact]
    public void TextsComeInTheMachinesLanguageThroughTheJavaSide()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            Assert.Equal("Базовый", TextIn("ru-RU", "BasicChapter"));
            Assert.Equal("Basic", TextIn("en-US", "BasicChapter"));
            Assert.Equal("Basis", TextIn("de-DE", "BasicChapter"));
            Assert.Equal("Loading...", TextIn("sw-KE", "Loading"));
            Assert.Equal("UNKNOWN", Localization.GetText("no such key"));
            Assert.Equal("Advanced", Levels.GetChapterName(ChapterId.Advance));
            var label = Build("Label", null, g => { g.AddComponent<GUIText>(); g.AddComponent<LocalizationText>().localizeKey = "Loading"; });
            Assert.Equal("Loading...", label.guiText.text);
        }
        finally
        {
            // Restores the machine's culture and reloads texts in it, so later tests do not
            // inherit the last language set here.
            CultureInfo.CurrentUICulture = culture;
            TextIn(culture.Name, "Loading");
        }
    }

    [Fact]
    public void EveryTextHasAllFourteenLanguages()
    {
        var keys = new[] { "en", "ru", "de", "fr", "it", "es", "ne", "hu", "po", "tu", "kr", "jp", "ch", "in" };
        var texts = System.Xml.Linq.XDocument.Parse(Resources.Load<TextAsset>("localization").text).Root.Elements("text").ToList();
        Assert.NotEmpty(texts);
        Assert.All(texts, t => Assert.Equal(keys, t.Elements().Where(c => c.Value.Trim() != "").Select(c => c.Name.LocalName)));
    }

    [Fact]
    public void TheSoundSourceIsMadeOnceKeptAcrossLoadsAndFollowsTheSettings()
    {
        Camera();
        var sound = SoundScript.GetInstance();
        sound.PlayLevelTheme();
        sound.PlayLevelTheme();
        Application.LoadLevel("mainmenu");
        EngineHost.Frame();
        Assert.Same(sound, SoundScript.GetInstance());
        Assert.Single(EngineHost.Log, l => l == "AudioSource.Play level-theme");
        var sources = sound.GetComponents<AudioSource>();
        Assert.True(sources[1].isPlaying);

        // One click is logged before effects are turned off and the drop after is not; muting both
        // sources follows the two settings, and stopping the theme halts source 1, which played
        // it.
        sound.Play("click");
        Levels.soundEffectsTurn(false);
        Levels.soundMusicTurn(false);
        sound.Play("drop");
        Assert.True(LoggedLine("PlayOneShot click1"));
        Assert.False(LoggedLine("PlayOneShot drop2"));
        Assert.True(sources[0].mute && sources[1].mute);
        sound.StopBackgroundTheme();
        Assert.False(sources[1].isPlaying);
    }

    private static GameObject Button<T>(Action<T> setUp) where T : MonoBehaviour
    {
        return Build(typeof(T).Name, null, g =>
        {
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<BoxCollider2D>();
            setUp(g.AddComponent<T>());
        });
    }

    [Fact]
    public void TheSoundButtonTogglesTheMusicSettingAndItSurvivesARestart()
    {
        Camera();
        var on = Resources.Load<Sprite>("Textures/Levels/mirror");
        var off = Resources.Load<Sprite>("Textures/Levels/teleport");
        var button = Button<SoundsBtn>(b => { b.music = true; b.spriteOn = on; b.spriteOff = off; });
        Assert.Same(on, button.GetComponent<SpriteRenderer>().sprite);

        // With music = true the click toggles only the music setting: effects stay on, and the off
        // state holds after Restart.
        EngineHost.Click(button);

        Assert.Same(off, button.GetComponent<SpriteRenderer>().sprite);
        Assert.True(Levels.isSoundEffectsOn);
        Restart();
        Assert.False(Levels.isSoundMusicOn);
    }

    [Fact]
    public void SettingsAboutAndBackButtonsActOnlyOnAReleaseOverThem()
    {
        Camera();
        EngineHost.Click(Button<SettingsBtn>(b => { }));
        Assert.Equal("settings", EngineHost.LoadedLevels.Last());
        Camera();
        EngineHost.Click(Button<AboutBtn>(b => { }));
        Assert.Equal("about", EngineHost.LoadedLevels.Last());

        Camera();
        // A press on the back button dragged to (4, 4) is released away from it and must not end
        // the scene; a click over it ends it once.
        int ended = 0;
        var back = Button<BackBtn>(b => b.EndSceneFunc = () => ended++);
        EngineHost.Drag(back.transform.position, new Vector3(4, 4, 0));
        Assert.Equal(0, ended);
        EngineHost.Click(back);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void AnalyticsGoToTheStubWhileStatisticsAreOffAndToGoogleAnalyticsOtherwise()
    {
        // Switching statistics off picks the stub provider and stores StatisticsOff = 1; switching
        // on picks the Google Analytics provider, which logs an event with its four arguments
        // joined by slashes, and stores 0.
        Analitics.Enabled = false;
        Assert.IsType<AnaliticsStub>(Analitics.Provider);
        Assert.Equal(1, PlayerPrefs.GetInt("StatisticsOff"));

        Analitics.Enabled = true;
        Analitics.Provider.LogEvent("level", "hint", "level_0_0", 2);
        Assert.IsType<GoogleAnaliticsProvider>(Analitics.Provider);
        Assert.Contains("GA event: level/hint/level_0_0/2", EngineHost.Log);
        Assert.Equal(0, PlayerPrefs.GetInt("StatisticsOff"));
    }
}
