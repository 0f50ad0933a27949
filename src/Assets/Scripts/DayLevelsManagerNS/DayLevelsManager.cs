/*
 * Fetches daily puzzle levels from a web server and maps each calendar date to a level file.
 * Downloaded files are saved under the persistent data path as "daylevel_<yyyyMMdd>_<index>.xml".
 * Dates inside the MIN_RES_DATE..MAX_RES_DATE range count as present without any download and
 * resolve to a path under AltDataPath instead. Three callbacks take an unused state argument: one
 * moves a forward date cursor and one a backward cursor, each skipping dates that already have a
 * level and then downloading until a download fails. The third downloads and applies an update
 * file. The volatile flags report whether each cursor has passed today.
 */
using System;
using System.IO;
using System.Net;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.DayLevelsManagerNS {
  public class DayLevelsManager {
    private const string LEVEL_LINK = "http://www.levels.example/laserbox/level.php";
    private const string LEVEL_LINKUPDATE = "http://www.levels.example/laserbox/levelupdate.php?hard=1";

    private const string LEVEL_LINK_TEST = "http://www.levels.example/laserbox/level_test.php";
    private const string LEVEL_LINKUPDATE_TEST = "http://www.levels.example/laserbox/levelupdate_test.php?hard=1";

    private const string LEVEL_updatelevelsname = "updatelevels.xml";

    private static readonly DateTime MIN_DOWNLOADDATE = new DateTime(2015, 12, 01);
    private static readonly DateTime MAX_DOWNLOADDATE = new DateTime(2119, 6, 01);
    private static readonly DateTime MIN_RES_DATE = new DateTime(2015, 12, 01);
    private static readonly DateTime MAX_RES_DATE = new DateTime(2116, 11, 12, 23, 59, 59);

    /// <summary>
    /// Static members hold all state, so the single instance carries no data of its own.
    /// </summary>
    public static DayLevelsManager Instance = new DayLevelsManager();
    /// <summary>
    /// Number of levels per date; file indexes run from 0 to AmountDayLevels - 1.
    /// </summary>
    public static Int32 AmountDayLevels = 1;

    protected static DateTime _lastDate;
    protected static DateTime _lastDatePast;

    protected static String AppDataPath = Application.persistentDataPath;
    protected static String AltDataPath = "Levels/Day";

    /// <summary>
    /// Volatile so a thread reading these flags sees the values written by the callbacks.
    /// </summary>
    public static volatile Boolean DayLevelLoaded = false;
    public static volatile Boolean DayLevelLoadedPast = false;


    private DayLevelsManager() {
    }

    private static void TimerCallbackUpdateLevels(System.Object state) {
      // DownloadLevel logs and swallows its own failures, so only the file check below decides
      // whether the update runs.
      DownloadLevel(GetUpdateLevelLink(), LEVEL_updatelevelsname);

      if(File.Exists(AppDataPath + "//" + LEVEL_updatelevelsname)) {
        try {
          // Exceptions from the update are logged and swallowed so the callback never throws.
          DayLevelsUpdate.Run(AppDataPath + "//" + LEVEL_updatelevelsname);
        } catch(Exception ex) {
          Debug.Log("Exception DayLevelsUpdate: " + ex);
        }
      }
    }

    private static void TimerCallbackPast(System.Object state) {
      // True while the backward cursor is still before today.
      DayLevelLoadedPast = _lastDatePast < DateTime.Today;

      // Checks only the last index of each date, and steps one day back for every date that
      // already has it.
      while(IsExistLevelThisDate(_lastDatePast, AmountDayLevels - 1)) {
        _lastDatePast = _lastDatePast - new TimeSpan(1, 0, 0, 0);
        DayLevelLoadedPast = _lastDatePast < DateTime.Today;
      }

      // DownloadLevels returns false outside the download window or on a failed download, which
      // stops the walk at that date.
      while(DownloadLevels(_lastDatePast, AmountDayLevels)) {
        _lastDatePast = _lastDatePast - new TimeSpan(1, 0, 0, 0);
        DayLevelLoadedPast = _lastDatePast < DateTime.Today;
      }
    }

    private static void TimerCallback(System.Object state) {
      // Becomes true once the forward cursor has moved past today.
      DayLevelLoaded = _lastDate > DateTime.Today;

      while(IsExistLevelThisDate(_lastDate, AmountDayLevels - 1)) {
        _lastDate = _lastDate + new TimeSpan(1, 0, 0, 0);
        DayLevelLoaded = _lastDate > DateTime.Today;
      }

      while(DownloadLevels(_lastDate, AmountDayLevels)) {
        _lastDate = _lastDate + new TimeSpan(1, 0, 0, 0);
        DayLevelLoaded = _lastDate > DateTime.Today;
      }
    }

    public static String GetLevelFileName(DateTime date, Int32 num) {
      return string.Format("daylevel_{0}_{1}.xml", date.ToString("yyyyMMdd"), num);
    }

    public static String GetLevelFileNameWOExt(DateTime date, Int32 num) {
      return string.Format("daylevel_{0}_{1}", date.ToString("yyyyMMdd"), num);
    }

    /// <summary>
    /// A downloaded file wins; otherwise the path points to the built-in copy, given without the
    /// ".xml" extension.
    /// </summary>
    public static String GetLevelFilePath(DateTime date, Int32 num) {
      if(File.Exists(AppDataPath + "//" + GetLevelFileName(date, num))) {
        return AppDataPath + "//" + GetLevelFileName(date, num);
      }

      return AltDataPath + "/" + GetLevelFileNameWOExt(date, num);
    }

    public static String GetAppDataPath() {
      return AppDataPath;
    }

    public static String GetFileByName(String fn) {
      return AppDataPath + "//" + fn;
    }

    public static Boolean IsExistLevelThisDate(DateTime date, Int32 num) {
      // True either for a downloaded file or for any date in the built-in range, so no file on
      // disk is needed for those dates.
      return File.Exists(AppDataPath + "//" + GetLevelFileName(date, num)) || (date >= MIN_RES_DATE && date <= MAX_RES_DATE);
    }

    public static Boolean IsPassedLevelThisDate(Level lvl) {
      return LevelsManager.Instance.IsLevelComplited(lvl);
    }

    protected static void SaveLevel(byte[] data, String filename) {
      // FileMode.Create overwrites any earlier copy of the same file.
      using(BinaryWriter writer = new BinaryWriter(File.Open(AppDataPath + "//" + filename, FileMode.Create))) {
        writer.Write(data);
      }
    }

    protected static Boolean DownloadLevels(DateTime date, Int32 amount) {
      // Returning false here ends the cursor loops in the callbacks.
      if(date < MIN_DOWNLOADDATE || date > MAX_DOWNLOADDATE) {
        return false;
      }

      // Built-in dates count as a success without any network access.
      if(date >= MIN_RES_DATE && date <= MAX_RES_DATE) {
        return true;
      }

      for(Int32 i = 0; i < amount; i++) {
        // The server numbers levels from 1 while local files number from 0, so level i + 1 is
        // saved as index i.
        var link = string.Format("{0}?num={1}&date={2}&hard=1", GetLevelLink(), i + 1, date.ToString("yyyyMMdd"));
        var filename = GetLevelFileName(date, i);
        DownloadLevel(link, filename);

        // Stops at the first level whose file is still absent after the download, and reports
        // failure for the whole date.
        if(!File.Exists(AppDataPath + "//" + filename)) {
          return false;
        }
      }

      return true;
    }

    protected static String GetUpdateLevelLink() {
      return LEVEL_LINKUPDATE;
    }

    protected static String GetLevelLink() {
      return LEVEL_LINK;
    }

    protected static void DownloadLevel(String url, String filename) {
      try {
        byte[] data = null;

        using(WebClient webClient = new WebClient()) {
          data = webClient.DownloadData(url); // should be sync request
        }

        // An empty response writes nothing, so an earlier file with the same name stays in place.
        if(data != null && data.Length > 0) {
          SaveLevel(data, filename);
        } else {
          Debug.Log("NO data for level: " + url);
        }
      } catch(Exception ex) {
        Debug.Log("Exception DownloadLevel: " + ex);
      }
    }
  }
}
