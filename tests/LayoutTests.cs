/*
 * Checks MainSceneScript's layout arithmetic and the screen-driven components around it. Each test
 * sets a screen size, then Scene builds a camera of orthographic size 1 and a "MainScene". Build
 * keeps "MainScene" inactive until the background, the script and any children are attached, so
 * activation sees the finished setup. Expected values are worked out by hand from the 900-pixel
 * background width, the screen's aspect ratio and the 100 pixels per unit the asserts divide by,
 * then compared within Tol. Later tests cover timed moves, the frame rate switch, the nearly
 * square screen scale, labels that follow a target and text drawn into sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LayoutTests : GameTest
{
    /// <summary>
    /// Half a thousandth absorbs float rounding in the hand-worked expectations; Near accepts that
    /// much on either side.
    /// </summary>
    private const float Tol = 0.0005f;

    /// <summary>A scene's camera and "MainScene" (MainSceneScript, a 900x600 background) on a w by h screen.</summary>
    private static MainSceneScript Scene(int w, int h, MainSceneScript.BackgroundPlacement placement, float angle = 0, System.Action<GameObject> children = null)
    {
        // The screen is set before the camera and scene exist, so the placement reads the new size
        // when Build activates the script.
        EngineHost.SetScreen(w, h);
        // Size 1 makes the view 2 units high, so it is 3.2 units wide on 1280x800 and 1.25 units
        // wide on 800x1280.
        Camera().GetComponent<Camera>().orthographicSize = 1;
        return Build("MainScene", null, m =>
        {
            var background = new GameObject("Background");
            background.transform.parent = m.transform;
            // Only the z turn is set, so the portrait test can compare a 0 and a 90 degree
            // background and expect equal results.
            background.transform.localEulerAngles = new Vector3(0, 0, angle);
            background.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Common/menu_background");
            var script = m.AddComponent<MainSceneScript>();
            script.Background = background;
            script.Placement = placement;
            // Children are attached while the object is still inactive, so components such as
            // SpritePosition are present when Build activates it.
            if (children != null)
                children(m);
        }).GetComponent<MainSceneScript>();
    }

    /// <summary>
    /// A bare sprite child with no collider; callers add what their test needs.
    /// </summary>
    private static GameObject Piece(string name, Transform parent, string texture = "Textures/Levels/mirror")
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(texture);
        return go;
    }

    private static void Near(float expected, float actual)
    {
        Assert.InRange(actual, expected - Tol, expected + Tol);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Only x and y are compared; z is not checked.
        Near(expected.x, actual.x);
        Near(expected.y, actual.y);
    }

    [Fact]
    public void HeightPlacementOnALandscapeScreenFitsTheBoardAndCentresIt()
    {
        var scene = Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height);

        // Worked numbers: cell = 900 / 1.6 / 6.5 ≈ 86.54 pixels, and scale = 3.2 units of view
        // width over the 9-unit background ≈ 0.356.
        float cell = 900f / 1.6f / 6.5f, scale = 2 * 1.6f * 100 / 900f;
        Near(cell, scene.BackgroundCellSize);
        Assert.Equal(1, scene.YInversion);
        // The background is shifted by half of 9 columns and 6 rows, in units, so cell (0,0)
        // starts at the scene origin. The scene is then moved back by that offset times its scale,
        // which centres the board on the camera.
        Near(new Vector3(cell * 4.5f / 100, cell * 3 / 100), scene.Background.transform.localPosition);
        Near(scale, scene.transform.localScale.x);
        Near(new Vector3(-cell * 4.5f / 100 * scale, -cell * 3 / 100 * scale), scene.transform.position);
        Near(1, UnityEngine.Camera.main.orthographicSize);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(90)]
    public void HeightPlacementOnAPortraitScreenSwapsTheAxesWhateverTheBackgroundTurn(float angle)
    {
        var scene = Scene(800, 1280, MainSceneScript.BackgroundPlacement.Height, angle);

        // The cell size is the same as on landscape, but the scale is 2 / 9 ≈ 0.222: the board's
        // 9-unit side now runs along the 2-unit view height.
        float cell = 900f / 1.6f / 6.5f, scale = 2 * 100 / 900f;
        Near(cell, scene.BackgroundCellSize);
        // YInversion -1 makes board rows count down the scene's y, as the portrait half of the
        // FindCell test shows.
        Assert.Equal(-1, scene.YInversion);
        Near(new Vector3(cell * 3 / 100, -cell * 4.5f / 100), scene.Background.transform.localPosition);
        Near(scale, scene.transform.localScale.y);
        Near(new Vector3(-cell * 3 / 100 * scale, cell * 4.5f / 100 * scale), scene.transform.position);
    }

    [Theory]
    [InlineData(1280, 800, 1023.75f / 200)]
    [InlineData(800, 1280, 1496.25f / 200 / 0.625f)]
    public void CenterPlacementKeepsTheCellSizeAndFitsTheCameraToTheBoardAndIndents(int w, int h, float cameraSize)
    {
        var scene = Scene(w, h, MainSceneScript.BackgroundPlacement.Center);

        Near(157.5f, scene.BackgroundCellSize);
        // Landscape: 1023.75 is 6.5 cells of 157.5 pixels, so the half height is 1023.75 / 200 ≈
        // 5.12 units. Portrait: 1496.25 is 9.5 such cells across the width, and dividing by the
        // 0.625 aspect turns that half width into a half height of ≈ 11.97.
        Near(cameraSize, UnityEngine.Camera.main.orthographicSize);
    }

    [Fact]
    public void SpritePositionChildrenArePlacedInTheirCellsOrAgainstTheScreenEdges()
    {
        var placed = new Dictionary<string, GameObject>();
        var scene = Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height, 0, m =>
        {
            // Each tuple holds a name, an alignment, a cell x and y, and a width and height in
            // cells.
            foreach (var (name, align, x, y, sx, sy) in new[] {
                ("Span", SpriteAlign.None, 2, 1, 2, 3), ("Left", SpriteAlign.Left, 0, 0, 1, 1),
                ("Right", SpriteAlign.Right, 0, 0, 1, 1), ("Top", SpriteAlign.Top, 0, 0, 1, 1),
                ("Bottom", SpriteAlign.Bottom, 4, 0, 1, 1) })
            {
                var go = placed[name] = Piece(name, m.transform);
                var p = go.AddComponent<SpritePosition>();
                (p.Align, p.CellX, p.CellY, p.CellSizeX, p.CellSizeY) = (align, x, y, sx, sy);
            }
        });

        // cell is one cell in scene units; half is half a cell in world units after the scene's
        // scale, the inset that edge-aligned pieces keep.
        float cell = scene.BackgroundCellSize / 100, half = cell / 2 * scene.transform.localScale.x;
        // The 2 by 3 span starting at cell (2,1) is centred at 2 + 1 = 3 and 1 + 1.5 = 2.5 cells,
        // and its scale grows with its size in cells.
        Near(new Vector3(3 * cell, 2.5f * cell), placed["Span"].transform.localPosition);
        Near(new Vector3(scene.BackgroundCellSize * 2 / 100, scene.BackgroundCellSize * 3 / 100), placed["Span"].transform.localScale);
        // Edge-aligned pieces are expected half a cell inside x = -1 and 1 and inside y = 1.6 and
        // -1.6.
        Near(-1 + half, placed["Left"].transform.position.x);
        Near(1 - half, placed["Right"].transform.position.x);
        Near(1.6f - half, placed["Top"].transform.position.y);
        Near(-1.6f + half, placed["Bottom"].transform.position.y);
        // Edge alignment moves one axis only: Bottom keeps the centre of its column 4, which is
        // 4.5 cells along x.
        Near(4.5f * cell, placed["Bottom"].transform.localPosition.x);
    }

    [Fact]
    public void DrawSpriteInCellMakesTheColliderASquareOfTheLongerSide()
    {
        var scene = Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height);
        var piece = Piece("Piece", scene.transform);
        piece.AddComponent<BoxCollider2D>();

        // With a 200 by 100 size among the arguments, the collider becomes 2 by 2: the longer side
        // over 100 pixels per unit, on both axes.
        scene.DrawSpriteInCell(1, 1, 0, 200, 100, piece, 1, 1, true, SpriteAlign.None, 0);

        Near(new Vector3(2, 2), piece.GetComponent<BoxCollider2D>().size);
    }

    [Fact]
    public void FindCellAndGetCellPositionMapWorldPointsToCellsClampedToTheBoard()
    {
        var scene = Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height);
        float cell = scene.BackgroundCellSize / 100;
        var t = scene.transform;

        // FindCell floors the position without clamping: the centre of cell (3,2) gives (3,2), and
        // half a cell beyond the corner gives (-1,6), outside the 6 rows.
        Assert.Equal(new Vector2(3, 2), scene.FindCell(t.TransformPoint(3.5f * cell, 2.5f * cell, 0)));
        Assert.Equal(new Vector2(-1, 6), scene.FindCell(t.TransformPoint(-0.5f * cell, 6.5f * cell, 0)));
        // GetCellPosition does clamp: (5,-5) lands on the centre of cell (8,0) and (-5,5) on cell
        // (0,5), the last column and row of the 9 by 6 board.
        Near(t.TransformPoint(8.5f * cell, 0.5f * cell, 0), scene.GetCellPosition(new Vector3(5, -5, 0)));
        Near(t.TransformPoint(0.5f * cell, 5.5f * cell, 0), scene.GetCellPosition(new Vector3(-5, 5, 0)));

        // On a portrait screen the rows run down the scene's y.
        scene = Scene(800, 1280, MainSceneScript.BackgroundPlacement.Height);
        // cell is reused from the landscape scene; this holds because both orientations give the
        // same BackgroundCellSize.
        t = scene.transform;
        Assert.Equal(new Vector2(3, 2), scene.FindCell(t.TransformPoint(3.5f * cell, -2.5f * cell, 0)));
        // A cell centre maps back to itself.
        Near(t.TransformPoint(3.5f * cell, -2.5f * cell, 0), scene.GetCellPosition(t.TransformPoint(3.5f * cell, -2.5f * cell, 0)));
    }

    [Fact]
    public void MovesStepEachFrameAndReportWhetherTheyFinished()
    {
        var scene = Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height);
        var a = new GameObject("A");
        var b = new GameObject("B");
        var ends = new List<string>();

        // Speed 0.3 moves an object 0.3 units a frame. The callback gets true when a move finishes
        // and false when the move is stopped or replaced.
        scene.MoveToPoint(a, new Vector3(1, 0, 0), 0.3f, f => ends.Add("a" + f));
        scene.MoveInDirection(b, new Vector3(0, 1, 0), 0.3f, f => ends.Add("b" + f));
        EngineHost.Frame();
        Near(new Vector3(0.3f, 0), a.transform.position);
        // Stopping b reports bFalse first. Starting a move on a then replaces its MoveToPoint
        // (aFalse), and starting the next replaces that one (a2False).
        scene.StopMoving(b);
        scene.MoveInDirection(a, new Vector3(0, -1, 0), 0.3f, f => ends.Add("a2" + f));
        scene.MoveInDirection(a, new Vector3(0, -1, 0), 0.3f, f => ends.Add("a3" + f));
        // Only a3 runs to its end: it covers the vector's length of 1 as 0.3, 0.6, 0.9 and 1.0, so
        // four of the five frames finish it. a keeps x = 0.3 from the abandoned move.
        EngineHost.Frames(5);

        Assert.Equal(new[] { "bFalse", "aFalse", "a2False", "a3True" }, ends);
        Near(new Vector3(0.3f, -1), a.transform.position);
        Near(new Vector3(0, 0.3f), b.transform.position);

        // A move that ends can start the next one.
        scene.MoveInDirection(b, new Vector3(1, 0, 0), 0.3f, f => { ends.Add("b2" + f); if (f) scene.MoveInDirection(b, new Vector3(0, 1, 0), 0.3f); });
        // Eight frames are four for each 1-unit leg: (0,0.3) to (1,0.3), then the move started
        // inside the callback to (1,1.3). That chained move has no callback and its start reports
        // nothing for the finishing one, so only b2True is added.
        EngineHost.Frames(8);
        Assert.Equal("b2True", ends[4]);
        Assert.Equal(5, ends.Count);
        Near(new Vector3(1, 1.3f), b.transform.position);
    }

    [Fact]
    public void FrameRateIs25WhileAnyKeyHoldsARequestOrAStepRunsElse10()
    {
        Scene(1280, 800, MainSceneScript.BackgroundPlacement.Height);
        // A fresh scene runs at 10 frames a second.
        Assert.Equal(10, Application.targetFrameRate);

        MainSceneScript.canNotSlowFPS("A");
        MainSceneScript.canNotSlowFPS("B");
        // Requests are counted per key: releasing A keeps the rate at 25 while B still holds its
        // request.
        MainSceneScript.canSlowFPS("A");
        Assert.Equal(25, Application.targetFrameRate);
        MainSceneScript.canSlowFPS("B");
        Assert.Equal(10, Application.targetFrameRate);

        // A step animation raises the rate for a limited time: it is still 25 after 0.3 seconds
        // and back to 10 by 0.4.
        MainSceneScript.startStepAnimation();
        Assert.Equal(25, Application.targetFrameRate);
        EngineHost.RunFor(0.3f);
        Assert.Equal(25, Application.targetFrameRate);
        EngineHost.RunFor(0.1f);
        Assert.Equal(10, Application.targetFrameRate);
    }

    [Theory]
    [InlineData(1536, 2048, true)]
    [InlineData(1080, 1920, false)]
    [InlineData(2048, 1536, true)]
    public void ScaleForIpadShrinksAndShiftsOnlyNearlySquareScreens(int w, int h, bool scaled)
    {
        // Screens with ratios 0.75 and 1.33 are moved to (0.5,0.5) and scaled to 0.95; the 0.5625
        // screen keeps the identity transform.
        EngineHost.SetScreen(w, h);
        var go = Build("Menu", null, g => g.AddComponent<ScaleForIpad>());

        Assert.Equal(scaled ? new Vector3(0.5f, 0.5f, 0) : Vector3.zero, go.transform.localPosition);
        Assert.Equal(scaled ? new Vector3(0.95f, 0.95f, 1) : Vector3.one, go.transform.localScale);
    }

    private static T Label<T>(Transform target, float height) where T : Component
    {
        return Build(typeof(T).Name, null, g =>
        {
            g.AddComponent<GUIText>();
            var label = g.AddComponent<T>();
            // The fields are found by name with public-only reflection and set before Build
            // activates the object. Each label type therefore needs public fields named target,
            // textHeightInLocal and offset.
            typeof(T).GetField("target").SetValue(label, target);
            typeof(T).GetField("textHeightInLocal").SetValue(label, height);
            typeof(T).GetField("offset").SetValue(label, Vector3.zero);
        }).GetComponent<T>();
    }

    [Fact]
    public void LabelsFollowTheirTargetSizeTheirFontAndPublishTheirCorners()
    {
        EngineHost.SetScreen(1000, 500);
        Camera().GetComponent<Camera>().orthographicSize = 1;
        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 0.5f, 0);

        var plain = Label<HintTextObjectLabel>(target, 0.2f);
        var big = Label<ProgressTextObjectLabel>(target, 12);
        var center = Label<ObjectCenterLabel>(target, 0.2f);
        var right = Label<ObjectRightLabel>(target, 0.2f);
        // Two frames show that the labels follow the target's latest position, (-1,0), and not its
        // first one.
        EngineHost.Frame();
        target.position = new Vector3(-1, 0, 0);
        EngineHost.Frame();

        // 0.2 world units are 50 pixels of a 500 pixel high screen showing 2 units.
        Assert.Equal("Hints", plain.guiText.text);
        Assert.Equal("Loading...", big.guiText.text);
        Assert.Equal(50, plain.guiText.fontSize);
        Assert.Equal(0, big.guiText.fontSize);
        // GUIText positions are viewport fractions: the view is 4 units wide and 2 high, so (-1,0)
        // becomes ((-1 + 2) / 4, (0 + 1) / 2) = (0.25, 0.5).
        Near(new Vector3(0.25f, 0.5f), plain.transform.position);
        Assert.Equal(50, center.guiText.fontSize);
        // Centred: the text rect is 0 wide and 50 high (no text), so it starts 25 pixels up.
        Near(new Vector3(0.25f, 0.55f), center.transform.position);
        // With an empty text rect, both corner offsets equal the target's world position.
        Near(new Vector3(-1, 0), center.LeftUpCornerOffsetWorld);
        Near(new Vector3(0.25f, 0.55f), right.transform.position);
        Near(new Vector3(-1, 0), right.RightUpCornerOffsetWorld);
    }

    [Fact]
    public void TextSpriteDrawsItsTextWithTheFontIntoANewUprightSprite()
    {
        var font = new Font("Plain");
        var blank = Resources.Load<Sprite>("Textures/Levels/mirror");
        // Make sets the font, the size and the text before Build activates TextSprite.
        TextSprite Make(bool withTexture) => Build("Text", null, g =>
        {
            g.AddComponent<SpriteRenderer>().sprite = blank;
            var ts = g.AddComponent<TextSprite>();
            (ts.fontSize, ts.myFont, ts.text) = (20, font, "Hi");
            if (withTexture)
                ts.myFontTexture = (Texture2D)font.material.mainTexture;
        }).GetComponent<TextSprite>();

        var drawn = Make(true);
        var noTexture = Make(false);
        EngineHost.Frame();

        var sprite = drawn.GetComponent<SpriteRenderer>().sprite;
        Assert.NotSame(blank, sprite);
        // Two 12-pixel glyphs side by side at font size 20 give a 24 by 20 sprite.
        Assert.Equal(new Rect(0, 0, 24, 20), sprite.textureRect);
        var tex = sprite.texture;
        // A glyph is a 12x20 cell (descent 4) with a block from its descent line to one row below its top.
        Assert.Equal(Color.white, tex.GetPixel(1, 4));
        Assert.Equal(Color.white, tex.GetPixel(22, 18));
        // These points must be transparent: the first column, the last column of glyph one and the
        // first column of glyph two, the row below the descent line, and the top row.
        foreach (var (x, y) in new[] { (0, 4), (11, 10), (12, 10), (1, 3), (1, 19) })
            Assert.Equal(0, tex.GetPixel(x, y).a);
        Assert.Same(tex, drawn.GetComponent<SpriteRenderer>().material.mainTexture);
        // Without myFontTexture nothing is drawn, so the original sprite stays.
        Assert.Same(blank, noTexture.GetComponent<SpriteRenderer>().sprite);
        drawn.myFont = null;
        // With the font cleared, setting a new Text does not redraw, so the earlier sprite
        // remains.
        drawn.Text = "Other";
        Assert.Same(sprite, drawn.GetComponent<SpriteRenderer>().sprite);
    }
}
