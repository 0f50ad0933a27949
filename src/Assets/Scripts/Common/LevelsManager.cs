/*
 * Holds the game's chapter and level catalogue and the player's progress, reached through the
 * single static Instance. The private constructor reads saved points and sound flags from
 * PlayerPrefs, picks a level configuration resource by the stored InstallSeconds value, parses the
 * chapters from it, and unlocks the first four levels of each non-daily chapter. Level state lives
 * only in PlayerPrefs under one key per level. Completing a level adds its Quantity to the points,
 * saves them and unlocks the next block of four levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using Assets.Scripts.DayLevelsManagerNS;


namespace Assets.Scripts.Common
{
    public class LevelsManager
    {
        /// <summary>
        /// SetLevelState stores these values as ints in PlayerPrefs, so reordering the members
        /// changes how saved progress is read back.
        /// </summary>
        private enum LevelState
        {
            Locked,
            Unlocked,
            Complited
        }

        #region private members
        /// <summary>
        /// Base resource path; the constructor appends 1, 2 or 3 to it, or leaves it bare,
        /// depending on InstallSeconds.
        /// </summary>
        private const string ConfigPath = "Levels/Common";

        /// <summary>
        /// Builds the GameLevel that LoadLevel returns from a level resource path.
        /// </summary>
        private LoadXmlData _loader = new LoadXmlData();

        private bool IsDebug;

        /// <summary>
        /// The constructor sets this from whether the AllChaptersAvailable PlayerPrefs key exists,
        /// whatever its stored value; when true, IsChapterAvailable returns true for every chapter.
        /// </summary>
        public bool allChaptersAvailable = true;
        public const string AllChaptersAvailable = "allChaptersAvailable";
        /// <summary>
        /// The static initializer runs the private constructor, so the PlayerPrefs reads and the
        /// resource parsing happen when the class is first initialized.
        /// </summary>
        public static LevelsManager Instance = new LevelsManager();
        /// <summary>
        /// Offsets per chapter for GetChapterMainMenuXOffset; a chapter missing from this table
        /// makes that lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ChapterId, float> chaptersMainMenuXOffset =
            new Dictionary<ChapterId, float>()
        {
            {ChapterId.Basic, -2.4f},
            {ChapterId.Classic, -2.4f},
            {ChapterId.Advance, -2.4f},
            {ChapterId.Royal, -2.4f},
            {ChapterId.Final, -2.4f},
            {ChapterId.Extra, -2.4f},
            {ChapterId.Day, -2.4f},
        };
        /// <summary>
        /// Offsets per chapter for the levels screen, read by GetChapterLevelsXOffset; only Extra
        /// differs from the rest.
        /// </summary>
        private static readonly Dictionary<ChapterId, float> chaptersLevelsXOffset =
            new Dictionary<ChapterId, float>()
        {
            {ChapterId.Basic, -2.2f},
            {ChapterId.Classic, -2.2f},
            {ChapterId.Advance, -2.2f},
            {ChapterId.Royal, -2.2f},
            {ChapterId.Final, -2.2f},
            {ChapterId.Extra, -2.4f},
            {ChapterId.Day, -2.2f}
        };

        private Dictionary<ChapterId, Chapter> _chapters;
        /// <summary>
        /// Localization keys that GetChapterName passes to Localization.GetText.
        /// </summary>
        private static readonly Dictionary<ChapterId, String> _chaptersKeys = new Dictionary<ChapterId, string>(){
            {ChapterId.Basic, "BasicChapter"},
            {ChapterId.Classic, "ClassicChapter"},
            {ChapterId.Advance, "AdvancedChapter"},
            {ChapterId.Royal, "RoyalChapter"},
            {ChapterId.Final, "FinalChapter"},
            {ChapterId.Extra, "ExtraChapter"},
            {ChapterId.Day, "DayChapter"}
		};

        private int _points;
        private bool _soundEffectsOff;
        private bool _soundMusicOff;
        #endregion
        #region static members
        /// <summary>
        /// Last level built by LoadLevel; it is static, so every instance shares it.
        /// </summary>
        private static GameLevel _currentGameLevel;
        #endregion
        #region Additional Properties
        /// <summary>
        /// SetLevelCompleted sets this to false when its call first completed the level and to true
        /// when the level was already completed.
        /// </summary>
        public static bool LastSetComplitedIsNotFirst;
        #endregion
        #region Public properties
        // Количество очков, набранных пользователем.
        public int Points
        {
            get { return _points; }
        }
        public bool isSoundEffectsOn
        {
            get { return !_soundEffectsOff; }
        }
        public bool isSoundMusicOn
        {
            get { return !_soundMusicOff; }
        }
        #endregion
        #region Events
        public event EventHandler SoundSettingsChanged;
        #endregion
        private LevelsManager()
        {
			DayLevelsManager.AmountDayLevels = 1;
            // Each setting falls back to a default when its key was never saved: zero points, with
            // sound effects and music on.
            _points = PlayerPrefs.HasKey("Points") ? PlayerPrefs.GetInt("Points") : 0;
            _soundEffectsOff = PlayerPrefs.HasKey("SoundEffectsOff") ? PlayerPrefs.GetInt("SoundEffectsOff") > 0 : false;
            _soundMusicOff = PlayerPrefs.HasKey("SoundMusicOff") ? PlayerPrefs.GetInt("SoundMusicOff") > 0 : false;
            int installSeconds=PlayerPrefs.HasKey("InstallSeconds") ? PlayerPrefs.GetInt("InstallSeconds") : 0;

            string strConfigPath = ConfigPath;
            // Below 15 appends "1", 15 to 29 appends "2", 30 to 44 appends "3", and 45 or more
            // keeps the bare path; a missing key counts as 0, and 20 gives "Levels/Common2".
            if (installSeconds < 15)
                strConfigPath += "1";
            else if (installSeconds >= 15 && installSeconds < 30)
                strConfigPath += "2";
            else if (installSeconds >= 30 && installSeconds < 45)
                strConfigPath += "3";
            Debug.Log("strConfigPath " + strConfigPath);

            // Resources.Load returns null when no resource matches the path, and reading
            // textAsset.text then throws NullReferenceException.
            TextAsset textAsset = (TextAsset) Resources.Load(strConfigPath);
            XDocument doc = XDocument.Parse(textAsset.text);


            // Each LoadChapter call reads a named child of the root; a missing child reaches
            // LoadChapter as null and fails on its first attribute read.
            _chapters = new Dictionary<ChapterId, Chapter>
            {
                {ChapterId.Basic, LoadChapter(ChapterId.Basic, doc.Root.Element("basic"))},
                {ChapterId.Classic, LoadChapter(ChapterId.Classic, doc.Root.Element("classic"))},
                {ChapterId.Advance, LoadChapter(ChapterId.Advance, doc.Root.Element("advance"))},
                {ChapterId.Royal, LoadChapter(ChapterId.Royal, doc.Root.Element("royal"))},
                {ChapterId.Final, LoadChapter(ChapterId.Final, doc.Root.Element("final"))},
                {ChapterId.Extra, LoadChapter(ChapterId.Extra, doc.Root.Element("extra"))},
                {ChapterId.Day, new Chapter(ChapterId.Day, new Level[0],0, String.Empty) }
            };

            // Открываем первые четыре уровня во всех главах, кроме ежедневной, если они еще не были открыты.
            foreach (var level in _chapters.Where(x => x.Key != ChapterId.Day).SelectMany(c => c.Value.Levels.Take(4)))
            {
                LevelState levelState = GetLevelState(level);
                // Completed or already unlocked levels keep their state, so restarting the app
                // never lowers progress.
                if (levelState != LevelState.Complited && levelState != LevelState.Unlocked)
                {
                    SetLevelState(level, LevelState.Unlocked);
                }
            }

            if (!PlayerPrefs.HasKey(AllChaptersAvailable))
                allChaptersAvailable = false;
            else
                allChaptersAvailable = true;

        }

        #region API
        /// <summary>
        /// Stores the inverted flag as 1 or 0, saves PlayerPrefs at once, then raises
        /// SoundSettingsChanged if anyone has subscribed.
        /// </summary>
        public void soundEffectsTurn(bool on)
        {
            _soundEffectsOff = !on;
            PlayerPrefs.SetInt("SoundEffectsOff", _soundEffectsOff ? 1 : 0);
            PlayerPrefs.Save();
            if (SoundSettingsChanged != null)
                SoundSettingsChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Same steps as soundEffectsTurn, applied to the music flag.
        /// </summary>
        public void soundMusicTurn(bool on)
        {
            _soundMusicOff = !on;
            PlayerPrefs.SetInt("SoundMusicOff", _soundMusicOff ? 1 : 0);
            PlayerPrefs.Save();
            if (SoundSettingsChanged != null)
                SoundSettingsChanged(this, EventArgs.Empty);
        }

        public float GetChapterMainMenuXOffset(ChapterId chapter)
        {
            return chaptersMainMenuXOffset[chapter];
        }
        public float GetChapterLevelsXOffset(ChapterId chapter)
        {
            return chaptersLevelsXOffset[chapter];
        }

        public string GetChapterName(ChapterId chapter)
        {
            // An unknown key comes back from Localization.GetText as "UNKNOWN".
            return Localization.GetText(_chaptersKeys[chapter]);
        }

        // Метод для получения всех уровней, принадлежащих указанной главе.
        public Level[] GetLevels(ChapterId chapter)
        {
            // Returns the chapter's own array rather than a copy, so a caller that changes it
            // changes the catalogue.
            return _chapters[chapter].Levels;
        }

        // Загружает указанный уровень и возвращает загруженный уровень.
        public GameLevel LoadLevel(Level level)
        {
            // Daily levels pass their File straight to the loader; other levels get their
            // chapter's folder as a prefix, so folder "basic" and file "l1" give
            // "Levels/basic/l1".
            if (level.Chapter == ChapterId.Day)
            {
                _currentGameLevel = _loader.Init(level.File);
            }
            else
            {
                Chapter chapter = _chapters[level.Chapter];
                _currentGameLevel = _loader.Init(String.Format("Levels/{0}/{1}", chapter.Folder, level.File));
            }
            return _currentGameLevel;
        }

        // Проверяет, доступна ли указанная глава.
        public bool IsChapterAvailable(ChapterId chapter)
        {
            // Checks run in order: the debug or saved all-available flag, then the shop's all-free
            // switch, then a free item for this chapter, and last whether Cost is at most Points.
            if (IsDebug || allChaptersAvailable)
                return true;

            if (ShopManager.IsAllLevelsFree())
                return true;

            // Any exception from ShopManager.IsItemFree is caught and ignored, and the check falls
            // through to the points comparison.
            try
            {
                if (ShopManager.IsItemFree(chapter))
                    return true;
            }
            catch
            {
            }

            // Cost 100 with 120 points gives true; with 99 points it gives false.
            return _chapters[chapter].Cost <= Points;
        }
        public bool IsAllChaptersAvailable()
        {
            // The Day chapter is left out of both this check and IsAllChaptersUnlocked.
            return IsChapterAvailable(ChapterId.Basic) &&
                IsChapterAvailable(ChapterId.Classic) &&
                IsChapterAvailable(ChapterId.Advance) &&
                IsChapterAvailable(ChapterId.Royal) &&
                IsChapterAvailable(ChapterId.Final) &&
                IsChapterAvailable(ChapterId.Extra);
        }
        // Возвращает цену для указанной главы.
        public int GetChapterCost(ChapterId chapter)
        {
            return _chapters[chapter].Cost;
        }

        // Делает указанный уровень завершенным. Для обычных глав открывает следующие четыре уровня.
        public void SetLevelCompleted(Level level)
        {  
            // Points are added only on the first completion, so replaying a completed level never
            // adds its Quantity again.
            if (GetLevelState(level) != LevelState.Complited)
            {
                LastSetComplitedIsNotFirst = false;
                SetLevelState(level, LevelState.Complited);
                _points += level.Quantity;
                SetPoints();
            }
            else
            {
                LastSetComplitedIsNotFirst = true;
            }
            // Runs on repeat completions as well, so a replay can still unlock the next block.
            if (level.Chapter != ChapterId.Day)
            {
                OpenNextLevels(level);
            }
        }

        /// <summary>
        /// Debug mode and the shop's all-free switch make every level report unlocked without
        /// changing its stored state.
        /// </summary>
        public bool IsLevelLocked(Level level)
        {
            if (IsDebug)
                return false;
            if (ShopManager.IsAllLevelsFree())
                return false;

            return GetLevelState(level) == LevelState.Locked;
        }

        public bool IsChapterUnlocked(ChapterId chapterId)
        {
            var levels = _chapters[chapterId].Levels;
            // A chapter counts as unlocked when its last level is not locked; an empty level
            // array, like the Day chapter's, makes Last throw InvalidOperationException.
            return !IsLevelLocked(levels.Last());
        }
        public bool IsAllChaptersUnlocked()
        {
            return IsChapterUnlocked(ChapterId.Basic) &&
                IsChapterUnlocked(ChapterId.Classic) &&
                IsChapterUnlocked(ChapterId.Advance) &&
                IsChapterUnlocked(ChapterId.Royal) &&
                IsChapterUnlocked(ChapterId.Final) &&
                IsChapterUnlocked(ChapterId.Extra);
        }
        public bool IsLevelComplited(Level level)
        {
            return GetLevelState(level) == LevelState.Complited;
        }
        public bool IsChapterCompleted(ChapterId chapter)
        {
            var levels = _chapters[chapter].Levels;
            // All returns true for an empty array, so the Day chapter counts as completed.
            if (levels.All(IsLevelComplited))
                return true;
            return false;
        }

        // Возвращает следующий уровень главы, если он есть и не заблокирован, иначе null.
        public Level GetNextLevel(Level level)
        {
            var nextLevel = GetNextLevelInternal(level);
            // Gives null both at the chapter's end and when the next level is still locked.
            return nextLevel != null ? IsLevelLocked(nextLevel) ? null : nextLevel : null;
        }

        #endregion
        private void OpenNextLevels(Level level)
        {
            var levels = _chapters[level.Chapter].Levels;
            // Levels form blocks of four by index: completing index 5 counts completions in 4 to
            // 7, and since at least one exists, every uncompleted level in 8 to 11 is set to
            // Unlocked. Skip and Take stop at the array end, so the last block unlocks nothing.
            int countComplited = levels.Skip((level.Index / 4) * 4).Take(4).Count(IsLevelComplited);
            if (countComplited > 0)
            {
                // Completed levels are filtered out so their state is never lowered to Unlocked.
                foreach (var item in levels.Skip((level.Index / 4) * 4 + 4).Take(4).Where(lev => !IsLevelComplited(lev)))
                {
                    SetLevelState(item, LevelState.Unlocked);
                }
            }
        }
        private Chapter LoadChapter(ChapterId chapter, XElement e)
        {
            // A missing folder, cost, quantity, file or hint attribute throws
            // NullReferenceException, and a non-numeric cost or quantity makes int.Parse throw
            // FormatException.
            string folder = e.Attribute("folder").Value;
            int cost = int.Parse(e.Attribute("cost").Value);

            var levels = new List<Level>();
            // Indexes follow document order from zero; the PlayerPrefs keys in GetLevelState and
            // the blocks in OpenNextLevels depend on them.
            var index = 0;
            foreach (XElement levelElement in e.Elements("level"))
            {
                int quantity = int.Parse(levelElement.Attribute("quantity").Value);
                string file = levelElement.Attribute("file").Value;
                string hint = levelElement.Attribute("hint").Value;

                levels.Add(new Level(chapter, index++, quantity, hint, file));
            }

            return new Chapter(chapter, levels.ToArray(), cost, folder);
        }


        private LevelState GetLevelState(Level level)
        {
            // The key joins the chapter's integer value and the level index, so chapter value 2
            // with index 5 gives "level_2/5"; a missing key reads as Locked.
            string key = string.Format("level_{0}/{1}", (int)level.Chapter, level.Index);
            if (!PlayerPrefs.HasKey(key))
                return LevelState.Locked;
            // The stored int is cast back to LevelState with no range check.
            return (LevelState)PlayerPrefs.GetInt(key);
        }

        private void SetLevelState(Level level, LevelState state)
        {
            string key = string.Format("level_{0}/{1}", (int)level.Chapter, level.Index);
            PlayerPrefs.SetInt(key, (int)state);
            // Saves right after each state write.
            PlayerPrefs.Save();
        }

        private void SetPoints()
        {
            // Posts the total to the main leaderboard before storing it.
            SocialGameManager.DefaultManager.PostMainLeaderboard(Points);
            PlayerPrefs.SetInt("Points", Points);
            PlayerPrefs.Save();
        }

        private Level GetNextLevelInternal(Level level)
        {
            var chapter = _chapters[level.Chapter];
            // The last level, or any larger index, yields null.
            if (level.Index >= chapter.Levels.Length - 1)
                return null;
            return chapter.Levels[level.Index + 1];
        }
    }
}
