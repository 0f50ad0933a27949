/// <summary>
/// A placed piece: the board cell (X, Y) and the piece standing on it.
/// </summary>
public class Cell
{
    public Cell(int x, int y, GameObj obj)
    {
        X = x;
        Y = y;
        Obj = obj;
    }

    public int X { get; private set; }
    public int Y { get; private set; }
    public GameObj Obj { get; private set; }
}
