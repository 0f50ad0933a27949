/*
 * No-op analytics provider, returned when statistics are disabled so callers can log without
 * checking for null or for the switch.
 */
using UnityEngine;

public class AnaliticsStub : IAnaliticProvider {

  public void LogEvent(string category, string action, string label, long value) {
  }

  public void LogScreen(string screen) {
  }

  public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) {
  }
}
