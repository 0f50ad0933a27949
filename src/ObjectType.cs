/// <summary>
/// The kind of piece on a level's cell; each member names its prefab in Resources/LevelElements.
/// </summary>
public enum ObjectType
{
    LaserSource,
    BlasterX,
    Receiver,
    Teleport,
    Mirror,
    StacionarMirror,
    StacionarMirrorAngle
}
