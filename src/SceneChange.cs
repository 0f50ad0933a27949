/*
 * Routes the game between Unity scenes. Most methods log an analytics screen or event, switch the
 * background music through SoundScript, and then call Application.LoadLevel, or LoadLevelAdditive
 * for overlays. Scenes pass state to each other through static fields such as
 * SceneSharingInfo.CurrentLevel and CurrentChapter, AdBtn.AdAppNum, Ad2Btn.AdConf,
 * RateScene.RateSceneState and PurchaseHintsScene.IsAdditive. These fields must be set before the
 * load whose scene reads them. Overlays (Like, hint purchase) pair a show method, which disables
 * every BoxCollider2D and grays or hides every GUIText, with a hide method that destroys the
 * overlay root and re-enables them. The win menu is not a separate scene: it is shown and hidden
 * by toggling named GameObjects in the level scene, after FromGameToSomeWinMenu decides between an
 * ad scene, the rate scene and that menu.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;

internal static class SceneChange
{
   /// <summary>
   /// Logs a "mainmenu" event labelled level_&lt;chapter&gt;_&lt;index&gt;, with the current hint
   /// count as its value. ToString("d") writes the enum's numeric value, so a chapter whose value
   /// is 2 and level index 5 give "level_2_5". CurrentLevel must be set.
   /// </summary>
   public static void FromGameToMainMenu()
   {
      Analitics.Provider.LogEvent("level", "mainmenu", 
         string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
         ShopManager.NumberOfHints);
      // The SoundScript object is kept across loads (DontDestroyOnLoad), so the theme started here
      // keeps playing in the new scene.
      SoundScript.GetInstance().PlayMenuTheme();
 	  Application.LoadLevel("mainmenu");
   }

   public static void FromLevelMenuToMainMenu()
   {
      Analitics.Provider.LogScreen("mainmenu");
 	  Application.LoadLevel("mainmenu");
   }

   public static void FromMainMenuToLevelMenu(ChapterId chapter)
   {
      Analitics.Provider.LogScreen(string.Format("menu_{0}", chapter.ToString("d")));
 	  // Stored before the load so the "menu" scene can read which chapter to list.
 	  SceneSharingInfo.CurrentChapter = chapter;
 	  Application.LoadLevel("menu");
   }
   
   public static void FromSettingMenuToPromo()
   {
      Analitics.Provider.LogScreen("appofday");
       Application.LoadLevel("appofday");
   }
   
   public static void FromRateToMainMenu()
   {
	  // Before the main menu, an ad scene is shown once for each ad app. Day and Final chapters
	  // use Box, Advance and Extra use Hard, and only while no PlayerPrefs key with that enum
	  // member's name exists ("g" gives the name, e.g. "Box"). The early return skips the
	  // main-menu load, and other chapters go straight to the menu.
	  if (SceneSharingInfo.CurrentChapter == ChapterId.Day ||
	      SceneSharingInfo.CurrentChapter == ChapterId.Final)
	  {
	     if (!PlayerPrefs.HasKey(AdBtn.AdAppEnum.Box.ToString("g")))
	     {
	        AdBtn.AdAppNum = AdBtn.AdAppEnum.Box;
	        Application.LoadLevel("ad");
	        return;
	     }
	  }
	  else if (SceneSharingInfo.CurrentChapter == ChapterId.Advance ||
	           SceneSharingInfo.CurrentChapter == ChapterId.Extra)
	  {
	     if (!PlayerPrefs.HasKey(AdBtn.AdAppEnum.Hard.ToString("g")))
	     {
	        AdBtn.AdAppNum = AdBtn.AdAppEnum.Hard;
	        Application.LoadLevel("ad");
	        return;
	     }
	  }

      Analitics.Provider.LogScreen("mainmenu");
 	  Application.LoadLevel("mainmenu");
   }
   
   public static void FromAdToMainMenu()
   {
      Analitics.Provider.LogScreen("mainmenu");
 	  Application.LoadLevel("mainmenu");
   }

   public static void FromPromoToMainMenu()
   {
      Analitics.Provider.LogScreen("mainmenu");
      Application.LoadLevel("mainmenu");
   }

   public static void FromLevelMenuToGame(Level level)
   {
      // A null level is ignored with no scene change.
      if (level != null)
      {
         Analitics.Provider.LogScreen(string.Format("level_{0}_{1}", level.Chapter.ToString("d"), level.Index));
         SoundScript.GetInstance().PlayLevelTheme();
         // Set before the coroutine starts, because LoadLevelScene, and HintToGame inside it, read
         // CurrentLevel.
         SceneSharingInfo.CurrentLevel = level;
         // Runs as a coroutine because LoadLevelScene waits between showing the progress overlay
         // and loading the level.
         Coroutiner.StartCoroutine(LoadLevelScene(true));
      }
   }
   
   public static void HintToGame()
   {
      if (string.IsNullOrEmpty(SceneSharingInfo.CurrentLevel.Hint))
      {  //При текущем раскладе Hint == null если на данном уровне недоступна подсказка
         return;
      }
      Analitics.Provider.LogEvent("level", "hint", null, 0);
      // Loaded additively, so the hint appears on top of the running level instead of replacing
      // it.
      Application.LoadLevelAdditive("hint");
   }
   
   public static void FromGameToLevelMenu()
   {
      // Only non-Day chapters without the ReturnToMainMenuFromGame flag go back to the level menu.
      // Otherwise FromGameToMainMenu logs its own "mainmenu" event instead of "return".
      if (SceneSharingInfo.CurrentChapter != ChapterId.Day && !SceneSharingInfo.ReturnToMainMenuFromGame)
      {
         Analitics.Provider.LogEvent("level", "return", string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
            ShopManager.NumberOfHints);
         SoundScript.GetInstance().PlayMenuTheme();
         Application.LoadLevel("menu");
      }
      else
      {
         FromGameToMainMenu();
      }
   }
   
   public static void FromCalendarToMainMenu()
   {
      Analitics.Provider.LogScreen("mainmenu");
      Application.LoadLevel("mainmenu");
   }
   
   public static void FromAdvertToMainMenu()
   {
      Analitics.Provider.LogScreen("mainmenu");
      Application.LoadLevel("mainmenu");
   }

   public static void FromCalendarToPurchaseCalendar()
   {
      // Tells the purchase_calendar scene that it was opened from the calendar.
      // FromPurchaseToPurchaseCalendar sets the same flag to false.
      SceneSharingInfo.ReturnToCalendarFromPurchase = true;
      Application.LoadLevel("purchase_calendar");
   }

   /// <summary>
   /// Shows the win menu inside the current level scene. All input and text are dimmed first, then
   /// only the back, reload and hide-menu buttons are made clickable again, and the menu roots are
   /// activated. Any of these objects that is missing is skipped.
   /// </summary>
   public static void FromGameToWinMenu()
   {
      Analitics.Provider.LogEvent("level", "winmenu", 
         string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
         ShopManager.NumberOfHints);
      SoundScript.GetInstance().PlayWinTheme();
      
      // Must run before the specific buttons are re-enabled. The global disable would otherwise
      // switch their colliders off again.
      SetAllCollidersEnable(false);
      SetAllGuiTextGray();
      
      var backBtn = GameObject.Find("BackBtn");
      if (backBtn != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(backBtn).ToList().ForEach(c => c.enabled = true);
      }
      var reloadBtn = GameObject.Find("ReloadBtn");
      if (reloadBtn != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(reloadBtn).ToList().ForEach(c => c.enabled = true);
      }
      

      var winMenuRoot = GameObject.Find("WinMenuRoot");
      if (winMenuRoot != null)
      {
         // SetActiveRecursively activates the root and all its descendants, so the whole menu
         // hierarchy becomes visible.
         winMenuRoot.gameObject.SetActiveRecursively(true);
      }
      var btnHideMenuRoot = GameObject.Find("ButtonHideMenuRoot");
      if (btnHideMenuRoot != null)
      {
         btnHideMenuRoot.gameObject.SetActiveRecursively(true);
      }
      var btnHideMenu = GameObject.Find("ButtonHideMenu");
      if (btnHideMenu != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(btnHideMenu).ToList().ForEach(c => c.enabled = true);
      }
   }
   
   /// <summary>
   /// Hides the win menu panel so the finished level (WinLevelRoot) can be viewed. Only the back,
   /// reload and hide-menu buttons stay clickable.
   /// </summary>
   public static void FromWinMenuToHide()
   {
      var winMenuRoot = GameObject.Find("WinMenuRoot");
      if (winMenuRoot != null)
      {
         // Deactivates the whole hierarchy, then re-activates just the root. GameObject.Find only
         // returns active objects, so keeping the root active lets later Find("WinMenuRoot") calls
         // still locate it while its children stay hidden.
         winMenuRoot.gameObject.SetActiveRecursively(false);
         winMenuRoot.SetActive(true);
      }
      
      SetAllCollidersEnable(false);
      SetAllGuiTextGray(); 
      
      var backBtn = GameObject.Find("BackBtn");
      if (backBtn != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(backBtn).ToList().ForEach(c => c.enabled = true);
      }
      var reloadBtn = GameObject.Find("ReloadBtn");
      if (reloadBtn != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(reloadBtn).ToList().ForEach(c => c.enabled = true);
      }
      
      var winLevelRoot = GameObject.Find("WinLevelRoot");
      if (winLevelRoot != null)
      {
         winLevelRoot.gameObject.SetActiveRecursively(true);
      }
      var btnHideMenu = GameObject.Find("ButtonHideMenu");
      if (btnHideMenu != null)
      {
         Utils.GetInterfaces<BoxCollider2D>(btnHideMenu).ToList().ForEach(c => c.enabled = true);
      }
   }
   
   public static void FromWinMenuHideToWinMenu()
   {
      // The reverse of FromWinMenuToHide. WinLevelRoot's children are hidden but the root stays
      // active for later lookups. FromGameToWinMenu then logs the "winmenu" event and plays the
      // win sound again.
      var winLevelRoot = GameObject.Find("WinLevelRoot");
      if (winLevelRoot != null)
      {
         winLevelRoot.gameObject.SetActiveRecursively(false);
         winLevelRoot.SetActive(true);
      }
      
      FromGameToWinMenu();
   }

   public static void FromGameToFinalMenu()
   {
      Analitics.Provider.LogEvent("level", "finalmenu", 
         string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
         ShopManager.NumberOfHints);
      SoundScript.GetInstance().PlayWinTheme();
      Application.LoadLevel("finalmenu");
   }
   
   public static void FromGameToSomeWinMenu()
   {
      // Decision order: an unseen ad config for this chapter number and level index leads to the
      // ad2 scene. Otherwise Day levels go through the rating and date-based ads, a newly
      // completed other chapter goes to the rate scene, and everything else gets the in-scene win
      // menu.
      var adConfig = AdConfigurator.GetAdConfigBy(
         (int)SceneSharingInfo.CurrentChapter, 
         SceneSharingInfo.CurrentLevel.Index);

      // An ad config counts as shown once a PlayerPrefs key with its name exists. A null config
      // falls through to the chapter checks.
      if (adConfig != null && !PlayerPrefs.HasKey(adConfig.name))
      {
         Ad2Btn.AdConf = adConfig;
         SceneChange.FromDayLevelToAd2();
      }
      else if (SceneSharingInfo.CurrentChapter == ChapterId.Day)
      {
         // The rating is asked first; its scene's exit leads on to the adverts.
         if (!PlayerPrefs.HasKey("WasRatingQuestion"))
         {
            SceneChange.FromDayLevelToWinChapter();
            return;
         }
         // Example: the rating was already asked, the chosen date's day is 15 and there is no
         // "Hard" key, so AdAppNum becomes Hard and the "ad" scene loads. On day 10 or 25 the Box
         // ad is used instead, and on other days the win menu is shown.
         if (SceneSharingInfo.ChosenDate.Day == 1 ||
             SceneSharingInfo.ChosenDate.Day == 15)
         {
            if (!PlayerPrefs.HasKey(AdBtn.AdAppEnum.Hard.ToString("g")))
            {
               AdBtn.AdAppNum = AdBtn.AdAppEnum.Hard;
               SceneChange.FromDayLevelToAd();
            }
            else
            {
               FromGameToWinMenu();
            }
         }
         else if (SceneSharingInfo.ChosenDate.Day == 25 ||
                  SceneSharingInfo.ChosenDate.Day == 10)
         {
            if (!PlayerPrefs.HasKey(AdBtn.AdAppEnum.Box.ToString("g")))
            {
               AdBtn.AdAppNum = AdBtn.AdAppEnum.Box;
               SceneChange.FromDayLevelToAd();
            }
            else
            {
               FromGameToWinMenu();
            }
         }
         else
         {
            FromGameToWinMenu();
         }
      }
      else if (LevelsManager.Instance.IsChapterCompleted(SceneSharingInfo.CurrentChapter)
         && !PlayerPrefs.HasKey("ChapterCompleted" + SceneSharingInfo.CurrentChapter.ToString()))
      {
         PlayerPrefs.SetInt("ChapterCompleted" + SceneSharingInfo.CurrentChapter.ToString(), 1);
         SceneChange.FromGameToWinChapter();
      }
      else
      {
         FromGameToWinMenu();
      }
   }

   public static void FromGameToWinChapter()
   {
      // Classic and Royal chapters get the full rate scene. Every other chapter gets the variant
      // without hints and rating.
      if (SceneSharingInfo.CurrentChapter == ChapterId.Classic ||
          SceneSharingInfo.CurrentChapter == ChapterId.Royal)
      {
         RateScene.RateSceneState = RateScene.RateSceneStateEnum.full;
      }
      else
      {
         RateScene.RateSceneState = RateScene.RateSceneStateEnum.without_hints_and_rating;
      }
      Application.LoadLevel("rate");
   }

   public static void FromDayLevelToWinChapter()
   {
      // Day levels reach the rate scene with the rating but without hints.
      RateScene.RateSceneState = RateScene.RateSceneStateEnum.rating_without_hints;
      Application.LoadLevel("rate");
   }

   public static void FromDayLevelToAd()
   {
      Application.LoadLevel("ad");
   }

   public static void FromDayLevelToAd2()
   {
      Application.LoadLevel("ad2");
   }
   
   public static void FromWinMenuToLevelMenu()
   {  // Наша новая цель - вернуть соответствующую менюшку, но для дня и для возвращения в главное меню
      //                   будем возвращать календарь
      if (SceneSharingInfo.CurrentChapter != ChapterId.Day && !SceneSharingInfo.ReturnToMainMenuFromGame)
      {
         Analitics.Provider.LogEvent("level", "menufromwin", string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
            ShopManager.NumberOfHints);
         SoundScript.GetInstance().PlayMenuTheme();
         Application.LoadLevel("menu");
      }
      else
      {
         FromGameToCalendar();
      }
   }
   
   public static void FromWinMenuToGameNextLevel()
   {  // Для дня календаря возвращаемся в календарь.
      if (SceneSharingInfo.CurrentChapter != ChapterId.Day)
      {
         SoundScript.GetInstance().PlayLevelTheme();
         // A null result means there is no next level, and the player goes to the main menu, which
         // switches back to the menu theme.
         var nextLevel = LevelsManager.Instance.GetNextLevel(SceneSharingInfo.CurrentLevel);
         if (nextLevel != null)
         {
            SceneSharingInfo.CurrentLevel = nextLevel;
            Analitics.Provider.LogScreen(string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index));
            Coroutiner.StartCoroutine(LoadLevelScene(true));
         }
         else
         {
            FromGameToMainMenu();
         }
      }
      else
      {
         FromGameToCalendar();
      }
   }
   
   public static void FromWinMenuToGameReplay()
   {
      Analitics.Provider.LogEvent("level", "replay", string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
         ShopManager.NumberOfHints);
      SoundScript.GetInstance().PlayLevelTheme();
      // Reloads the same CurrentLevel with showHint false, so the hint overlay is not reopened on
      // replay.
      Coroutiner.StartCoroutine(LoadLevelScene(false));
   }
   
   public static void ShowOrHideLike()
   {   
	  // Acts as a toggle: an existing LikeScene root is destroyed, otherwise the Like scene is
	  // added. Unlike FromSceneToLike and FromLikeToScene, colliders are left untouched.
	  var obj = GameObject.Find("LikeScene");
      if (obj != null)
      {
         Object.DestroyObject(obj);
      }
      else
      {
         Application.LoadLevelAdditive("Like");
      }
   }
   
   public static void FromSceneToLike()
   {
      // Colliders are disabled before the additive load, so only the underlying scene's colliders
      // are affected. The Like scene's own colliders load afterwards and stay enabled.
      SetAllCollidersEnable(false);
      Application.LoadLevelAdditive("Like");
   }
   
   public static void FromLikeToScene()
   {
      var obj = GameObject.Find("LikeScene");
      if (obj != null)
         Object.DestroyObject(obj);
      // Re-enables every BoxCollider2D in the loaded scenes, including any that were already
      // disabled before the overlay opened.
      SetAllCollidersEnable(true);
   }

   private static IEnumerator LoadLevelScene(bool showHint)
   {
      // Осветление уровня при переходе графическое
      SetAllGuiTextGray();

      // The progress overlay is added first, and the 0.1 s wait lets it appear before the full
      // level load replaces the scene.
      Application.LoadLevelAdditive("LoadProgress");
      yield return new WaitForSeconds(0.1f);
      // Every level uses this one scene. Which level to build comes from
      // SceneSharingInfo.CurrentLevel.
      var levelSceneName = "LevelsWithHint";
      Analitics.Provider.LogScreen(string.Empty);
      Application.LoadLevel(levelSceneName);
      if (showHint)
      {
         HintToGame();
      }
   }
   
   #region Purchase
    
   public static void FromSomeSceneToPurchase()
   {
      Analitics.Provider.LogScreen("purchase");
      SoundScript.GetInstance().PlayMenuTheme();
      Application.LoadLevel("purchase");
   }

   public static void FromPurchaseToPurchaseHints()
   {
      Analitics.Provider.LogScreen("purchase_hints");
      SoundScript.GetInstance().PlayMenuTheme();
      // Here purchase_hints replaces the scene. FromGameToPurchaseHints sets IsAdditive true when
      // it is layered over a level.
      PurchaseHintsScene.IsAdditive = false;
      Application.LoadLevel("purchase_hints");
   }

   public static void FromPurchaseToPurchaseItems()
   {
      Analitics.Provider.LogScreen("purchase_items");
      SoundScript.GetInstance().PlayMenuTheme();
      Application.LoadLevel("purchase_items");
   }

   public static void FromPurchaseToPurchaseCalendar()
   {
      Analitics.Provider.LogScreen("purchase_calendar");
      SoundScript.GetInstance().PlayMenuTheme();
      // Opened from the purchase menu, so purchase_calendar should not return to the calendar.
      SceneSharingInfo.ReturnToCalendarFromPurchase = false;
      Application.LoadLevel("purchase_calendar");
   }

   public static void FromPurchaseToMainMenu()
   {
      SoundScript.GetInstance().PlayMenuTheme();
      Application.LoadLevel("mainmenu");
   }

   public static void FromSomePurchasesToPurchase()
   {
      SoundScript.GetInstance().PlayMenuTheme();
      Application.LoadLevel("purchase");
   }
   #endregion 

   /// <summary>
   /// Overlays the hint shop on the running level: input is disabled and all GUIText hidden.
   /// HidePurchaseHints undoes this by destroying the "HintScene" root and switching back to the
   /// level theme.
   /// </summary>
   public static void FromGameToPurchaseHints()
   {
      Analitics.Provider.LogEvent("level", "purchase_hints", string.Format("level_{0}_{1}", SceneSharingInfo.CurrentLevel.Chapter.ToString("d"), SceneSharingInfo.CurrentLevel.Index),
         ShopManager.NumberOfHints);

      SoundScript.GetInstance().PlayMenuTheme();
      PurchaseHintsScene.IsAdditive = true;
      
      SetAllCollidersEnable(false);
      SetAllGuiTextVisible(false);
      
      Application.LoadLevelAdditive("purchase_hints");
   }
   
   public static void HidePurchaseHints()
   {
      SoundScript.GetInstance().PlayLevelTheme();
      var obj = GameObject.Find("HintScene");
      if (obj != null)
         Object.DestroyObject(obj);
      SetAllCollidersEnable(true);
      SetAllGuiTextVisible(true);
   }

   public static void FromMainMenuToPurchaseItems(ChapterId chapter)
   {
      Analitics.Provider.LogScreen(string.Format("purchase_single_chapter_{0}", chapter.ToString("d")));
      // Stored before the load so the single-chapter purchase scene knows which chapter to offer.
      PurchaseSingleItem.Chapter = chapter;
      Application.LoadLevel("purchase_single_chapter");
   }

   public static void FromMainMenuToCalendar()
   {
      // The calendar plays the level theme, not the menu theme.
      SoundScript.GetInstance().PlayLevelTheme();
      Application.LoadLevel("Calendar");
   }
   
   public static void FromGameToCalendar()
   {
      SoundScript.GetInstance().PlayLevelTheme();
      Application.LoadLevel("Calendar");
   }

   public static void FromPurchaseToCalendar()
   {
      SoundScript.GetInstance().PlayLevelTheme();
      Application.LoadLevel("Calendar");
   }
   
   public static void FromSomeSceneToSettings()
   {
      Analitics.Provider.LogScreen("settings");
      SoundScript.GetInstance().PlayMenuTheme();
      Application.LoadLevel("settings");
   }

    public static void FromSomeSceneToAbout()
    {
        Analitics.Provider.LogScreen("about");
        SoundScript.GetInstance().PlayMenuTheme();
        Application.LoadLevel("about");
    }

    #region Helper methods

    public static void SetAllCollidersEnable(bool enable)
   {
      // Affects active colliders in every loaded scene, including additive overlays loaded before
      // this call.
      var colliders = Object.FindObjectsOfType(typeof(BoxCollider2D));
      foreach (var col in colliders.OfType<BoxCollider2D>())
      {
         col.enabled = enable;
      }
   }
   
   /// <summary>
   /// Sets every active GUIText to gray. No method here restores the earlier colors.
   /// </summary>
   public static void SetAllGuiTextGray()
   {
      var objsWithGuitext = (GUIText[])Object.FindObjectsOfType(typeof(GUIText));
      foreach (var obj in objsWithGuitext)
      {
         obj.color = Color.gray;
      }
   }
   
   public static void SetAllGuiTextVisible(bool isVisible)
   {
      var objsWithGuitext = (GUIText[])Object.FindObjectsOfType(typeof(GUIText));
      foreach (var obj in objsWithGuitext)
      {
         obj.enabled = isVisible;
      }
   }
   
   #endregion
}
