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
        Assert.Equal(3, Pieces().Length);
        Assert.Equal(ObjectType.Mirror, PieceAt(5, 3).ObjectType);
        Assert.True(PieceAt(0, 0).IsActive);
        Assert.Equal(0, PieceAt(3, 2).IncomigLazers);
    }

    [Fact]
    public void DraggingAMirrorOntoTheBeamLightsTheReceiverAndCompletesTheLevel()
    {
        Play(ChapterId.Basic, 1);

        Drag(5, 3, 3, 0);

        Assert.Equal(new Vector2(3, 0), Pieces().Single(p => p.ObjectType == ObjectType.Mirror).GamePosition);
        Assert.Equal(1, PieceAt(3, 2).IncomigLazers);
        Assert.True(LevelCompletedAction.IsCompleted);
        Assert.Equal(3, LevelsManager.Instance.Points);
        EngineHost.RunFor(Constants.DelayAfterCompleted + 0.5f);
        Assert.True(LevelCompletedAction.LevelMenuShown);
    }
}
