/// <summary>
/// Where analytics hits go: the real tracker or a stub that drops them.
/// </summary>
public interface IAnaliticProvider
{
    void LogEvent(string category, string action, string label, long value = 0);
    void LogScreen(string screen);
    void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel);
}
