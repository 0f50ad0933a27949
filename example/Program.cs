// The start: does the engine's part for one level and plays the moves given on the command line.
// Usage: dotnet run --project example -- CHAPTER LEVEL [x,y>x,y | x,y]...
using System;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;

internal static class Program
{
    /// <summary>
    /// Set only by BuildLevelScene, so CellCenter and PrintBoard work only after the LevelsWithHint
    /// scene has been built.
    /// </summary>
    private static GameField _field;

    private static int Main(string[] args)
    {
        // Chapter and level are both required; without them, the usage line names the chapters and
        // the exit code is 2.
        if (args.Length < 2)
        {
            Console.WriteLine("usage: CHAPTER LEVEL [x,y>x,y | x,y]...   (chapters: " + string.Join(", ", Enum.GetNames(typeof(ChapterId))) + ")");
            return 2;
        }
        var chapter = (ChapterId)Enum.Parse(typeof(ChapterId), args[0], true);
        // The level number counts from 1: level 1 is index 0 of the chapter's list, and 0 or a
        // number past the end throws.
        var level = LevelsManager.Instance.GetLevels(chapter)[int.Parse(args[1]) - 1];

        // Only a scene named LevelsWithHint gets objects; a load of any other scene builds
        // nothing.
        EngineHost.SceneBuilder = (name, additive) =>
        {
            if (name == "LevelsWithHint")
                BuildLevelScene();
        };
        NewCamera();
        SceneSharingInfo.CurrentChapter = chapter;
        SceneChange.FromLevelMenuToGame(level);
        // Six frames give GameField's Start, and its trace that waits one frame more, time to run
        // before the board is printed.
        EngineHost.Frames(6);
        Console.WriteLine("{0} level {1}:", LevelsManager.Instance.GetChapterName(chapter), args[1]);
        PrintBoard();

        foreach (var move in args.Skip(2))
        {
            // One cell gives the same start and end, which GameField takes as a click; with more
            // than two cells only the first and last count, so 1,2>3,2 drags from cell (1,2) to
            // cell (3,2).
            var cells = move.Split('>').Select(Cell).ToArray();
            EngineHost.Drag(CellCenter(cells[0]), CellCenter(cells.Last()));
            EngineHost.Frames(10);
            Console.WriteLine("move {0}:", move);
            PrintBoard();
        }
        // Runs past the win menu's delay so that GameField's ShowWinMenu has run if the level was
        // completed.
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.5f);

        Console.WriteLine(LevelCompletedAction.IsCompleted ? "level completed" : "level not completed");
        Console.WriteLine("points saved: {0}", PlayerPrefs.GetInt("Points"));
        // The win menu counts only if GameField flagged it and the loaded scene is still
        // LevelsWithHint; otherwise the last scene loaded is named.
        Console.WriteLine("next: {0}", LevelCompletedAction.LevelMenuShown && Application.loadedLevelName == "LevelsWithHint"
            ? "win menu" : EngineHost.LoadedLevels.Last());
        return 0;
    }

    private static void NewCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
    }

    /// <summary>The level scene's objects: camera, back button, the win menu's hide button, "MainScene" with GameField and its background.</summary>
    private static void BuildLevelScene()
    {
        NewCamera();
        NewButton("BackBtn", new Vector3(-7, -4, 0));
        var hide = NewButton("ButtonHideMenu", new Vector3(7, 4, 0));
        hide.transform.parent = new GameObject("ButtonHideMenuRoot").transform;
        // The hide button stays inactive under its own root, so GameField gets it through
        // ButtonHideMenu rather than by name.
        hide.SetActive(false);
        var main = new GameObject("MainScene");
        // MainScene stays inactive while its components are added, so GameField's Awake waits
        // until ButtonHideMenu and Background are set below.
        main.SetActive(false);
        var background = new GameObject("Background");
        background.transform.parent = main.transform;
        background.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Common/menu_background");
        background.AddComponent<LevelBackgroundLoader>();
        _field = main.AddComponent<GameField>();
        _field.ButtonHideMenu = hide;
        _field.Background = background;
        main.SetActive(true);
    }

    /// <summary>A button beside the board.</summary>
    private static GameObject NewButton(string name, Vector3 position)
    {
        var button = new GameObject(name);
        button.transform.position = position;
        button.AddComponent<SpriteRenderer>();
        button.AddComponent<BoxCollider2D>();
        button.AddComponent<BackBtn>();
        return button;
    }

    private static Vector2 Cell(string text)
    {
        var xy = text.Split(',').Select(int.Parse).ToArray();
        return new Vector2(xy[0], xy[1]);
    }

    private static Vector3 CellCenter(Vector2 cell)
    {
        // This is the cell size in world units; cell (2,3) maps to local point (2.5·size,
        // YInversion·3.5·size) on the field, then to world.
        float size = _field.BackgroundCellSize / _field.PixelsPerUnit;
        return _field.transform.TransformPoint(size * (cell.x + 0.5f), _field.YInversion * size * (cell.y + 0.5f), 0);
    }

    private static void PrintBoard()
    {
        foreach (var piece in _field.GetComponentsInChildren<LazerGameObj>().OrderBy(p => p.GamePosition.y).ThenBy(p => p.GamePosition.x))
        {
            Console.Write("  {0} at {1},{2}", piece.ObjectType, piece.GamePosition.x, piece.GamePosition.y);
            if (piece.Type == GameObjType.Receiver)
                Console.Write(": {0} of {1} beams", piece.IncomigLazers, piece.RequiresLasers);
            else if (piece.IsActive)
                Console.Write(": lit");
            Console.WriteLine(piece.IsMoveable ? " (moveable)" : "");
        }
    }
}
