/*
 * Sets this object's SpriteRenderer to a background sprite loaded from Resources, choosing the
 * path from a per-chapter table keyed by the current chapter.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Common;
using System.IO;      // StreamReader
using System.Xml.Linq; // LINQ to XML

public class LevelBackgroundLoader : MonoBehaviour 
{
    /// <summary>
    /// Every listed chapter maps to the same path; a chapter missing from this table makes the
    /// indexer in Start throw KeyNotFoundException.
    /// </summary>
    private Dictionary<ChapterId, string> _backgrounds = new Dictionary<ChapterId, string>
    {
        { ChapterId.Basic, "Textures/Common/menu_background" },
        { ChapterId.Classic, "Textures/Common/menu_background" },
        { ChapterId.Advance, "Textures/Common/menu_background" },
        { ChapterId.Royal, "Textures/Common/menu_background" },
        { ChapterId.Final, "Textures/Common/menu_background" },
        { ChapterId.Extra, "Textures/Common/menu_background" },
        { ChapterId.Day, "Textures/Common/menu_background" },
    };
        
    private void Start()
    {
        Sprite bkgr = Resources.Load<Sprite>(_backgrounds[SceneSharingInfo.CurrentChapter]);
        GetComponent<SpriteRenderer>().sprite = bkgr;
    }
}
