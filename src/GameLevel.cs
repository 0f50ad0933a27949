/*
 * Holds one level's layout exactly as passed to the constructor: column and row counts, gap, the
 * Cell array, a GameObj-to-Vector2 WinDictionary and a mode flag. Only Name can be set from
 * outside afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevel {
    public GameLevel(Cell[] cells, Dictionary<GameObj, Vector2> winDictionary, int cols, int rows, float gap, bool mode) {
        Cols = cols;
        Rows = rows;
        Gap = gap;
        Cells = cells;
        WinDictionary = winDictionary;
        Mode = mode;
    }

    public string Name { get; set; }
    public int Cols { get; private set; }
    public int Rows { get; private set; }
    public float Gap { get; private set; }
    public bool Mode { get; private set; }
    public Cell[] Cells { get; private set; }
    public Dictionary<GameObj, Vector2> WinDictionary { get; private set; }
}
