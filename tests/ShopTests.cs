/*
 * Exercises the shop scenes, their purchases, store start-up and promo codes. A scene builder
 * registered in the constructor makes Application.LoadLevel build the purchase menu, hint shop,
 * chapter shop, single-chapter screen and archive with the buttons and sprite sets their scripts
 * expect. Tests click through them with the engine host and toggle Billing.Pays to decide whether
 * a purchase is paid. They then read ShopManager's hint balance, chapter flags and prices, the log
 * and the loaded-scene list. Promo tests type codes on the simulated keyboard. ShopManager state
 * and PlayerPrefs carry over between steps within a test, which is how one-time rules are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common;
using GooglePlayGames;
using Soomla;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    public ShopTests()
    {
        // Every test starts with the store initialized with the game's asset list.
        SoomlaStore.Initialize(new LazerIAPAssets()); // as IapManager left it at the game's start
        // Every scene load goes to BuildScene; the additive flag is ignored.
        EngineHost.SceneBuilder = (name, additive) => BuildScene(name);
    }

    // ---- scenes as the shop scenes hold them ----

    static void BuildScene(string name)
    {
        // The level scene and the hint shop have their own builders. Any other name outside the
        // purchase family builds nothing, so loading mainmenu or Calendar leaves the scene empty.
        if (name == "LevelsWithHint") { BuildLevelScene(); return; }
        if (name == "purchase_hints") { BuildHintScene(); return; }
        if (name != "purchase" && !name.StartsWith("purchase_")) return;
        Camera();
        var main = Build("MainScene", null, m =>
        {
            // All three sprite holders go on every purchase scene, and Fill gives each its sprites
            // before the scene script is added.
            m.AddComponent<PurchaseSprites>(); m.AddComponent<PurchaseItemsSprites>(); m.AddComponent<PurchaseCalendarSprites>();
            Fill(m);
            if (name == "purchase") m.AddComponent<PurchaseScene>();
            if (name == "purchase_items") m.AddComponent<PurchaseItemsScene>();
            if (name == "purchase_single_chapter") m.AddComponent<PurchaseSingleItemScene>();
            if (name == "purchase_calendar") m.AddComponent<PurchaseCalendarScene>();
        }).transform;
        if (name == "purchase")
        {
            Button<BackBtn>("BackBtn", main, -4);
            // Button x is n, except 50 which goes to 3. With Button's 1.5 spacing this puts
            // Button-1 at -1.5, Button50 at 4.5 and BackBtn at -6.
            foreach (var n in new[] { 0, 1, 50, 2, -1 })
                Button<PurchaseButtons>("Button" + n, main, n == 50 ? 3 : n, b => b.numberOfButton = n);
            return;
        }
        // Scenes other than the purchase menu keep BackBtn under StatusPanel, which matches the
        // paths the tests click.
        Button<BackBtn>("BackBtn", Build("StatusPanel", main, g => { }).transform, -4);
        if (name == "purchase_items")
            foreach (var n in new[] { 0, 2, 3, 4, 5, 6 })
                Priced(Button<PurchaseItems>(n == 0 ? "ButtonPurchaseChapterAll" : "ButtonPurchaseChapter" + n, main, n - 3, b => b.numberOfButton = n));
        if (name == "purchase_single_chapter")
            Priced(Button<PurchaseSingleItem>("ButtonPurchaseChapter", main, 0));
        if (name == "purchase_calendar")
            Priced(Button<PurchaseCalendar>("ButtonPurchaseArchiveAll", main, 0, b => b.numberOfButton = 50));
    }

    static void BuildHintScene()
    {
        // The hint shop lives under its own HintScene root with its own camera and AudioListener.
        var root = Build("HintScene", null, g => { }).transform;
        Build("Main Camera", root, g => { g.AddComponent<Camera>(); g.AddComponent<AudioListener>(); g.transform.position = new Vector3(0, 0, -10); });
        var main = Build("MainScene", root, m => { m.AddComponent<PurchaseSprites>(); Fill(m); m.AddComponent<PurchaseHintsScene>(); }).transform;
        Button<BackBtn>("BackBtn", Build("StatusPanel", main, g => { }).transform, -4);
        string[] names = { "ButtonPurchase20Hints", "ButtonPurchase50Hints", "ButtonPurchaseInfHints" };
        for (int i = 0; i < 3; i++)
        {
            // A copy of i for the lambda, so each button keeps its own number even if setUp runs
            // after the loop has advanced.
            int n = i;
            // Packs 0, 1 and 2 sit at x = -3, 0 and 3 in world units.
            var button = Button<PurchaseHints>(names[i], main, 2 * i - 2, b => b.numberOfButton = n);
            Priced(button);
            // The label text is fixed. ObjectCenterLabel is aimed at its button, so the test can
            // read the corner it computes.
            Build("ButtonHint", button.transform, g => { g.AddComponent<GUIText>().text = "20 hints"; g.AddComponent<ObjectCenterLabel>().target = button.transform; });
            Build("Location", button.transform, g => g.AddComponent<GUIText>());
        }
    }

    static GameObject Button<T>(string name, Transform parent, float x, Action<T> setUp = null) where T : Component
    {
        return Build(name, parent, g =>
        {
            // x counts in steps of 1.5 world units.
            g.transform.position = new Vector3(x * 1.5f, 0, 0);
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<BoxCollider2D>();
            var c = g.AddComponent<T>();
            if (setUp != null) setUp(c);
        });
    }

    static void Priced(GameObject button) { Text("ButtonPrice", button.transform); }

    /// <summary>Fills every sprite set on the object with a sprite named after its member.</summary>
    static void Fill(GameObject g)
    {
        // Each SpritesHolder's concrete type must derive directly from a generic base whose first
        // type argument is the enum, and must have a public field named sprites. The enum's member
        // names become the sprite names.
        foreach (var holder in g.GetComponents<SpritesHolder>())
        {
            var members = Enum.GetNames(holder.GetType().BaseType.GetGenericArguments()[0]);
            holder.GetType().GetField("sprites").SetValue(holder, members.Select(n =>
            {
                var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                sprite.name = n;
                return new SpriteEx(n, sprite);
            }).ToArray());
        }
    }

    static GameObject Find(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Paths from PurchaseHints.GetParentByNum end in a slash, which is trimmed before the child
    /// name is added. A path given without one works the same.
    /// </summary>
    static string Price(string button) { return Find(button.TrimEnd('/') + "/ButtonPrice").GetComponent<GUIText>().text; }
    /// <summary>
    /// Yields null instead of throwing when the renderer has no sprite.
    /// </summary>
    static string SpriteName(string path) { return Find(path).GetComponent<SpriteRenderer>().sprite?.name; }
    /// <summary>
    /// Null when no scene has been loaded yet.
    /// </summary>
    static string LastScene { get { return EngineHost.LoadedLevels.LastOrDefault(); } }

    static void Load(string scene)
    {
        Application.LoadLevel(scene);
        // Two frames let the new scene's objects start.
        EngineHost.Frames(2);
    }

    static void Click(string path)
    {
        EngineHost.Click(Find(path));
        EngineHost.Frame();
    }

    static void Escape()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(2);
    }

    // ---- store start and first launch ----

    [Fact]
    public void FirstLaunchStartsTheStoreOnceAndGivesFiveHintsOnlyOnce()
    {
        // The private static flag is reset, so this IapManager goes through the full store start
        // again.
        typeof(IapManager).GetField("isInitIap", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Camera();
        Build("Iap", null, g => g.AddComponent<IapManager>());
        EngineHost.Frames(2);

        Assert.Equal(5, ShopManager.NumberOfHints);
        Assert.Equal(1, PlayerPrefs.GetInt("WasFirstTime"));
        // The default of -1 would fall outside the range, so the key must have been written.
        Assert.InRange(PlayerPrefs.GetInt("InstallSeconds", -1), 0, 59);
        Assert.False(PlayerPrefs.HasKey("AppturboPerformed"));
        Assert.Empty(EngineHost.LoadedLevels);
        Assert.Equal("300.00", ShopManager.GetPrice("hint_inf"));

        // All five hints are used before the restart. Afterwards the balance stays 0, so the
        // first-launch gift is not given again, and the store logged its start only once.
        for (int i = 0; i < 5; i++) ShopManager.TakeHint(); // the player uses them; the store saves
        Restart();
        Build("Iap", null, g => g.AddComponent<IapManager>());
        EngineHost.Frames(2);
        Assert.Equal(0, ShopManager.NumberOfHints);
        Assert.Single(EngineHost.Log, l => l.Contains("SoomlaStore.Initialize"));
    }

    // ---- purchase menu ----

    [Fact]
    public void DonateOpensThePurchaseMenuWhoseButtonsOpenEachShop()
    {
        Camera();
        // DonateBtn gets its own sprite set, filled before the first frame.
        Button<DonateBtn>("DonateBtn", null, 0, b => { b.gameObject.AddComponent<DonateSprites>(); Fill(b.gameObject); });
        EngineHost.Frame();
        Click("DonateBtn");
        Assert.Equal("purchase", LastScene);
        EngineHost.Frame();

        int loads = EngineHost.LoadedLevels.Count;
        // Button-1 loads nothing: the count of loaded scenes does not change.
        Click("MainScene/Button-1");
        Assert.Equal(loads, EngineHost.LoadedLevels.Count);

        // Each shop button is checked from a freshly loaded purchase menu.
        foreach (var (button, scene) in new[] { ("Button0", "purchase_hints"), ("Button1", "purchase_items"), ("Button50", "purchase_calendar") })
        {
            Load("purchase");
            Click("MainScene/" + button);
            Assert.Equal(scene, LastScene);
        }
        Load("purchase");
        Click("MainScene/BackBtn");
        Assert.Equal("mainmenu", LastScene);
        Load("purchase");
        Escape();
        Assert.Equal("mainmenu", LastScene);
    }

    // ---- hint shop ----

    [Fact]
    public void HintShopShowsPricesAndBuysPacksOnlyWhenPaid()
    {
        Load("purchase_hints");
        // Prices are read through the paths PurchaseHints reports for packs 0 to 2.
        Assert.Equal(new[] { "30.00", "60.00", "300.00" }, new[] { 0, 1, 2 }.Select(n => Price(PurchaseHints.GetParentByNum(n))));

        // With Billing.Pays still false, the purchase is logged as not paid and an analytics event
        // is still logged. No hints are added.
        Click(PurchaseHints.GetParentByNum(0));
        Assert.True(LoggedLine("Billing: purchase of hint_20 not paid"));
        Assert.True(LoggedLine("GA event: purchase/hint_20/"));
        Assert.Equal(0, ShopManager.NumberOfHints);

        Billing.Pays = true;
        Click(PurchaseHints.GetParentByNum(0));
        Click(PurchaseHints.GetParentByNum(1));
        // 20 + 50 = 70 once both packs are paid.
        Assert.Equal(70, ShopManager.NumberOfHints);
        Click(PurchaseHints.GetParentByNum(2));
        Assert.True(ShopManager.IsHintsInfinitive);

        // On reload every pack shows its disabled sprite. Clicking one neither bills nor changes
        // the balance.
        Load("purchase_hints");
        Assert.Equal(new[] { "donate_button_20dis", "donate_button_50dis", "donate_button_infdis" },
            new[] { 0, 1, 2 }.Select(n => SpriteName(PurchaseHints.GetParentByNum(n))));
        int lines = EngineHost.Log.Count(l => l.StartsWith("Billing"));
        Click(PurchaseHints.GetParentByNum(1));
        Assert.Equal(lines, EngineHost.Log.Count(l => l.StartsWith("Billing")));
        Assert.Equal(70, ShopManager.NumberOfHints);
    }

    [Fact]
    public void HintShopPlacesLocationsUnderButtonsAndExitsAsItWasOpened()
    {
        Load("purchase");
        Click("MainScene/Button0");
        EngineHost.Frame();
        for (int n = 0; n < 3; n++)
        {
            // The corner must have been computed, and each Location sits 0.05 units below its
            // ButtonHint's corner.
            var corner = Find(PurchaseHints.GetParentByNum(n) + "ButtonHint").GetComponent<ObjectCenterLabel>().LeftUpCornerOffsetWorld;
            Assert.NotEqual(Vector3.zero, corner);
            Assert.Equal(corner + new Vector3(0, -0.05f, 0), Find(PurchaseHints.GetParentByNum(n) + "Location").transform.position);
        }
        // Opened from the purchase menu, the back button returns there.
        Click("HintScene/MainScene/StatusPanel/BackBtn");
        Assert.Equal("purchase", LastScene);

        // Opened from a running level, the hint shop disables its own AudioListener and the game's
        // first collider. Escape removes HintScene, logs a "+purchase_hints" entry and enables the
        // collider again.
        Play(ChapterId.Basic, 1);
        SceneChange.FromGameToPurchaseHints();
        EngineHost.Frames(2);
        Assert.False(Find("HintScene/Main Camera").GetComponent<AudioListener>().enabled);
        Assert.False(Find("MainScene").GetComponentInChildren<BoxCollider2D>().enabled);
        Escape();
        Assert.Null(Find("HintScene"));
        Assert.Equal("+purchase_hints", LastScene);
        Assert.True(Find("MainScene").GetComponentInChildren<BoxCollider2D>().enabled);
    }

    // ---- chapter shop, single chapter, archive ----

    [Fact]
    public void ChapterShopShowsPricesAndDisablesAvailableChapters()
    {
        Load("purchase_items");
        // All chapters cost 90.00 and one chapter 30.00. With these buttons disabled, clicking
        // chapter 4 starts no billing.
        Assert.Equal("90.00", Price("MainScene/ButtonPurchaseChapterAll"));
        Assert.Equal("30.00", Price("MainScene/ButtonPurchaseChapter6"));
        Assert.Equal("donate_all_button_dis", SpriteName("MainScene/ButtonPurchaseChapterAll"));
        Assert.Equal("donate_button_dis", SpriteName("MainScene/ButtonPurchaseChapter4"));
        Click("MainScene/ButtonPurchaseChapter4");
        Assert.False(LoggedLine("Billing"));
        Click("MainScene/StatusPanel/BackBtn");
        Assert.Equal("purchase", LastScene);
    }

    [Fact]
    public void SingleChapterScreenBuysItsChapterThroughTheStore()
    {
        // Opening the shop for one chapter from the main menu leads to the single-chapter screen,
        // not the chapter list.
        SceneChange.FromMainMenuToPurchaseItems(ChapterId.Royal);
        EngineHost.Frames(2);
        Assert.Equal("purchase_single_chapter", LastScene);
        Assert.Equal("30.00", Price("MainScene/ButtonPurchaseChapter"));

        Click("MainScene/ButtonPurchaseChapter");
        // Royal's product is item_4. Unpaid it stays locked, paid it becomes free, and Escape then
        // goes to mainmenu.
        Assert.True(LoggedLine("Billing: purchase of item_4 not paid"));
        Assert.False(ShopManager.IsItemFree(ChapterId.Royal));
        Billing.Pays = true;
        Click("MainScene/ButtonPurchaseChapter");
        Assert.True(ShopManager.IsItemFree(ChapterId.Royal));

        Escape();
        Assert.Equal("mainmenu", LastScene);
    }

    [Fact]
    public void ArchiveShowsPriceDisabledWhileFreeAndExitsWhereItWasOpened()
    {
        // Opened from the calendar, the archive shows its price with the disabled sprite, a click
        // starts no billing, and back returns to Calendar.
        SceneChange.FromCalendarToPurchaseCalendar();
        EngineHost.Frames(2);
        Assert.Equal("30.00", Price("MainScene/ButtonPurchaseArchiveAll"));
        Assert.Equal("donate_button_archive_dis", SpriteName("MainScene/ButtonPurchaseArchiveAll"));
        Click("MainScene/ButtonPurchaseArchiveAll");
        Assert.False(LoggedLine("Billing"));
        Click("MainScene/StatusPanel/BackBtn");
        Assert.Equal("Calendar", LastScene);

        // Opened from the purchase menu, Escape returns there instead of to the calendar.
        Load("purchase");
        Click("MainScene/Button50");
        EngineHost.Frame();
        Escape();
        Assert.Equal("purchase", LastScene);
    }

    // ---- ShopManager's rules and restore ----

    [Fact]
    public void HintBalanceRules()
    {
        int changes = 0;
        // The handler counts HintChangedEvent calls. The finally block removes it so the static
        // event does not keep it after this test.
        ShopManager.onHintChanged counter = () => changes++;
        ShopManager.HintChangedEvent += counter;
        try
        {
            // At zero, taking a hint and giving zero or negative hints change nothing and raise no
            // event.
            ShopManager.TakeHint();
            ShopManager.GiveHints(0);
            ShopManager.GiveHints(-2);
            Assert.Equal(0, changes);
            Assert.False(ShopManager.HaveAnyHints);

            // The start gift counts once; the second call adds nothing.
            ShopManager.GiveHintsAtStart(5);
            ShopManager.GiveHintsAtStart(5);
            Assert.Equal(5, ShopManager.NumberOfHints);
            ShopManager.TakeHint();
            Assert.Equal(4, ShopManager.NumberOfHints);
            Assert.Equal(1, changes);

            // These four takes bring the balance to 0 for five events in all. After infinite hints
            // are bought, the start gift and one more take leave the balance at 0, and the count
            // ends at six.
            ShopManager.TakeHint(); ShopManager.TakeHint(); ShopManager.TakeHint(); ShopManager.TakeHint();
            Billing.Pays = true;
            ShopManager.BuyItems("hint_inf");
            Assert.True(ShopManager.HaveAnyHints);
            ShopManager.GiveHintsAtStart(5);
            Assert.Equal(0, ShopManager.NumberOfHints);
            ShopManager.TakeHint();
            Assert.Equal(6, changes);
            // An unknown product id gets the dashed price.
            Assert.Equal("--.--", ShopManager.GetPrice("no_such_item"));
        }
        finally { ShopManager.HintChangedEvent -= counter; }
    }

    [Fact]
    public void RestoreBringsBackWhatWasBoughtAndOnlyThat()
    {
        Load("purchase");
        // Button2 restores purchases; before anything is bought, Classic stays locked.
        Click("MainScene/Button2");
        Assert.False(ShopManager.IsItemFree(ChapterId.Classic));

        Billing.Pays = true;
        ShopManager.BuyItems("item_2");
        Assert.True(ShopManager.IsItemFree(ChapterId.Classic));
        Assert.False(ShopManager.IsItemFree(ChapterId.Basic));
        // Wiping PlayerPrefs drops the unlock. The second restore has to bring Classic back from
        // the store, and nothing more such as Extra.
        PlayerPrefs.DeleteAll();
        Assert.False(ShopManager.IsItemFree(ChapterId.Classic));

        Click("MainScene/Button2");
        Assert.True(ShopManager.IsItemFree(ChapterId.Classic));
        Assert.False(ShopManager.IsItemFree(ChapterId.Extra));
    }

    // ---- promo codes ----

    static GUIText PromoScene()
    {
        Camera();
        var main = Build("MainScene", null, g => { }).transform;
        // The InfoLabel's text is returned so tests can read promo error messages.
        var info = Text("InfoLabel", Build("InfoPanel", main, g => { }).transform);
        Button<EnterPromoBtn>("EnterPromoBtn", main, 0);
        EngineHost.Frame();
        return info.GetComponent<GUIText>();
    }

    static void Enter(string code)
    {
        Click("MainScene/EnterPromoBtn");
        // Each Enter asserts the keyboard opened before typing, so a click that failed to open it
        // fails here.
        Assert.True(EngineHost.KeyboardOpen);
        EngineHost.TypeOnKeyboard(code);
        EngineHost.Frames(2);
    }

    [Fact]
    public void PromoKeyboardOpensOnceAndFiveHintsCodeWorksOncePerDevice()
    {
        var info = PromoScene();
        Click("MainScene/EnterPromoBtn");
        // Reads the keyboard class's private static current instance. A second click keeps the
        // same one rather than opening another.
        var current = typeof(TouchScreenKeyboard).GetField("current", BindingFlags.NonPublic | BindingFlags.Static);
        var keyboard = current.GetValue(null);
        Click("MainScene/EnterPromoBtn");
        Assert.Same(keyboard, current.GetValue(null));
        EngineHost.TypeOnKeyboard("5hints");
        EngineHost.Frames(2);
        Assert.Equal(5, ShopManager.NumberOfHints);

        // The same code in upper case, entered after it was used, gives nothing more.
        Enter("5HINTS");
        Assert.Equal(5, ShopManager.NumberOfHints);
        Enter("HELLO");
        Assert.Equal("Invalid promo code", info.text);

        // ShowKeyboard opens the keyboard by itself at start, and typing closes it.
        Build("Keyboard", null, g => g.AddComponent<ShowKeyboard>());
        EngineHost.Frame();
        Assert.True(EngineHost.KeyboardOpen);
        EngineHost.TypeOnKeyboard("x");
        EngineHost.Frames(2);
        Assert.False(EngineHost.KeyboardOpen);
    }

    static string XHintsMonth()
    {
        // month / 10 gives that many 'U's, then the last digit unless it is 0: 7 gives "7", 10
        // gives "U", 12 gives "U2".
        int month = DateTime.Now.Month;
        return new string('U', month / 10) + (month % 10 == 0 ? "" : (month % 10).ToString());
    }

    [Fact]
    public void TheFirstLaunchGiftAndAUsedCodeSurviveQuittingFromTheMainMenu()
    {
        typeof(IapManager).GetField("isInitIap", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        var info = PromoScene();
        // MainScene makes Escape quit the game.
        Build("Menu", null, g => g.AddComponent<MainScene>());
        Build("Iap", null, g => g.AddComponent<IapManager>());
        Enter("GIFT-OOO" + XHintsMonth());
        Assert.Equal(8, ShopManager.NumberOfHints);
        Escape();
        Assert.True(EngineHost.QuitRequested);

        // After a restart the balance is still 8, and the used code is refused.
        Restart();
        Build("Iap", null, g => g.AddComponent<IapManager>());
        Enter("GIFT-OOO" + XHintsMonth());
        Assert.Equal(8, ShopManager.NumberOfHints);
        Assert.Equal("Invalid promo code", info.text);
    }

    [Fact]
    public void MonthlyAndXHintsCodesGiveHintsOnce()
    {
        var info = PromoScene();
        var now = DateTime.Now;
        int y = now.Year;
        // One 'I' per month, one 'C' per thousand years and one 'K' per ten in the rest, then the
        // year's last digit unless it is 0.
        string monthly = new string('I', now.Month) + new string('C', y / 1000) + new string('K', y % 1000 / 10) + (y % 10 == 0 ? "" : (y % 10).ToString());
        Enter(monthly);
        Assert.Equal(5, ShopManager.NumberOfHints);
        Enter(monthly);
        Assert.Equal(5, ShopManager.NumberOfHints);
        Assert.Equal("Invalid promo code", info.text);

        string month = XHintsMonth();
        info.text = "";
        // A valid gift code adds three hints and leaves the label empty; entered again, it is
        // refused.
        Enter("GIFT-OOO" + month);
        Assert.Equal(8, ShopManager.NumberOfHints);
        Assert.Equal("", info.text);
        Enter("GIFT-OOO" + month);
        Assert.Equal(8, ShopManager.NumberOfHints);
        Assert.Equal("Invalid promo code", info.text);

        info.text = "";
        // The same month suffix with another prefix is refused.
        Enter("GIFT-AA" + month);
        Assert.Equal(8, ShopManager.NumberOfHints);
        Assert.Equal("Invalid promo code", info.text);
    }

    [Fact]
    public void ServiceCodesDeleteDayLevelsAndSignOutWhileDatedCodesAreOver()
    {
        var info = PromoScene();
        // A day-level file in the data folder that the "del" code must remove.
        var day = Path.Combine(Application.persistentDataPath, "daylevel_20261201_0.xml");
        File.WriteAllText(day, "<level/>");
        Enter("del");
        Assert.False(File.Exists(day));

        // Signs in with a test account, so SIGNOUT can be seen signing out both the manager and
        // the social user.
        PlayGamesPlatform.TestAccount = "player";
        SocialGameManager.DefaultManager.SignIn(ok => { });
        Assert.True(SocialGameManager.DefaultManager.isSignedIn);
        Enter("SIGNOUT");
        Assert.False(SocialGameManager.DefaultManager.isSignedIn);
        Assert.False(Social.localUser.authenticated);

        // This dated code is refused and does not set allChaptersAvailable.
        Enter("MONOMO APP");
        Assert.Equal("Invalid promo code", info.text);
        Assert.False(PlayerPrefs.HasKey("allChaptersAvailable"));
    }
}
