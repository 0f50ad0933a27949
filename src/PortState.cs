/// <summary>
/// A port's part in the current trace: off, sending a beam, or taking one in.
/// </summary>
public enum PortState
{
    Inactive,
    LaserSource,
    LaserInput
}
