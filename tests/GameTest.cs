using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for the tests: a fresh scene, cleared PlayerPrefs and persistent data, and the
/// objects of the scenes the game loads.
/// </summary>
public abstract class GameTest : IDisposable
{
    [ModuleInitializer]
    internal static void UseTestDataFolder()
    {
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        // Unless a test serves, the game's requests (the download timer's too) go to a closed port of this machine.
        System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:1/");
    }

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.SetScreen(1280, 800);
        EngineHost.SceneBuilder = (name, additive) =>
        {
            if (name == "LevelsWithHint")
                BuildLevelScene();
        };
        PlayerPrefs.DeleteAll();
        foreach (var entry in Directory.GetFileSystemEntries(Application.persistentDataPath))
        {
            if (Directory.Exists(entry))
                Directory.Delete(entry, true);
            else
                File.Delete(entry);
        }
        Soomla.Billing.Pays = false;
        Soomla.Billing.Bought.Clear();
        GooglePlayGames.PlayGamesPlatform.TestAccount = null;
        GooglePlayGames.PlayGamesPlatform.Scores.Clear();
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        SceneSharingInfo.ReturnToMainMenuFromGame = false;
        SceneSharingInfo.ReturnToCalendarFromPurchase = false;
        Restart();
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>A new start of the game: LevelsManager reads PlayerPrefs from the file again.</summary>
    protected static void Restart()
    {
        EngineHost.ReloadPlayerPrefs();
        typeof(LevelsManager).GetField("Instance").SetValue(null, Activator.CreateInstance(typeof(LevelsManager), true));
    }

    protected static GameObject Camera()
    {
        var cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>Builds an object inactive, lets the test set it up, then activates it as a scene load would.</summary>
    protected static GameObject Build(string name, Transform parent, Action<GameObject> setUp)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.parent = parent;
        setUp(go);
        go.SetActive(true);
        return go;
    }

    protected static GameObject Text(string name, Transform parent)
    {
        return Build(name, parent, g => g.AddComponent<GUIText>());
    }

    protected static GameObject Button(string name, Transform parent, Vector3 position)
    {
        return Build(name, parent, b =>
        {
            b.transform.position = position;
            b.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Levels/blick");
            b.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        });
    }

    /// <summary>The level scene: camera, back button, the win menu's hidden hide button, "MainScene" with GameField and its background.</summary>
    protected static GameField BuildLevelScene()
    {
        Camera();
        Button("BackBtn", null, new Vector3(-7, -4, 0)).AddComponent<BackBtn>();
        GameObject hide = null;
        Build("ButtonHideMenuRoot", null, r => { hide = Button("ButtonHideMenu", r.transform, new Vector3(7, 4, 0)); hide.AddComponent<BackBtn>(); hide.SetActive(false); });
        var main = Build("MainScene", null, m =>
        {
            var field = m.AddComponent<GameField>();
            field.ButtonHideMenu = hide;
            var background = new GameObject("Background");
            background.transform.parent = m.transform;
            background.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Common/menu_background");
            background.AddComponent<LevelBackgroundLoader>();
            field.Background = background;
        });
        return main.GetComponent<GameField>();
    }

    protected static Level LevelOf(ChapterId chapter, int number)
    {
        return LevelsManager.Instance.GetLevels(chapter)[number - 1];
    }

    /// <summary>Starts a level as a level button does and runs frames until its beams are traced.</summary>
    protected static GameField Play(ChapterId chapter, int number)
    {
        Camera();
        SceneSharingInfo.CurrentChapter = chapter;
        SceneChange.FromLevelMenuToGame(LevelOf(chapter, number));
        EngineHost.Frames(6);
        return GameObject.Find("MainScene").GetComponent<GameField>();
    }

    protected static LazerGameObj[] Pieces()
    {
        return GameObject.Find("MainScene").GetComponentsInChildren<LazerGameObj>();
    }

    protected static LazerGameObj PieceAt(int x, int y)
    {
        return Pieces().Single(p => p.GamePosition == new Vector2(x, y));
    }

    /// <summary>The centre of a board cell in world units.</summary>
    protected static Vector3 CellCenter(int x, int y)
    {
        var field = GameObject.Find("MainScene").GetComponent<GameField>();
        float size = field.BackgroundCellSize / field.PixelsPerUnit;
        return field.transform.TransformPoint(size * (x + 0.5f), field.YInversion * size * (y + 0.5f), 0);
    }

    protected static void Drag(int fromX, int fromY, int toX, int toY)
    {
        EngineHost.Drag(CellCenter(fromX, fromY), CellCenter(toX, toY));
        EngineHost.Frames(10);
    }

    protected static void Tap(int x, int y)
    {
        Drag(x, y, x, y);
    }

    protected static bool LoggedLine(string text)
    {
        return EngineHost.Log.Any(l => l.Contains(text));
    }
}
