using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads a level file: &lt;level cols rows gap xray&gt; with one &lt;cell x y type rotation moveable lasers
/// button winx winy/&gt; per piece. A moveable piece's winx and winy give its solution cell.
/// </summary>
public class LoadXmlData
{
    /// <summary>
    /// path is a file when one exists there, as a downloaded day level is; otherwise a Resources path.
    /// </summary>
    public GameLevel Init(string path)
    {
        string xml;
        if (File.Exists(path))
        {
            xml = File.ReadAllText(path);
        }
        else
        {
            var asset = (TextAsset)Resources.Load(path);
            if (asset == null)
                throw new ArgumentException("Can't find level " + path);
            xml = asset.text;
        }
        var root = XDocument.Parse(xml).Root;

        var cells = new List<Cell>();
        var winDictionary = new Dictionary<GameObj, Vector2>();
        foreach (var e in root.Elements("cell"))
        {
            var obj = new GameObj(
                (ObjectType)Enum.Parse(typeof(ObjectType), (string)e.Attribute("type")),
                (int?)e.Attribute("rotation") ?? 0,
                (bool?)e.Attribute("moveable") ?? false,
                (int?)e.Attribute("lasers") ?? 0,
                (int?)e.Attribute("button") ?? -1);
            cells.Add(new Cell((int)e.Attribute("x"), (int)e.Attribute("y"), obj));
            if (obj.Moveable)
                winDictionary.Add(obj, new Vector2((int)e.Attribute("winx"), (int)e.Attribute("winy")));
        }
        return new GameLevel(cells.ToArray(), winDictionary, (int)root.Attribute("cols"), (int)root.Attribute("rows"),
            (float?)root.Attribute("gap") ?? 0f, (bool?)root.Attribute("xray") ?? false);
    }
}
