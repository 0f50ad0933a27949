/*
 * Sends events, screens and timings to Google Analytics. The GoogleAnalyticsV3 component is
 * created on a new GameObject and configured the first time any log call needs it. Every logging
 * method goes through the lazy Instace property, so no set-up call is needed first.
 */
using UnityEngine;

public class GoogleAnaliticsProvider : IAnaliticProvider {

  private GoogleAnalyticsV3 _googleAnalytics;

  private GoogleAnalyticsV3 Instace {
    get {
      if (_googleAnalytics == null) 
      {
        _googleAnalytics = Init();
      }

      return _googleAnalytics;
    }
  }

  /// <summary>
  /// Creates one GameObject with the component and fills in the tracking codes, product name,
  /// bundle identifier and version before returning it.
  /// </summary>
  private GoogleAnalyticsV3 Init() {
    GameObject ga = new GameObject("GoogleAnalytics");
    var component = ga.AddComponent<GoogleAnalyticsV3>();
    component.androidTrackingCode = "UA-XXXXXXXX-X";
    component.IOSTrackingCode = "UA-XXXXXXXX-X";
    component.otherTrackingCode = "UA-XXXXXXXX-X";
    component.productName = "LaserBox Winter";
    component.bundleIdentifier = "com.example.LaserBoxWinter";
    component.bundleVersion = "1.0";
    Debug.Log(string.Format("BUNDLE {0}, VERSION {1}", component.bundleIdentifier, component.bundleVersion));
    return component;
  }

  public void LogEvent(string category, string action, string label, long value) {
    Instace.LogEvent(category, action, label, value);
  }

  public void LogScreen(string title) {
    Instace.LogScreen(title);
  }

  public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) {
    Instace.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
  }
}
