/*
 * Keeps a persisted on/off switch for statistics and hands out the analytics provider to use. When
 * statistics are off, callers get a provider that does nothing; otherwise they get one real
 * provider that is created on first use and then reused.
 */
using UnityEngine;

public static class Analitics {

  private static IAnaliticProvider _stub;
  private static IAnaliticProvider _provider;
  private static bool _enabled;

  static Analitics() {
    _stub = new AnaliticsStub();
    // Enabled unless the "StatisticsOff" key exists with a value above zero, so a fresh install
    // starts with statistics on.
    _enabled = PlayerPrefs.HasKey("StatisticsOff") && PlayerPrefs.GetInt("StatisticsOff") > 0 ? false : true;
  }

  public static bool Enabled {
    get { return _enabled; }
    set {
      // Writes and saves only when the value really changes; 1 is stored when statistics are
      // turned off.
      if(_enabled != value) {
        _enabled = value;
        PlayerPrefs.SetInt("StatisticsOff", (_enabled ? 0 : 1));
        PlayerPrefs.Save();
      }
    }
  }

  public static IAnaliticProvider Provider {
    get
    {
      // Checked on every access, so turning statistics off takes effect at once even after the
      // real provider exists.
      if (!_enabled) 
      {
        return _stub;
      }

      if (_provider == null)
      {
        _provider = new GoogleAnaliticsProvider();
      }

      return _provider;
    }
  }
}
