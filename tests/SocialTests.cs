/*
 * Tests the social side of the game: sign-in, leaderboard posting, sharing and like buttons, the
 * rate scene, the advert scenes and the resource download and update path. Each test builds its
 * scene from GameObjects with the components under test, presses them by name and runs frames
 * through EngineHost. It then checks logged lines, opened URLs, loaded levels and PlayerPrefs. The
 * constructor drops the social manager before each test, and Dispose empties AdConfigurator's
 * static ad list so the next test reads it again. Serve puts files in a local ResourceServer and
 * routes the default web proxy to it, so the game's web requests reach those files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Assets.Scripts.Common;
using Assets.Scripts.DownloadManagerNS;
using GooglePlayGames;
using GooglePlayGames.Native;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;
using State = RateScene.RateSceneStateEnum;

public class SocialTests : GameTest, IDisposable
{
    /// <summary>
    /// Leaderboard id that the scores in PlayGamesPlatform.Scores and the logged report and show
    /// lines are expected under.
    /// </summary>
    const string Board = "YOUR_LEADERBOARD_ID";
    /// <summary>
    /// Reaches private static or instance members by reflection, to reset statics between tests and
    /// to call the download timer's callback directly.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    // An advert picture: 800 x 1100, colour (200, 100, 50).
    const string AdPng = "iVBORw0KGgoAAAANSUhEUgAAAyAAAARMAQMAAABbL2WEAAAAA1BMVEXIZDLxgAUBAAAAg0lEQVR42u3BMQEAAADCoPVPbQ0PoAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA4NsAsgsAARlpjH0AAAAASUVORK5CYII=";

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test.
    /// </summary>
    public SocialTests()
    {
        NewSocialStart();
        Analitics.Enabled = true;
    }

    /// <summary>Forgets the adverts read here, as a new start does.</summary>
    public new void Dispose()
    {
        // Resets AdConfigurator's private isInit flag and empties its config list, so an ad list
        // read from updateresh.xml in one test is not kept for later ones. The class lists
        // IDisposable again, so xUnit's disposal call reaches this method, which then runs the
        // base cleanup.
        typeof(AdConfigurator).GetField("isInit", Hidden).SetValue(null, false);
        ((System.Collections.IList)typeof(AdConfigurator).GetField("config", Hidden).GetValue(null)).Clear();
        base.Dispose();
    }

    static void NewSocialStart()
    {
        // Nulls the private defaultManager field, dropping the manager an earlier start made, then
        // signs the platform out.
        typeof(SocialGameManager).GetField("defaultManager", Hidden).SetValue(null, null);
        PlayGamesPlatform.Instance.SignOut();
    }

    /// <summary>
    /// The points are written and saved before the base class's Reset and Restart, and the social
    /// manager is dropped last. A test can thus start again with a known score: NewStart(7) leads
    /// to 7 under Board once signed in.
    /// </summary>
    static void NewStart(int points = 0)
    {
        PlayerPrefs.SetInt("Points", points);
        PlayerPrefs.Save();
        Reset();
        Restart();
        NewSocialStart();
    }

    /// <summary>
    /// One frame runs the menu's start-up; the first test expects sign-in to have happened by then.
    /// </summary>
    static void MainMenu()
    {
        Camera();
        Build("MainScene", null, g => g.AddComponent<MainScene>());
        Frame();
    }

    static bool SignedIn => SocialGameManager.DefaultManager.isSignedIn;

    /// <summary>
    /// Each call makes a distinct sprite object, so Assert.Same can tell the button's states apart.
    /// </summary>
    static Sprite NewSprite() => Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// The SpriteRenderer lets tests read the shown sprite and the BoxCollider2D lets Click hit the
    /// object. setUp runs inside the build callback right after T is added, so its fields are set
    /// before any later Frame.
    /// </summary>
    static T Button<T>(string name, Transform parent, float x, float y, Action<T> setUp = null) where T : Component
    {
        return Build(name, parent, g =>
        {
            g.transform.position = new Vector3(x, y, 0);
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<BoxCollider2D>();
            var c = g.AddComponent<T>();
            setUp?.Invoke(c);
        }).GetComponent<T>();
    }

    static Sprite SpriteOf(Component c) => c.GetComponent<SpriteRenderer>().sprite;

    /// <summary>
    /// GameObject.Find gives null when no active object has the name, so a press can only reach
    /// objects that still exist.
    /// </summary>
    static void Press(string name) => Click(GameObject.Find(name));

    static string Data(string name) => Path.Combine(Application.persistentDataPath, name);

    /// <summary>
    /// Writes each (name, text) pair into persistentDataPath/served and serves that folder. It then
    /// routes the default web proxy to the server, so requests the game makes to its own addresses
    /// are answered from these files. Callers dispose the server with using.
    /// </summary>
    static ResourceServer Serve(params (string name, string text)[] files)
    {
        var folder = Directory.CreateDirectory(Data("served")).FullName;
        foreach (var f in files) File.WriteAllText(Path.Combine(folder, f.name), f.text);
        var server = new ResourceServer(folder);
        WebRequest.DefaultWebProxy = new WebProxy(server.Address);
        return server;
    }

    [Fact]
    public void MainMenuSignsInOnTheFirstStartAndAgainOnlyAfterASuccess()
    {
        PlayGamesPlatform.TestAccount = "player";
        NewStart(7);
        MainMenu();
        Assert.True(SignedIn);
        Assert.Equal(7, PlayGamesPlatform.Scores[Board]);
        // A start after a successful sign-in signs in again.
        NewStart();
        MainMenu();
        Assert.True(SignedIn);

        // With no account the attempt fails and is logged. The start after that makes no sign-in
        // attempt, even once an account is set again, so no line starting "PlayGames: sign" is
        // logged.
        PlayGamesPlatform.TestAccount = null;
        NewStart();
        MainMenu();
        Assert.True(LoggedLine("sign-in failed"));
        PlayGamesPlatform.TestAccount = "player";
        NewStart();
        MainMenu();
        Assert.False(LoggedLine("PlayGames: sign"));
    }

    [Fact]
    public void SignButtonSignsInAndOutAndItsSpriteFollows()
    {
        NewStart(5);
        Camera();
        var button = Button<SocialGameSignBtn>("SignBtn", null, 0, 0, b => { b.SignedBtn = NewSprite(); b.UnsignedBtn = NewSprite(); b.PressedBtn = NewSprite(); });
        Frame();
        Assert.Same(button.UnsignedBtn, SpriteOf(button));
        // The account is set only after the first frame, so the button starts unsigned and the
        // press is what signs in.
        PlayGamesPlatform.TestAccount = "player";

        Press("SignBtn");
        Frame();
        Assert.True(SignedIn);
        Assert.Same(button.SignedBtn, SpriteOf(button));
        Assert.Equal(5, PlayGamesPlatform.Scores[Board]);

        // A second press signs out and stores 0 under SocialSignIn.
        Press("SignBtn");
        Frame();
        Assert.False(SignedIn);
        Assert.Same(button.UnsignedBtn, SpriteOf(button));
        Assert.Equal(0, PlayerPrefs.GetInt("SocialSignIn"));
    }

    [Fact]
    public void CompletingALevelPostsThePointsWhileSignedIn()
    {
        PlayGamesPlatform.TestAccount = "player";
        SocialGameManager.DefaultManager.SignIn(ok => { });
        Play(ChapterId.Basic, 1);

        // This move solves Basic level 1 while signed in, and its 3 points are expected on the
        // leaderboard.
        Drag(5, 3, 3, 0);

        Assert.Equal(3, PlayGamesPlatform.Scores[Board]);
    }

    [Fact]
    public void LeaderboardButtonSignsInFirstThenPostsAndShowsTheLeaderboard()
    {
        Camera();
        var button = Button<SocialGameLeaderboardBtn>("Board", null, 0, 0, b => { b.NormalBtn = NewSprite(); b.PressedBtn = NewSprite(); b.DisableBtn = NewSprite(); });
        Frame();
        Assert.Same(button.DisableBtn, SpriteOf(button));
        // Both calls are made with no account: the show call and the press try to sign in and
        // fail.
        SocialGameManager.DefaultManager.ShowAllLeaderboards();
        Press("Board");

        PlayGamesPlatform.TestAccount = "player";
        Press("Board");
        Frame();
        Assert.Same(button.NormalBtn, SpriteOf(button));
        Press("Board");
        SocialGameManager.DefaultManager.ShowAllLeaderboards();
        // Only lines starting "PlayGames: s" are kept, with the 11-character "PlayGames: " prefix
        // cut. The two unsigned calls leave a single failure line. The press with an account signs
        // in, reports score 0 and shows the board. The next press shows it again, and
        // ShowAllLeaderboards, now signed in, shows all of them.
        Assert.Equal(new[] { "sign-in failed, no account", "signed in as player", "score 0 for " + Board + " reported", "show leaderboard " + Board, "show leaderboard " + Board, "show all leaderboards" },
            Log.Where(l => l.StartsWith("PlayGames: s")).Select(l => l.Substring(11)));
    }

    [Fact]
    public void UnsupportedAppStateClientThrowsWithItsMessageAndRefusesNone()
    {
        var client = new UnsupportedAppStateClient("no app state");

        // Both calls throw NotImplementedException carrying the message given to the constructor;
        // a null message is refused when the client is constructed.
        Assert.Equal("no app state", Assert.Throws<NotImplementedException>(() => client.LoadState(0, null)).Message);
        Assert.Equal("no app state", Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[1], null)).Message);
        Assert.Throws<ArgumentNullException>(() => new UnsupportedAppStateClient(null));
    }

    [Fact]
    public void SharingButtonsOpenTheirAddressesWithEscapedPartsAndLogTheEvent()
    {
        Camera();
        Button<SocialNet>("ButtonLinkVK", null, -4, 0);
        Button<SocialNet>("ButtonLinkXX", null, -4, 2);
        Button<SocialNetBtn>("Twitter", null, 0, 0, b => b.numberOfButton = SocialNetBtn.SocialNetEnum.twitter);
        Button<SocialNetBtn>("None", null, 0, 2);
        Button<GoToWeb>("Site", null, 4, 0, b => b.url = "http://studio.example/");
        Button<GoToWeb>("Sumup", null, 4, 2, b => b.url = "http://sumup.example/");
        Frame();

        // Six presses open four URLs: ButtonLinkXX and the SocialNetBtn left at its default number
        // open nothing, so the two share URLs come from ButtonLinkVK and Twitter, in that order.
        foreach (var name in new[] { "ButtonLinkVK", "ButtonLinkXX", "Twitter", "None", "Site", "Sumup" })
            Press(name);

        // The localized text is escaped the same way, so its exact escaped form must follow the
        // description value. The page address and the image are only checked as escaped http
        // values, the image ending in jpg.
        var brain = WWW.EscapeURL(Localization.GetText("exercise_your_brain"));
        Assert.Equal(4, OpenedUrls.Count);
        foreach (var (url, service) in OpenedUrls.Zip(new[] { "vkontakte", "twitter" }))
        {
            Assert.StartsWith("http://share.yandex.ru/go.xml?service=" + service + "&url=http%3A%2F%2F", url);
            Assert.Matches("&title=[^&]+&description=[^&]+" + System.Text.RegularExpressions.Regex.Escape(brain) + "&image=http%3A%2F%2F[^&]+jpg$", url);
        }
        Assert.Equal(new[] { "http://studio.example/", "http://sumup.example/" }, OpenedUrls.Skip(2));
        // Each press that opens something logs one GA event ending in /0. The Sumup page is logged
        // under the sumup category, the studio page under about/link.
        foreach (var e in new[] { "about/share/ButtonLinkVK", "about/share/twitter", "about/link/http://studio.example/", "sumup/sumup/http://sumup.example/" })
            Assert.True(LoggedLine("GA event: " + e + "/0"));
    }

    [Fact]
    public void LikeButtonFlipsItsSpriteAndTheOverlayIsAddedOrRemoved()
    {
        Sprite like = NewSprite(), liked = NewSprite();
        // SceneBuilder is called for each scene load; here every load builds a LikeScene object,
        // so its presence shows the overlay was loaded.
        SceneBuilder = (name, additive) => Build("LikeScene", null, g => { });
        Camera();
        var button = Button<LikeBtn>("LikeBtn", null, 0, 0, b => b.gameObject.AddComponent<LikeSprites>().sprites =
            new[] { new SpriteEx("like_button", like), new SpriteEx("like_button_p", liked) });
        Frame();

        // The first press swaps to the _p sprite and loads the overlay; the second swaps back and
        // removes it.
        Press("LikeBtn");
        Assert.Same(liked, SpriteOf(button));
        Assert.NotNull(GameObject.Find("LikeScene"));
        Press("LikeBtn");
        Assert.Same(like, SpriteOf(button));
        Assert.Null(GameObject.Find("LikeScene"));

        // FromSceneToLike loads Like additively again (the second "+Like", after the first
        // press's) and disables the button's collider while the overlay is up. FromLikeToScene
        // re-enables the collider and removes the overlay.
        SceneChange.FromSceneToLike();
        Frame();
        Assert.False(button.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(new[] { "+Like", "+Like" }, LoadedLevels);
        SceneChange.FromLikeToScene();
        Frame();
        Assert.True(button.GetComponent<BoxCollider2D>().enabled);
        Assert.Null(GameObject.Find("LikeScene"));
    }

    static void RateScene(State state)
    {
        // The static state is set before the scene is built, so it is in place for the component's
        // first frames. The children are the objects the scene looks up by name; the RateBtns are
        // numbered 0 for No and 1 for Yes.
        global::RateScene.RateSceneState = state;
        Camera();
        Build("MainScene", null, m =>
        {
            m.AddComponent<RateScene>();
            Text("Label", Build("Question", m.transform, g => { }).transform);
            foreach (var name in new[] { "SocialNetPanel", "HintsCount", "Hint" })
                Build(name, m.transform, g => { });
            Button<BackBtn>("BackBtn", Build("StatusPanel", m.transform, g => { }).transform, 0, 3);
            Button<RateBtn>("MenuButtonNo", m.transform, -2, 0, b => b.numberOfButton = 0);
            Button<RateBtn>("MenuButtonYes", m.transform, 2, 0, b => b.numberOfButton = 1);
        });
        Frames(2);
    }

    /// <summary>
    /// Null once Question has been removed or when it was never shown; the null-conditional stops
    /// the lookup there.
    /// </summary>
    static string Question() => GameObject.Find("Question/Label")?.guiText.text;

    [Theory]
    [InlineData("MenuButtonYes", "rate_app", "https://play.google.com/store/apps/details?id=")]
    [InlineData("MenuButtonNo", "letter_to_us", "mailto:")]
    public void TheRatingQuestionIsAskedOnceAndLeadsToTheStoreOrMailOrCloses(string answer, string next, string url)
    {
        RateScene(State.rating_without_hints);
        Assert.Equal(Localization.GetText("like_app"), Question());

        // Either answer leads to a second question. Its Yes opens the store page or the mail
        // address, and a No there closes the question.
        Press(answer);
        Assert.Equal(Localization.GetText(next), Question());
        Press("MenuButtonYes");
        Assert.StartsWith(url, OpenedUrls.Single());
        Press("MenuButtonNo");
        Assert.Null(GameObject.Find("Question"));

        // After Reset, a scene in the full state keeps no MenuButtonYes.
        Reset();
        RateScene(State.full);
        Assert.Null(GameObject.Find("MenuButtonYes"));
    }

    [Theory]
    [InlineData(State.full, false, true, 2)]
    [InlineData(State.rating_without_hints, false, false, 0)]
    [InlineData(State.without_hints_and_rating, true, false, 0)]
    public void TheRateStateDecidesPanelsAndHintsAndAnotherChapterExitsToTheMainMenu(State state, bool social, bool hints, int given)
    {
        // Classic's Back leads to the main menu in every listed state. The question appears
        // exactly when the social panel does not, and only the full state shows hints and gives 2.
        SceneSharingInfo.CurrentChapter = ChapterId.Classic;
        RateScene(state);

        Assert.Equal(social, GameObject.Find("SocialNetPanel") != null);
        Assert.Equal(hints, GameObject.Find("Hint") != null);
        Assert.Equal(hints, GameObject.Find("HintsCount") != null);
        Assert.Equal(!social, Question() != null);
        Assert.Equal(given, ShopManager.NumberOfHints);
        Press("BackBtn");
        Assert.Equal(new[] { "mainmenu" }, LoadedLevels);
    }

    [Theory]
    [InlineData(ChapterId.Final, AdBtn.AdAppEnum.Box)]
    [InlineData(ChapterId.Extra, AdBtn.AdAppEnum.Hard)]
    public void LeavingTheRateSceneShowsTheChaptersAdvertOnceWhichOpensItsLink(ChapterId chapter, AdBtn.AdAppEnum app)
    {
        var links = new[] { "http://box.example/", "http://hard.example/" };
        Sprite[] sprites = { NewSprite(), NewSprite() };
        // Only a load of "ad" builds the advert scene. It gets one entry per link, indexed as the
        // test casts AdAppEnum: Box picks the first link and sprite, Hard the second.
        SceneBuilder = (name, additive) =>
        {
            if (name == "ad") AdvertScene<AdScene, AdBtn>(b => b.AdAppInfoArray.AddRange(
                links.Select((link, i) => new AdBtn.AdAppInfo { ButtonSprite = sprites[i], Link = link })));
        };
        SceneSharingInfo.CurrentChapter = chapter;
        RateScene(State.without_hints_and_rating);
        // Back from the rate scene of this chapter loads "ad", whose button shows the chapter's
        // sprite.
        Press("BackBtn");
        Frame();
        Assert.Same(sprites[(int)app], SpriteOf(GameObject.Find("AdBtn").transform));

        // Pressing the advert opens its link, and its Back goes to the main menu. A second rate
        // scene's Back then goes straight to the main menu, so the advert appears once.
        Press("AdBtn");
        Press("BackBtn");
        RateScene(State.without_hints_and_rating);
        Press("BackBtn");
        Assert.Equal(links[(int)app], OpenedUrls.Single());
        Assert.Equal(new[] { "ad", "mainmenu", "mainmenu" }, LoadedLevels);
    }

    /// <summary>
    /// Builds the layout both advert scene types use: StatusPanel/BackBtn and an AdBtn carrying
    /// TButton configured by setUp. The returned button is assigned inside the build callback.
    /// </summary>
    static TButton AdvertScene<TScene, TButton>(Action<TButton> setUp = null) where TScene : Component where TButton : Component
    {
        Camera();
        TButton button = null;
        Build("MainScene", null, m =>
        {
            m.AddComponent<TScene>();
            Button<BackBtn>("BackBtn", Build("StatusPanel", m.transform, g => { }).transform, 0, 3);
            button = Button("AdBtn", m.transform, 0, 0, setUp);
        });
        return button;
    }

    [Fact]
    public void ALevelsAdvertShowsItsDownloadedPictureOpensItsLinkAndIsMarkedShown()
    {
        // Before the list file exists, no advert is configured for this chapter and level.
        Assert.Null(AdConfigurator.GetAdConfigBy(1, 2));
        // The picture and a list marking it as an advert with a link, chapters and levels are
        // written where the game reads its resources.
        File.WriteAllBytes(Data("ad.png"), Convert.FromBase64String(AdPng));
        File.WriteAllText(Data("updateresh.xml"), "<updateres><res name='ad.png' size='203' action='advert' link='http://app.example/' chapters='0,1' levels='2'/></updateres>");
        SceneBuilder = (name, additive) => AdvertScene<Ad2Scene, Ad2Btn>();
        SceneSharingInfo.CurrentChapter = ChapterId.Classic;
        // The chapter and level are chosen to fall inside the list's chapters and levels
        // attributes, so the win goes to ad2.
        SceneSharingInfo.CurrentLevel = LevelOf(ChapterId.Classic, 3);
        SceneChange.FromGameToSomeWinMenu();
        Frames(2);

        var texture = SpriteOf(GameObject.Find("AdBtn").transform).texture;
        Assert.Equal(800, texture.width);
        Assert.Equal(new Color32(200, 100, 50, 255), texture.GetPixels32()[0]);
        Press("AdBtn");
        Assert.Equal(new[] { "http://app.example/" }, OpenedUrls);
        // The press stores 1 under the picture's name, the mark that this advert was shown.
        Assert.Equal(1, PlayerPrefs.GetInt("ad.png"));
        // Escape leaves ad2 for the main menu.
        PressKey(KeyCode.Escape);
        Frame();
        Assert.Equal(new[] { "ad2", "mainmenu" }, LoadedLevels);
    }

    [Fact]
    public void PromoAppOfTheDayAndAppturboAdvertsLeadToTheMainMenu()
    {
        SceneBuilder = (name, additive) =>
        {
            if (name != "appofday") return;
            Camera();
            // Only the appofday load builds a scene, with a Back button that leads to the main
            // menu.
            Build("MainScene", null, m => { m.AddComponent<AppOfDayScene>(); Button<BackBtn>("BackBtn", m.transform, 0, 3); });
        };
        Camera();
        Button<PromoBtn>("PromoBtn", null, 0, 0);
        Frame();
        Press("PromoBtn");
        Frame();
        Press("BackBtn");

        // Each Appturbo advert sits at the origin with a collider and is clicked with the mouse at
        // that point's screen position; each click loads the main menu.
        foreach (var advert in new[] { typeof(AdvertAppturboBtn), typeof(AdvertAppturboBigBtn) })
        {
            Camera();
            Build("Advert", null, g => { g.AddComponent<BoxCollider2D>(); g.AddComponent(advert); });
            Frame();
            MoveMouse(ScreenPoint(Vector3.zero));
            PressMouse();
            Frame();
        }
        Assert.Equal(new[] { "appofday", "mainmenu", "mainmenu", "mainmenu" }, LoadedLevels);
    }

    [Fact]
    public void TheDownloadTimerFetchesTheUpdateListAndUpdatesTheResources()
    {
        const string list = "<updateres><res name='pic.png' size='3' action='add'/></updateres>";
        var timer = typeof(DownloadManager).GetField("timer", Hidden);
        // A new start: the manager of an earlier main menu and its timer's callbacks end first.
        ((Timer)timer.GetValue(DownloadManager.Instance)).DisposeAsync().AsTask().Wait();
        // The list adds pic.png with size 3, the length of the served "PIC".
        using var server = Serve((ResourceServer.UpdateListName, list), ("pic.png", "PIC"));

        // A new manager is made through its private constructor. The loop then polls every 100 ms,
        // up to 300 times (30 s), until pic.png exists with 3 bytes, and finally stops the new
        // manager's timer the same way.
        DownloadManager.Instance = (DownloadManager)Activator.CreateInstance(typeof(DownloadManager), true);
        for (int i = 0; i < 300 && !(File.Exists(Data("pic.png")) && new FileInfo(Data("pic.png")).Length == 3); i++)
            Thread.Sleep(100);
        ((Timer)timer.GetValue(DownloadManager.Instance)).DisposeAsync().AsTask().Wait();

        Assert.Equal(list, File.ReadAllText(Data("updateresh.xml")));
        Assert.Equal("PIC", File.ReadAllText(Data("pic.png")));
        // The list is requested with hard=1.
        Assert.Contains(server.Requests, r => r.EndsWith("/downloadresupdate.php?hard=1"));

        // A list the update cannot read is logged; the timer's thread goes on.
        File.WriteAllText(Path.Combine(Data("served"), ResourceServer.UpdateListName), "<updateres><res name='pic.png'/></updateres>");
        // TimerCallback is static and takes one state argument, passed null. Invoking it runs one
        // update on the test's thread, against a list whose res lacks a size.
        typeof(DownloadManager).GetMethod("TimerCallback", Hidden).Invoke(null, new object[] { null });
        Assert.True(LoggedLine("Exception ResUpdate: System.Exception: XML: Invalid res size for update"));
    }

    [Fact]
    public void SyncWebRequestsReadTheWholeBodyInPiecesOrWithNoLength()
    {
        // 1 << 20 gives a 1,048,576-byte body for the large download.
        string big = new string('x', 1 << 20), list = "http://www.studio.example/laserbox/downloadresupdate.php?hard=1";
        using var server = Serve((ResourceServer.UpdateListName, "<updateres/>"), ("big.png", big));

        // RES_LINKDOWNLOAD plus &name=big.png fetches big.png from the served folder. The list
        // address is then read through each namespace's SyncWebRequest.
        Assert.Equal(big, System.Text.Encoding.ASCII.GetString(new SyncWebRequest(DownloadManager.RES_LINKDOWNLOAD + "&name=big.png").DownloadData()));
        Assert.Equal("<updateres/>", System.Text.Encoding.ASCII.GetString(new SyncWebRequest(list).DownloadData()));
        Assert.Equal("<updateres/>", System.Text.Encoding.ASCII.GetString(new Assets.Scripts.DayLevelsManagerNS.SyncWebRequest(list).DownloadData()));
    }

    [Fact]
    public void ResUpdateDeletesFetchesMissingOrResizedFilesKeepsRightOnesAndRefusesOutsideNames()
    {
        using var server = Serve(("new.png", "NEW"), ("resized.png", "FRESH"), ("kept.png", "SERVER"));
        File.WriteAllText(Data("old.png"), "old");
        File.WriteAllText(Data("resized.png"), "too stale");
        File.WriteAllText(Data("kept.png"), "KEPT");
        // old.png is to be deleted and new.png is missing. resized.png holds 9 bytes against size
        // 5, while kept.png already holds the listed 4. ../out.png points outside the folder, and
        // gone.png is not served, so its download fails.
        File.WriteAllText(Data("list.xml"), "<updateres><res name='old.png' size='3' action='delete'/><res name='new.png' size='3' action='add'/>" +
            "<res name='resized.png' size='5' action='add'/><res name='kept.png' size='4' action='add'/>" +
            "<res name='../out.png' size='3' action='add'/><res name='gone.png' size='1' action='add'/></updateres>");

        ResUpdate.Run(Data("list.xml"));

        Assert.False(File.Exists(Data("old.png")));
        Assert.Equal("NEW", File.ReadAllText(DownloadManager.GetresFilePath("new", "png")));
        Assert.Equal("FRESH", File.ReadAllText(Data("resized.png")));
        Assert.Equal("KEPT", File.ReadAllText(Data("kept.png")));
        Assert.True(LoggedLine("Invalid res name ../out.png"));
        Assert.True(LoggedLine("Exception Downloadres"));
        // new.png resolves to the downloaded file, while a name with no file on disk gives "resh/"
        // plus the name without extension.
        Assert.Equal("resh/gone", DownloadManager.GetresFilePath("gone", "png"));
        // Three requests, for new, resized and gone; the kept file and the refused name make none.
        Assert.Equal(3, server.Requests.Length);
    }

    [Theory]
    [InlineData("size='1' action='add'", "name")]
    [InlineData("name='a.png' action='add'", "size")]
    [InlineData("name='a.png' size='1'", "action")]
    public void ResUpdateRejectsAListLackingNameSizeOrAction(string attributes, string lacking)
    {
        File.WriteAllText(Data("list.xml"), "<updateres><res " + attributes + "/></updateres>");

        // Each row drops one attribute, and Run throws a plain Exception naming the missing one.
        Assert.Equal("XML: Invalid res " + lacking + " for update", Assert.Throws<Exception>(() => ResUpdate.Run(Data("list.xml"))).Message);
    }
}
