/// <summary>
/// How LazerLogic treats a piece: sources emit, receivers count beams, teleports pass beams to their
/// partner, and the rest turn beams through their ports.
/// </summary>
public enum GameObjType
{
    Default,
    LaserSource,
    BlasterX,
    Receiver,
    Teleport
}
