/*
 * Start reads the level named by SceneSharingInfo.CurrentLevel, draws each piece into its cell,
 * copies the level data onto its LazerGameObj and keeps each moveable piece's solution cell. The
 * beam trace is built a frame later, and until then LateUpdate handles only Escape. After that,
 * LateUpdate turns mouse press, drag and release into Release, which either treats an unmoved
 * press as a rotator click and retraces or drops a moveable piece on a free cell. Each piece's
 * GamePosition is the board state that PieceAt, Release and the hints read and change. The hints
 * run in order: ShowHint with the hint button draws areas, ShowHint with an area moves one piece,
 * and HideHint undoes the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;

/// <summary>
/// The level scene's board on the "MainScene" object: builds the current level's pieces, moves and
/// turns them from the mouse, traces the beams and leads to the win menu; it joins the back button,
/// Escape and the win menu's hide button. It leaves Awake and Update
/// to MainSceneScript, which lays out the board, moves pieces and paces the frame rate.
/// </summary>
public class GameField : MainSceneScript
{
    private const float MoveSpeed = 0.5f;

    /// <summary>
    /// Static, so it keeps the value of the last level started.
    /// </summary>
    public static bool IsXRayLevel { get; private set; }

    public bool HintShown { get; private set; }

    /// <summary>The win menu's hide button; inactive until the win menu shows, so the scene sets it.</summary>
    public GameObject ButtonHideMenu;
    private bool _winMenuHidden;
    private BoxCollider2D _backButtonCollider;
    private bool _backButtonTookClicks;

    private GameLevel _level;
    private readonly List<LazerGameObj> _pieces = new List<LazerGameObj>();
    /// <summary>
    /// Only moveable pieces get an entry, which limits MisplacedPieces, and so the hints, to them.
    /// </summary>
    private readonly Dictionary<LazerGameObj, Vector2> _solutions = new Dictionary<LazerGameObj, Vector2>();
    private LazerLogic _logic;
    private SoundScript _soundScript;
    /// <summary>
    /// The piece under the mouse at button down, moveable or not, or null on an empty cell;
    /// _pressCell is that cell.
    /// </summary>
    private LazerGameObj _pressed;
    private Vector2 _pressCell;
    private bool _completed;

    private readonly List<GameObject> _hintAreas = new List<GameObject>();
    private readonly List<BoxCollider2D> _collidersOffForHint = new List<BoxCollider2D>();
    private Action _onHintHidden;

    void Start()
    {
        LevelCompletedAction.Init();
        _soundScript = SoundScript.GetInstance();
        _level = LevelsManager.Instance.LoadLevel(SceneSharingInfo.CurrentLevel);
        FieldCols = _level.Cols;
        FieldRows = _level.Rows;
        Gap = _level.Gap;
        IsXRayLevel = _level.Mode;
        Initialize(Screen.width, Screen.height, true);
        var backButton = GameObject.Find("BackBtn");
        backButton.GetComponent<BackBtn>().EndSceneFunc = SceneChange.FromGameToLevelMenu;
        _backButtonCollider = backButton.GetComponent<BoxCollider2D>();
        ButtonHideMenu.GetComponent<BackBtn>().EndSceneFunc = ToggleWinMenu;

        foreach (var cell in _level.Cells)
        {
            var obj = cell.Obj;
            var go = LoadObjectAndSetParent("LevelElements/" + obj.ObjectType);
            var sprite = go.GetComponent<SpriteRenderer>().sprite;
            DrawSpriteInCell(cell.X, cell.Y, -obj.Rotation, sprite.textureRect.width, sprite.textureRect.height, go, 1, 1, true, SpriteAlign.None, 0);
            var notRotated = go.transform.FindChild("NotRotatedElements");
            // The piece is drawn turned by -Rotation and this child is turned back by +Rotation
            // around the piece's centre, so with Rotation 90 the child ends at 0.
            if (notRotated != null)
                notRotated.RotateAround(go.transform.position, new Vector3(0, 0, 1), obj.Rotation);

            var piece = go.GetComponent<LazerGameObj>();
            piece.GamePosition = new Vector2(cell.X, cell.Y);
            piece.Rotation = obj.Rotation;
            piece.IsMoveable = obj.Moveable;
            piece.RequiresLasers = obj.RequiresLasers;
            piece.ObjectType = obj.ObjectType;
            _pieces.Add(piece);
            if (obj.Moveable)
                _solutions[piece] = _level.WinDictionary[obj];

            var rotator = go.GetComponent<RotateByButtonAction>();
            // ButtonIndex -1 marks a piece that does not turn; DestroyImmediate removes its
            // rotator at once rather than at frame end, so no later lookup finds it.
            if (rotator != null && obj.ButtonIndex < 0)
                DestroyImmediate(rotator);
            else if (rotator != null)
            {
                rotator.ButtonIndex = obj.ButtonIndex;
                rotator.CurrentAngle = obj.Rotation;
            }
        }
        // The pieces build their ports in their own Start, on the next frame.
        StartCoroutine(TraceWhenReady());
    }

    private IEnumerator TraceWhenReady()
    {
        yield return null;
        // Until this runs, _logic is null and LateUpdate stops after the Escape check, so no move
        // or completion is handled before the first trace.
        _logic = new LazerLogic(_pieces.ToArray());
        _logic.UpdateLazerLogic();
    }

    public static void UpdateGameObjectSpritesByAngle(GameObject gameObject, int angle)
    {
        var piece = gameObject.GetComponent<LazerGameObj>();
        if (piece != null)
            piece.Rotation = angle;
    }

    void LateUpdate()
    {
        // Escape acts as the back button, and only if that button took clicks as the frame began:
        // not under the hint shop or the hint areas, which Escape may have closed in this frame.
        if (!_completed && _backButtonTookClicks && Input.GetKeyDown(KeyCode.Escape))
            SceneChange.FromGameToLevelMenu();
        _backButtonTookClicks = _backButtonCollider.enabled;
        if (_logic == null)
            return;
        // Completion is acted on once: any press is dropped, and the win menu follows after a
        // delay.
        if (LevelCompletedAction.IsCompleted && !_completed)
        {
            _completed = true;
            _pressed = null;
            _soundScript.Play("levelcomplited");
            StartCoroutine(ShowWinMenu());
        }
        if (_completed || HintShown)
            return;

        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 cell = FindCell(world);
        if (Input.GetMouseButtonDown(0))
        {
            // The piece is kept even if it is fixed, so a click on a fixed rotator still turns it.
            _pressed = PieceAt(cell);
            _pressCell = cell;
        }
        else if (Input.GetMouseButton(0) && _pressed != null && _pressed.IsMoveable)
        {
            _pressed.transform.position = new Vector3(world.x, world.y, _pressed.transform.position.z);
        }
        // A separate if rather than else, so a press and a release in the same frame still reach
        // Release.
        if (Input.GetMouseButtonUp(0) && _pressed != null)
        {
            Release(_pressed, cell);
            _pressed = null;
        }
    }

    private void Release(LazerGameObj piece, Vector2 cell)
    {
        // An unmoved press is a click: a moveable piece snaps back into its cell, and if the piece
        // has a rotator, every rotator in the field gets its button index before the beams are
        // retraced.
        if (cell == _pressCell)
        {
            if (piece.IsMoveable)
                MoveToPoint(piece.gameObject, CellCenter(_pressCell), MoveSpeed);
            var rotator = piece.GetComponent<RotateByButtonAction>();
            if (rotator != null)
            {
                foreach (var r in GetComponentsInChildren<RotateByButtonAction>())
                    r.OnButtonAction(rotator.ButtonIndex);
                _logic.UpdateLazerLogic();
                _soundScript.Play("click");
            }
            return;
        }
        if (!piece.IsMoveable)
            return;
        // A drop lands only on an empty cell inside the board: pressed at (1,1) and released on an
        // empty (3,1), the piece moves there; released on a taken or outside cell, it goes back to
        // (1,1).
        bool free = IsOnBoard(cell) && PieceAt(cell) == null;
        MoveToPoint(piece.gameObject, CellCenter(free ? cell : _pressCell), MoveSpeed);
        if (free)
        {
            piece.GamePosition = cell;
            _soundScript.Play("drop");
        }
    }

    private IEnumerator ShowWinMenu()
    {
        yield return new WaitForSeconds(Constants.DelayAfterCompleted);
        LevelCompletedAction.LevelMenuShown = true;
        SceneChange.FromGameToSomeWinMenu();
    }

    private void ToggleWinMenu()
    {
        // Starts shown, so the first press hides the win menu and the next one brings it back.
        if (_winMenuHidden)
            SceneChange.FromWinMenuHideToWinMenu();
        else
            SceneChange.FromWinMenuToHide();
        _winMenuHidden = !_winMenuHidden;
    }

    private LazerGameObj PieceAt(Vector2 cell)
    {
        return _pieces.FirstOrDefault(p => p.GamePosition == cell);
    }

    private bool IsOnBoard(Vector2 cell)
    {
        return cell.x >= 0 && cell.x < FieldCols && cell.y >= 0 && cell.y < FieldRows;
    }

    private Vector3 CellCenter(Vector2 cell)
    {
        // With CellSize 1, cell (2,1) is local point (2.5, YInversion·1.5), the cell's centre.
        return transform.TransformPoint(CellSize * cell.x + CellSize / 2f, YInversion * (CellSize * cell.y + CellSize / 2f), 0);
    }

    #region Hints

    private IEnumerable<LazerGameObj> MisplacedPieces()
    {
        // A hinted piece keeps its entry but stands on its solution, so it never counts again.
        return _pieces.Where(p => _solutions.ContainsKey(p) && p.GamePosition != _solutions[p]);
    }

    public bool HasUnusedHints()
    {
        return MisplacedPieces().Any();
    }

    /// <summary>
    /// Shows a hint area over each quarter of the board that holds the solution cell of a misplaced
    /// piece; only these areas and the hint button take clicks until HideHint.
    /// </summary>
    public void ShowHint(BoxCollider2D hintButton, Action onHidden)
    {
        HintShown = true;
        _onHintHidden = onHidden;
        foreach (var c in FindObjectsOfType(typeof(BoxCollider2D)).OfType<BoxCollider2D>())
        {
            if (c != hintButton && c.enabled)
            {
                c.enabled = false;
                _collidersOffForHint.Add(c);
            }
        }
        // Halves round up: 5 columns give halfCols 3, so the left quarters take columns 0 to 2 and
        // the right ones take 3 to 4.
        int halfCols = (FieldCols + 1) / 2;
        int halfRows = (FieldRows + 1) / 2;
        // Each misplaced piece's solution cell picks a quarter, 0 or 1 per axis; on a 5 by 4
        // board, (4,1) gives (1,0). Distinct draws one area per quarter, however many pieces point
        // there.
        foreach (var quarter in MisplacedPieces()
                     .Select(p => new Vector2(_solutions[p].x < halfCols ? 0 : 1, _solutions[p].y < halfRows ? 0 : 1))
                     .Distinct())
        {
            int x0 = quarter.x == 0 ? 0 : halfCols;
            int y0 = quarter.y == 0 ? 0 : halfRows;
            int width = quarter.x == 0 ? halfCols : FieldCols - halfCols;
            int height = quarter.y == 0 ? halfRows : FieldRows - halfRows;
            // The matrix is the full board size with 1 on the quarter's cells; the area-taking
            // ShowHint reads it at each solution cell.
            var areaMatrix = new int[FieldCols, FieldRows];
            for (int x = x0; x < x0 + width; x++)
                for (int y = y0; y < y0 + height; y++)
                    areaMatrix[x, y] = 1;

            var area = LoadObjectAndSetParent("LevelElements/HintArea");
            var sprite = area.GetComponent<SpriteRenderer>().sprite;
            DrawSpriteInCell(x0, y0, 0, sprite.textureRect.width, sprite.textureRect.height, area, width, height, false, SpriteAlign.None, 0);
            var select = area.GetComponent<SelectHintArea>();
            select.mainScript = this;
            select.areaMatrix = areaMatrix;
            _hintAreas.Add(area);
        }
    }

    /// <summary>
    /// Spends a hint: the first misplaced piece whose solution cell lies in the area goes there for
    /// good, and a piece standing there takes its old cell.
    /// </summary>
    public void ShowHint(GameObject area, int[,] areaMatrix)
    {
        // This is the first such piece in level order; with none, no hint is taken and the areas
        // just close.
        var piece = MisplacedPieces().FirstOrDefault(p => areaMatrix[(int)_solutions[p].x, (int)_solutions[p].y] == 1);
        if (piece != null)
        {
            ShopManager.TakeHint();
            var target = _solutions[piece];
            // oldCell is read before GamePosition changes, so a piece standing on the target can
            // swap into it.
            var occupant = PieceAt(target);
            var oldCell = piece.GamePosition;
            // The piece is no longer moveable, so Release ignores later drags of it.
            piece.IsMoveable = false;
            if (occupant != null)
                MoveToPoint(occupant.gameObject, CellCenter(oldCell), MoveSpeed);
            MoveToPoint(piece.gameObject, CellCenter(target), MoveSpeed);
            piece.GamePosition = target;
            if (occupant != null)
                occupant.GamePosition = oldCell;
        }
        HideHint();
    }

    public void HideHint()
    {
        foreach (var area in _hintAreas)
            Destroy(area);
        _hintAreas.Clear();
        foreach (var c in _collidersOffForHint)
            if (c != null)
                c.enabled = true;
        _collidersOffForHint.Clear();
        HintShown = false;
        // Cleared before the call, so a callback that shows a new hint keeps its own, and a second
        // HideHint does not call it again.
        var onHidden = _onHintHidden;
        _onHintHidden = null;
        if (onHidden != null)
            onHidden();
    }

    #endregion
}
