/*
 * Plays real levels end to end through GameTest's helpers: Play starts a level as its menu button
 * does, and Drag and Tap act on board cells. The asserts read pieces, loaded scene names,
 * PlayerPrefs, log lines and console output. Each test gets the base constructor's reset scene,
 * prefs and data folder, so no progress carries between tests; ChapterLevelTests also resets the
 * engine before each of its levels. The tests cover menus, board rules, completion and saving, day
 * levels read from files, status panels, the Example program and whether all 120 chapter levels
 * can be solved.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.DayLevelsManagerNS;
using UnityEngine;
using Xunit;

public class LevelPlayTests : GameTest
{
    [Fact]
    public void StartingALevelLoadsTheSceneBuildsTheBoardAndTracesTheBeams()
    {
        Play(ChapterId.Basic, 1);

        Assert.Equal(new[] { "+LoadProgress", "LevelsWithHint", "+hint" }, EngineHost.LoadedLevels);
        // Basic 1 has three pieces: the mirror at (5,3), the lit piece at (0,0) and the receiver
        // at (3,2), which no beam reaches yet.
        Assert.Equal(3, Pieces().Length);
        Assert.Equal(ObjectType.Mirror, PieceAt(5, 3).ObjectType);
        Assert.True(PieceAt(0, 0).IsActive);
        Assert.Equal(0, PieceAt(3, 2).IncomigLazers);
    }

    [Fact]
    public void DraggingAMirrorOntoTheBeamLightsTheReceiverAndCompletesTheLevel()
    {
        Play(ChapterId.Basic, 1);

        // Moving the mirror to (3,0) turns the beam into the receiver, which is all Basic 1 needs;
        // completion adds its 3 points at once.
        Drag(5, 3, 3, 0);

        Assert.Equal(new Vector2(3, 0), Pieces().Single(p => p.ObjectType == ObjectType.Mirror).GamePosition);
        Assert.Equal(1, PieceAt(3, 2).IncomigLazers);
        Assert.True(LevelCompletedAction.IsCompleted);
        Assert.Equal(3, LevelsManager.Instance.Points);
        // The win menu appears only after DelayAfterCompleted of run time has passed.
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.5f);
        Assert.True(LevelCompletedAction.LevelMenuShown);
    }

    private static string LoadedAfterEscape()
    {
        // One frame lets the key be handled. The returned name is the last scene loaded, which may
        // be an earlier one if Escape loaded nothing.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        return EngineHost.LoadedLevels.Last();
    }

    [Fact]
    public void BackAndEscapeDuringPlayLeadToTheLevelMenuOrTheMainMenuButNotOnceCompleted()
    {
        Play(ChapterId.Basic, 1);
        Drag(5, 3, 3, 0);
        LoadedAfterEscape();
        // Escape after completion loads no "menu"; each later Play starts the level again.
        Assert.DoesNotContain("menu", EngineHost.LoadedLevels);

        Play(ChapterId.Basic, 1);
        Assert.Equal("menu", LoadedAfterEscape());
        // With ReturnToMainMenuFromGame set, Escape and the back button both load "mainmenu"; the
        // flag is still set at the BackBtn click.
        SceneSharingInfo.ReturnToMainMenuFromGame = true;
        Play(ChapterId.Basic, 1);
        Assert.Equal("mainmenu", LoadedAfterEscape());
        Play(ChapterId.Basic, 1);
        EngineHost.Click(GameObject.Find("BackBtn"));
        EngineHost.Frame();
        Assert.Equal("mainmenu", EngineHost.LoadedLevels.Last());
    }
}

public class BoardTests : GameTest
{
    private static Sprite SpriteOf(LazerGameObj piece)
    {
        // Receivers show their beam count through their sprite name, for example receiver_1 or
        // receiver_2.
        return piece.GetComponent<SpriteRenderer>().sprite;
    }

    [Fact]
    public void APieceDroppedOnAnOccupiedCellOrOffTheBoardGoesBackAndAFixedPieceDoesNotMove()
    {
        Play(ChapterId.Basic, 2);
        var mirror = PieceAt(2, 3);
        var home = mirror.transform.position;

        // The drops go onto the occupied cell (5,3), then off the board at (9,9); then the fixed
        // piece at (0,0) is dragged. Each attempt is refused.
        Drag(2, 3, 5, 3);
        Drag(2, 3, 9, 9);
        Drag(0, 0, 1, 1);

        Assert.Equal(new Vector2(2, 3), mirror.GamePosition);
        // The mirror is back at its home position in the world, within 0.001 units, and not only
        // logically at (2,3).
        Assert.True(Vector3.Distance(home, mirror.transform.position) < 0.001f);
        Assert.Equal(ObjectType.LaserSource, PieceAt(0, 0).ObjectType);

        // A valid drop then succeeds: the mirror sits on the centre of (3,0) and is lit there.
        Drag(2, 3, 3, 0);
        Assert.True(PieceAt(3, 0).IsActive);
        Assert.True(Vector3.Distance(CellCenter(3, 0), mirror.transform.position) < 0.001f);
    }

    [Fact]
    public void ATapTurnsEveryPieceOfThatButtonItsPortsAndItsShadow()
    {
        Play(ChapterId.Basic, 3);
        var mirror = PieceAt(3, 0);
        var shadow = mirror.transform.FindChild("NotRotatedElements/ElemShadow").GetComponent<SpriteRenderer>();
        Assert.Equal("mirror_shadow_3", shadow.sprite.name);
        Assert.Equal(0, PieceAt(3, 3).IncomigLazers);

        // One tap, the count ChapterLevelTests.Taps gives Basic/3, turns the mirror to 360 and
        // moves it to the SpriteLazerAction layer. It also swaps its shadow sprite and gives it a
        // port facing (0,1), so the receiver at (3,3) gets the beam.
        Tap(3, 0);

        Assert.Equal(360, mirror.Rotation);
        Assert.Equal(LayerMask.NameToLayer("SpriteLazerAction"), mirror.gameObject.layer);
        Assert.Equal("mirror_shadow_default", shadow.sprite.name);
        Assert.Contains(mirror.Ports, p => p.Direction == new Vector2(0, 1));
        Assert.Equal(1, PieceAt(3, 3).IncomigLazers);
        Assert.True(LevelCompletedAction.IsCompleted);
    }

    [Fact]
    public void TeleportsCarryTheBeamToTheirPartner()
    {
        Play(ChapterId.Basic, 5);
        Assert.True(PieceAt(4, 3).IsActive);
        // The piece at (4,3) is lit before any move; after the drag, the receiver at (5,0) counts
        // one beam.
        Drag(1, 3, 5, 3);
        Assert.Equal(1, PieceAt(5, 0).IncomigLazers);
        Assert.Equal("receiver_1", SpriteOf(PieceAt(5, 0)).name);
    }

    [Fact]
    public void OnAnXRayLevelABeamThatHitsNothingWrapsAround()
    {
        Play(ChapterId.Classic, 4);
        Assert.True(GameField.IsXRayLevel);
        // On Classic 4, after the drag the receiver at (0,2) is lit, and the single port of the
        // piece at (2,0) has _ray2 set.
        Drag(4, 3, 0, 0);
        Assert.Equal(1, PieceAt(0, 2).IncomigLazers);
        Assert.NotNull(PieceAt(2, 0).Ports.Single()._ray2);
    }

    [Fact]
    public void AReceiverCountsItsBeamsAndOneNeedingNoneMustStayDark()
    {
        Play(ChapterId.Basic, 4);
        // After the first drag, (3,1) counts one beam, but (0,3), which must stay dark, also gets
        // one, so the level is not complete. The second drag gives (3,1) two beams and leaves
        // (0,3) with none.
        Drag(1, 2, 3, 0);
        Assert.Equal(1, PieceAt(3, 1).IncomigLazers);
        Assert.Equal("receiver_1", SpriteOf(PieceAt(3, 1)).name);
        Assert.Equal(1, PieceAt(0, 3).IncomigLazers);
        Assert.False(LevelCompletedAction.IsCompleted);

        Drag(5, 1, 3, 3);
        Assert.Equal(2, PieceAt(3, 1).IncomigLazers);
        Assert.Equal("receiver_2", SpriteOf(PieceAt(3, 1)).name);
        Assert.Equal(0, PieceAt(0, 3).IncomigLazers);
        Assert.True(LevelCompletedAction.IsCompleted);
    }

    [Fact]
    public void ACompletedLevelSavesOnceRunsTheFinalEffectTakesNoMoreMovesAndAsksForTheWinFlow()
    {
        Play(ChapterId.Basic, 1);
        Drag(5, 3, 3, 0);
        // Completion starts the receiver's FinalFireEffect, logs the completion sound and saves at
        // once: 2 under level_0/0 and 3 points.
        var effect = PieceAt(3, 2).transform.FindChild("FinalFireEffect").GetComponent<RotateAround>();
        Assert.True(effect.rotate);
        Assert.True(LoggedLine("PlayOneShot levelcomplited1"));
        Assert.Equal(2, PlayerPrefs.GetInt("level_0/0"));
        Assert.Equal(3, PlayerPrefs.GetInt("Points"));

        Drag(3, 0, 5, 3);
        // PieceAt throws unless exactly one piece stands on the cell, so reaching this line shows
        // the drag after completion left the mirror at (3,0).
        Assert.NotNull(PieceAt(3, 0));
        Assert.False(LevelCompletedAction.LevelMenuShown);
        // The win menu waits for DelayAfterCompleted, and the points stay at 3, so the completion
        // is counted once.
        EngineHost.RunFor(Constants.DelayAfterCompleted);
        Assert.True(LevelCompletedAction.LevelMenuShown);
        Assert.Equal(3, LevelsManager.Instance.Points);
    }

    [Fact]
    public void ADayLevelLoadsFromADownloadedFileWhenThereIsOne()
    {
        var date = new System.DateTime(2026, 12, 5);
        // Basic level 5 is written to the persistent data folder, which the constructor emptied,
        // under the day file name for index 0.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, DayLevelsManager.GetLevelFileName(date, 0)),
            File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Levels/Basic/level5.xml")));
        var level = new Level(ChapterId.Day, 0, 1, "", DayLevelsManager.GetLevelFilePath(date, 0));

        // LoadLevel reads the written file, which shows in its teleport. For the next day no file
        // exists, and a board of 4 cells is loaded instead.
        var board = LevelsManager.Instance.LoadLevel(level);

        Assert.Contains(board.Cells, c => c.Obj.ObjectType == ObjectType.Teleport);
        Assert.Equal(4, LevelsManager.Instance.LoadLevel(new Level(ChapterId.Day, 0, 1, "", DayLevelsManager.GetLevelFilePath(date.AddDays(1), 0))).Cells.Length);
    }
}

public class StatusPanelTests : GameTest
{
    private static GameObject Panel<T>(params string[] labels) where T : MonoBehaviour
    {
        // The labels become GUIText children before the panel component is added, and Build
        // activates the object only afterwards.
        return Build(typeof(T).Name, null, p =>
        {
            foreach (var label in labels)
                Text(label, p.transform);
            p.AddComponent<T>();
        });
    }

    [Fact]
    public void TheStatusPanelsShowTheLevelAndFollowTheHintCountAndTheBackgroundIsLoaded()
    {
        ShopManager.GiveHints(3);
        Play(ChapterId.Basic, 2);
        var hints = Panel<HintGameStatusPanel>("LevelLabel", "HintCountLabel");
        var status = Panel<GameStatusPanel>("LevelLabel");
        var background = Build("Background", null, b => { b.AddComponent<SpriteRenderer>(); b.AddComponent<LevelBackgroundLoader>(); });
        EngineHost.Frame();
        Assert.Equal("menu_background", background.GetComponent<SpriteRenderer>().sprite.name);
        // HintGameStatusPanel shows only the level number; GameStatusPanel shows the chapter and
        // the number.
        Assert.Equal("2", hints.transform.Find("LevelLabel").guiText.text);
        Assert.Equal("3", hints.transform.Find("HintCountLabel").guiText.text);
        Assert.Equal("Basic/2", status.transform.Find("LevelLabel").guiText.text);

        ShopManager.TakeHint();
        // TakeHint updates the count with no frame in between; after hint_inf is given, the count
        // reads " *" instead.
        Assert.Equal("2", hints.transform.Find("HintCountLabel").guiText.text);
        Soomla.Store.StoreInventory.GiveItem("hint_inf", 1);
        ShopManager.TakeHint();
        Assert.Equal(" *", hints.transform.Find("HintCountLabel").guiText.text);

        SceneSharingInfo.CurrentChapter = ChapterId.Day;
        var day = Panel<HintGameStatusPanel>("LevelLabel", "HintCountLabel");
        EngineHost.Frame();
        // In the Day chapter the level label shows 0.
        Assert.Equal("0", day.transform.Find("LevelLabel").guiText.text);
    }
}

public class ExampleTests : GameTest
{
    private static string RunExample(params string[] args)
    {
        var output = new StringWriter();
        var console = System.Console.Out;
        // Console.Out is swapped for a StringWriter while the Example entry point runs. The
        // finally restores the console even if the program throws, and the collected text is
        // returned.
        System.Console.SetOut(output);
        try
        {
            System.Reflection.Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { args });
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void TheExampleSolvesALevelWithTheMovesGiven()
    {
        // The arguments are a chapter, a level number and a move written as from-cell>to-cell. The
        // output lists each piece with its state, then the result, the saved points and the next
        // scene.
        var output = RunExample("Basic", "1", "5,3>3,0");
        Assert.Contains("Receiver at 3,2: 1 of 1 beams", output);
        Assert.Contains("level completed", output);
        Assert.Contains("points saved: 3", output);
        Assert.Contains("next: win menu", output);
    }

    [Fact]
    public void TheExampleLeavesALevelUnsolved()
    {
        // Classic 2 with this move leaves the receiver at (5,3) dark, so the next scene is
        // LevelsWithHint.
        var output = RunExample("Classic", "2", "2,3>3,0");
        Assert.Contains("Mirror at 3,0: lit (moveable)", output);
        Assert.Contains("Receiver at 5,3: 0 of 1 beams", output);
        Assert.Contains("level not completed", output);
        Assert.Contains("next: LevelsWithHint", output);
    }
}

public class ChapterLevelTests : GameTest
{
    /// <summary>Taps a level's turning pieces need, in file order, once its moveable pieces stand on their solution cells.</summary>
    const string Taps = "Basic/3:1 Basic/8:1 Basic/11:3 Basic/15:1 Basic/19:3 Classic/9:2 Classic/15:2 Classic/20:1 " +
        "Advance/5:1 Advance/9:3 Advance/14:3,2 Advance/20:2 Royal/5:1 Royal/6:1,2 Royal/8:2 Royal/10:3,3 Royal/12:1 " +
        "Royal/14:2,2 Royal/16:2 Royal/18:2 Royal/19:3,3 Final/10:2 Final/13:3 Final/19:2 Extra/5:1 Extra/7:2 Extra/11:3 " +
        "Extra/14:2,3 Extra/19:3,2";

    [Fact]
    public void EveryChapterHasTwentyLevelsEachSolvedByItsSolutionCellsAndTaps()
    {
        var dir = Path.Combine(System.AppContext.BaseDirectory, "Resources/Levels/");
        foreach (var n in new[] { "1", "2", "3" })
            Assert.Equal(File.ReadAllText(dir + "Common.xml"), File.ReadAllText(dir + "Common" + n + ".xml"));
        // Maps each "Chapter/n" key to its tap counts; for example, Advance/14:3,2 gives [3, 2],
        // three taps on the first turning piece and two on the second.
        var taps = Taps.Split(' ').Select(t => t.Split(':')).ToDictionary(t => t[0], t => t[1].Split(',').Select(int.Parse).ToArray());
        foreach (var chapter in new[] { ChapterId.Basic, ChapterId.Classic, ChapterId.Advance, ChapterId.Royal, ChapterId.Final, ChapterId.Extra })
        {
            var levels = LevelsManager.Instance.GetLevels(chapter);
            Assert.Equal(20, levels.Length);
            // Each chapter needs 20 level files with distinct content, and quantities that never
            // decrease from one level to the next.
            Assert.Equal(20, levels.Select(l => File.ReadAllText($"{dir}{chapter}/{l.File}.xml")).Distinct().Count());
            Assert.True(levels.Zip(levels.Skip(1)).All(l => l.First.Quantity <= l.Second.Quantity), chapter + " quantities");
            for (int n = 1; n <= 20; n++)
            {
                var key = chapter + "/" + n;
                // The engine is reset before each Play, as the constructor does, so the levels do
                // not share one scene.
                EngineHost.Reset();
                Play(chapter, n);
                Assert.False(LevelCompletedAction.IsCompleted, key + " is completed at its start");
                // A second LoadLevel supplies the start cells and the WinDictionary of solution
                // cells, which drive the drags.
                var board = LevelsManager.Instance.LoadLevel(levels[n - 1]);
                foreach (var c in board.Cells.Where(c => c.Obj.Moveable))
                    Drag(c.X, c.Y, (int)board.WinDictionary[c.Obj].x, (int)board.WinDictionary[c.Obj].y);
                // Turning pieces are those with a ButtonIndex of 0 or more, in board order.
                // taps[key] must exist with one count per turning piece, or the lookup throws.
                var turning = board.Cells.Where(c => c.Obj.ButtonIndex >= 0).ToArray();
                for (int i = 0; i < turning.Length; i++)
                    for (int t = 0; t < taps[key][i]; t++)
                        Tap(turning[i].X, turning[i].Y);
                Assert.True(LevelCompletedAction.IsCompleted, key + " is not completed by its solution");
            }
        }
    }
}
