// Stand-in of the Google Analytics v3 plug-in: each hit is logged with Debug.Log; nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    /// <summary>
    /// Never read in this stub, whereas the real plug-in picks its tracking code from these by
    /// platform.
    /// </summary>
    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GA event: " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogScreen(string title)
    {
        Debug.Log("GA screen: " + title);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        Debug.Log("GA timing: " + timingCategory + "/" + timingInterval + "/" + timingName + "/" + timingLabel);
    }
}
