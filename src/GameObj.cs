/// <summary>
/// One piece of a level as the level file gives it. ButtonIndex is -1 for a piece that does not turn.
/// </summary>
public class GameObj
{
    public GameObj(ObjectType objectType, int rotation, bool moveable, int requiresLasers, int buttonIndex)
    {
        ObjectType = objectType;
        Rotation = rotation;
        Moveable = moveable;
        RequiresLasers = requiresLasers;
        ButtonIndex = buttonIndex;
    }

    public ObjectType ObjectType { get; private set; }
    public int Rotation { get; private set; }
    public bool Moveable { get; private set; }
    public int RequiresLasers { get; private set; }
    public int ButtonIndex { get; private set; }
}
