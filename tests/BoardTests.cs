using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The board in the full scene: a new game, then the level opened as the level map opens it, and
/// the player's taps and drags through the host's typed commands.
/// </summary>
public class BoardTests
{
    // Two starting fields: the stay-aliver on one is always lit, so these boards are never won.
    const string NeverWon = "toolbar 1 0 0 2 0 0 0 0\nS. .. .. ..\n.. .. .M ..\n.. .. .. SA\n";
    const string KeyLevel = "toolbar 1 0 0 1 0 0 0 0\n.K S. .M ..\n";

    Commands commands;
    ApplicationModel model;
    Board board;

    /// <summary>
    /// A new game, then the level opened from the map; file, when given, replaces the level's file
    /// in a copy of the game's Resources.
    /// </summary>
    void Open(int stage, int level, string file = null, bool tutorial = false)
    {
        EngineHost.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "board-tests-" + Guid.NewGuid());
        string source = Path.Combine(AppContext.BaseDirectory, "Resources"), resources = Path.Combine(dir, "Resources");
        foreach (string path in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(resources, Path.GetRelativePath(source, path));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(path, copy);
        }
        if (file != null)
        {
            File.WriteAllText(Path.Combine(resources, "Levels", "level_" + stage + "_" + level + ".txt"), file);
        }
        Directory.CreateDirectory(Path.Combine(dir, "data"));
        Scenes.Register(Path.Combine(dir, "data"));
        EngineHost.SetResourcesFolder(resources);
        EngineHost.LoadScene(0);
        commands = new Commands(TextWriter.Null);
        Do("wait 1", "tap StartScreenPanel", "tap Play", "tap NewGame", "wait 10");
        model = Object.FindObjectOfType<ApplicationModel>();
        // Stage 1 and each stage's first segment are open from the start.
        if (stage > 1)
        {
            model.UnlockAllButtonClicked();
        }
        if (level > 2)
        {
            Progress.UnlockSegment(stage, (level + 1) / 2, 0);
        }
        if (!tutorial)
        {
            Progress.TutorialDisplayed(stage);
            if (level % 2 == 0)
            {
                Progress.LevelComplete(stage, level - 1, false, false);
            }
        }
        // On a stage's first visit its tutorial starts; else the level's button on the map.
        Do("tap Stage" + stage, "wait 3", tutorial ? "wait 1" : "tap Level" + level, "wait 3");
        board = Object.FindObjectOfType<Board>();
    }

    void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Execute(line);
        }
    }

    static bool Shown(string name)
    {
        return EngineHost.SceneObjects().Any(go => go.name == name && go.activeInHierarchy);
    }

    static string Text(string name)
    {
        return EngineHost.SceneObjects().First(go => go.name == name && go.activeInHierarchy).GetComponent<UnityEngine.UI.Text>().text;
    }

    PlayerProgress Progress => model.GetPlayerProgress();
    Tutorial Tutorial => Object.FindObjectOfType<Tutorial>();
    DetonatorScript Detonator(int x, int y) => board.GetBoardPiece(0, x, y) as DetonatorScript;
    int Count(DetonatorType type) => board.toolbar.GetCount(type);
    static int RotatorsShown => Object.FindObjectsOfType<DetonatorRotatorScript>().Length;

    /// <summary>
    /// Rows from the top, "/" between: * a lit cell, . an unlit one, _ a hole, ! a piece whose light
    /// differs from its cell's.
    /// </summary>
    string Lit(int width, int height)
    {
        string rows = "";
        for (int y = 0; y < height; y++)
        {
            rows += y > 0 ? "/" : "";
            for (int x = 0; x < width; x++)
            {
                BoardPiece field = board.GetBoardPiece(1, x, y), piece = board.GetBoardPiece(0, x, y);
                rows += field == null ? '_' : piece != null && piece.IsLighten() != field.IsLighten() ? '!' : field.IsLighten() ? '*' : '.';
            }
        }
        return rows;
    }

    [Fact]
    public void LightFollowsEachRule_AndNewLightWaitsLongerTheFurtherItTravels()
    {
        // The cross on the start: up it stops at the star detonator, right it passes the hole unlit and
        // the right-facing gate to the mirror arrow (pointing left, so shining right onto the mine),
        // down it stops at the circle. The star's diagonal passes the hole and stops at the up-facing
        // gate; the circle lights its ring (the stay-aliver there too); the arrow on an unlit cell sends nothing.
        Open(1, 3, "toolbar 0 0 0 1 0 0 0 0\n.. .. .. .. ..\n.X .. .. .. .U\nSC _. .> .l .M\n.O .. .^ .. ..\n.. .A .. .. ..\n");
        Assert.Equal(".*.../*..../*_***/***../**...", Lit(5, 5));

        // An arrow put on the circle's ring (pointing up) lights across the hole; its light waits two
        // steps and the cell beyond four, while the cell already lit does not wait.
        Do("slot Arrow");
        EngineHost.SendMouse(board.GetBoardPiece(1, 1, 3).gameObject, "OnMouseDown");
        BoardPiece arrow = board.GetBoardPiece(0, 1, 3), beyond = board.GetBoardPiece(1, 1, 1);
        Assert.Equal(2 * board.lightStepDelay, arrow.lightenAnimationDelayTimeLeft, 3);
        Assert.Equal(4 * board.lightStepDelay, beyond.lightenAnimationDelayTimeLeft, 3);
        Assert.Equal(0f, board.GetBoardPiece(1, 1, 0).lightenAnimationDelayTimeLeft);
        Assert.True(beyond.IsAnimationWaiting());
        Do("wait 1");
        Assert.False(beyond.IsAnimationWaiting());
        Assert.Equal(".*.../**.../*_***/***../**...", Lit(5, 5));
    }

    [Fact]
    public void ToolbarTapsPutAndReplaceDetonators_AndUndoRevertsEach()
    {
        Open(1, 3, NeverWon);
        // A second tap deselects the slot, so the field tap puts nothing.
        Do("slot Cross", "slot Cross", "cell 0 0");
        Assert.Null(board.GetBoardPiece(0, 0, 0));

        Do("slot Arrow", "cell 0 0", "cell 0 0", "rotate 0 0 Right");
        Assert.Equal("****/..../...*", Lit(4, 3));
        // Tapping the arrow with the cross slot selected puts the cross in its place.
        Do("slot Cross", "cell 0 0");
        Assert.Equal(DetonatorType.CrossDetonator, Detonator(0, 0).detonatorType);
        Assert.Equal("****/*.../*..*", Lit(4, 3));
        Assert.Equal(2, Count(DetonatorType.ArrowDetonator));
        // An empty slot cannot be selected.
        Do("slot Cross", "cell 1 1");
        Assert.Null(board.GetBoardPiece(0, 1, 1));

        Do("tap Undo");
        Assert.Equal(Directions.Right, Detonator(0, 0).direction);
        Assert.Equal(1, Count(DetonatorType.CrossDetonator));
        Assert.Equal(1, Count(DetonatorType.ArrowDetonator));
        Assert.Equal("****/..../...*", Lit(4, 3));
        Do("tap Undo", "tap Undo");
        Assert.Null(board.GetBoardPiece(0, 0, 0));
        Assert.Equal(2, Count(DetonatorType.ArrowDetonator));

        // The tutorial's locks: no toolbar clicking, and a frozen board ignores field taps.
        Tutorial.AllowToolbarClicking(false);
        Do("slot Arrow", "cell 0 0");
        Assert.Null(board.GetBoardPiece(0, 0, 0));
        Tutorial.AllowToolbarClicking(true);
        Do("slot Arrow");
        Tutorial.FreezeBoard();
        Do("cell 0 0");
        Assert.Null(board.GetBoardPiece(0, 0, 0));
    }

    [Fact]
    public void DragsMoveSwapAndReturnDetonators_AndUndoRevertsEach()
    {
        Open(1, 3, NeverWon);
        Do("drag slot:Arrow 0,0", "drag slot:Cross 3,1");
        // Dropped back on the toolbar, a slot's drag puts nothing.
        Do("drag slot:Arrow toolbar");
        Assert.Equal(1, Count(DetonatorType.ArrowDetonator));

        Do("drag 0,0 1,0");
        Assert.Null(board.GetBoardPiece(0, 0, 0));
        Assert.Equal(DetonatorType.ArrowDetonator, Detonator(1, 0).detonatorType);
        Do("drag 1,0 3,1");
        Assert.Equal(DetonatorType.CrossDetonator, Detonator(1, 0).detonatorType);
        Assert.Equal(DetonatorType.ArrowDetonator, Detonator(3, 1).detonatorType);
        Do("tap Undo");
        Assert.Equal(DetonatorType.ArrowDetonator, Detonator(1, 0).detonatorType);
        Assert.Equal(DetonatorType.CrossDetonator, Detonator(3, 1).detonatorType);
        Do("tap Undo");
        Assert.Equal(DetonatorType.ArrowDetonator, Detonator(0, 0).detonatorType);
        Assert.Null(board.GetBoardPiece(0, 1, 0));

        // Back to the toolbar, and undone: the arrow returns to its cell turned as it was.
        Do("cell 0 0", "rotate 0 0 Right", "drag 0,0 toolbar");
        Assert.Null(board.GetBoardPiece(0, 0, 0));
        Assert.Equal(2, Count(DetonatorType.ArrowDetonator));
        Do("tap Undo");
        Assert.Equal(Directions.Right, Detonator(0, 0).direction);
        Assert.Equal("****/..../...*", Lit(4, 3));
        Assert.Equal(1, Count(DetonatorType.ArrowDetonator));

        Tutorial.AllowDragAndDrop(false);
        Do("drag 0,0 2,2");
        Assert.Null(board.GetBoardPiece(0, 2, 2));
    }

    [Fact]
    public void RotatorsShowAsControlAllows_AndTurnTheArrow()
    {
        Open(1, 3, "toolbar 1 0 0 1 0 0 0 0\nS. .. .M\n.. .. ..\n.. .. SA\n");
        Do("slot Arrow", "cell 0 0", "slot Cross", "cell 1 1", "cell 1 1");
        // A selected cross has none.
        Assert.Equal(0, RotatorsShown);
        Do("cell 0 0");
        Assert.Equal(4, RotatorsShown);

        Do("rotate 0 0 Right");
        Assert.Equal(Directions.Right, Detonator(0, 0).direction);
        Assert.Equal(0, RotatorsShown);
        Assert.Equal("***/.../..*", Lit(3, 3));

        Tutorial.LockDetonatorRotators(true);
        Do("wait 0.1");
        Assert.Equal(4, RotatorsShown);
        Tutorial.SetEnableDetonatorRotators(false);
        Do("wait 0.1");
        Assert.Equal(0, RotatorsShown);
        Tutorial.SetEnableDetonatorRotators(true);
        Tutorial.LockDetonatorRotators(false);
        Tutorial.AllowRotation(false);
        Do("cell 0 0");
        Assert.Equal(0, RotatorsShown);
    }

    [Fact]
    public void AWinShowsTheSummary_AndCountsAsCleanOnlyWithoutUndoOrRestart()
    {
        Open(1, 3, "toolbar 0 0 0 1 0 0 0 0\nS. .. .M\n");
        Do("slot Arrow", "cell 0 0", "tap Undo", "slot Arrow", "cell 0 0", "cell 0 0", "rotate 0 0 Right", "wait 1");
        Assert.True(Shown("SummaryPanel"));
        Assert.True(Progress.IsLevelComplete(1, 3));
        Assert.Equal(0, Progress.GetLevelsCompleteWithoutUndoOrRestartCount());

        // The summary's restart, then the in-game one.
        Do("tap Restart", "tap Restart");
        Assert.False(Shown("SummaryPanel"));
        Do("slot Arrow", "cell 0 0", "cell 0 0", "rotate 0 0 Right", "wait 1");
        Assert.Equal(0, Progress.GetLevelsCompleteWithoutUndoOrRestartCount());

        Do("tap Restart", "slot Arrow", "cell 0 0", "cell 0 0", "rotate 0 0 Right", "wait 1");
        Assert.Equal(1, Progress.GetLevelsCompleteWithoutUndoOrRestartCount());

        Do("tap Next");
        Assert.Equal("level_1_4", model.GetCurrentLevelName());
        Assert.False(Shown("SummaryPanel"));
        Assert.Equal(DetonatorType.ArrowDetonator, Detonator(3, 0).detonatorType);
    }

    [Fact]
    public void AKeyLevelAsksBeforeAWinWithoutItsKey_AndTheKeyBuysTheNextSegment()
    {
        Open(1, 2, KeyLevel);
        Do("slot Arrow", "cell 1 0", "cell 1 0", "rotate 1 0 Right", "wait 1");
        Assert.True(Shown("NextLevelQuestionPanel"));
        // Played on, a tap that changes no light does not ask again.
        Do("tap No", "cell 3 0");
        Assert.False(Shown("NextLevelQuestionPanel"));

        // The cross takes the arrow's place and lights the key and the mine.
        Do("slot Cross", "cell 1 0", "wait 1");
        Assert.True(Shown("SummaryWithKeyPanel"));
        Assert.Equal(1, Progress.GetKeysCount());
        Assert.Equal("1", Text("Keys"));

        Do("tap Next");
        Assert.True(Shown("UnlockSegmentPanel"));
        Assert.Equal("1", Text("Price"));
        Do("tap Yes");
        Assert.True(Progress.IsSegmentUnlocked(1, 2));
        Assert.Equal(0, Progress.GetKeysCount());
        Assert.Equal("level_1_3", model.GetCurrentLevelName());
        Assert.False(Shown("SummaryWithKeyPanel"));
    }

    [Fact]
    public void AWinAcceptedWithoutTheKey_LeavesTooFewKeysForTheNextSegment_AndLeavingClosesThePanels()
    {
        Open(1, 2, KeyLevel);
        Do("slot Arrow", "cell 1 0", "cell 1 0", "rotate 1 0 Right", "wait 1", "tap Yes");
        Assert.True(Shown("SummaryPanel"));
        Assert.True(Progress.IsLevelComplete(1, 2));
        Assert.False(Progress.IsLevelCompleteWithBonus(1, 2));

        Do("tap Next");
        Assert.True(Shown("NotEnoughKeysPanel"));
        Do("tap OK", "wait 5");
        Assert.Null(Object.FindObjectOfType<Board>());
        Assert.True(Shown("StageSelectPanel"));
        // The panels left open go with the level.
        Do("tap Stage1", "wait 3", "tap Level1", "wait 3");
        Assert.False(Shown("OverlayPanel"));
    }

    [Fact]
    public void TheLastLevelOfAStageShowsItsPanels_AndLeadsBackToStageSelect()
    {
        Open(1, 6, "toolbar 1 0 0 0 0 0 0 0\n.K S. .M\n");
        for (int level = 1; level <= 5; level++)
        {
            Progress.LevelComplete(1, level, level % 2 == 0, false);
        }
        Do("slot Cross", "cell 1 0", "wait 1");
        Assert.True(Shown("AreaCompletedWithKeysPanel"));
        Assert.True(Shown("NewStagePanel"));
        Assert.Equal("Garden", Text("StageName"));

        Do("tap Stay");
        Assert.False(Shown("NewStagePanel"));
        Do("tap Next", "wait 5");
        Assert.Null(Object.FindObjectOfType<Board>());
        Assert.True(Shown("StageSelectPanel"));
    }

    [Fact]
    public void TheLastLevelOfTheLastStageEndsInTheOutro()
    {
        Open(4, 6, "toolbar 1 0 0 0 0 0 0 0\n.K S. .M\n");
        for (int level = 1; level <= 5; level++)
        {
            Progress.LevelComplete(4, level, false, false);
        }
        Do("slot Cross", "cell 1 0", "wait 1");
        Assert.True(Shown("AreaCompletedPanel"));
        Do("tap Next", "wait 5");
        Assert.Null(Object.FindObjectOfType<Board>());
        Assert.NotNull(Object.FindObjectOfType<IntroOrOutroScript>());
    }

    [Fact]
    public void BothStageOneTutorialsRunToTheirEnd()
    {
        Open(1, 1, null, true);
        // A restart with the audio panel open, which hides the tutorial, starts it afresh.
        Do("tap SoundButton", "tap Restart");
        // A callback that restarts the tutorial leaves the lists to the restarted script.
        Tutorial.AddDelegate(Tutorial.ResetTutorial, 0);
        Do("wait 1");
        // Only the marked field takes the arrow.
        Do("slot Arrow", "cell 1 1");
        Assert.Null(board.GetBoardPiece(0, 1, 1));
        // Undo cannot take back a move the script has led.
        Do("cell 0 4", "wait 2", "tap Play", "drag slot:Arrow 0,2", "tap Undo", "rotate 0 2 Left");
        Assert.Equal(Directions.Up, Detonator(0, 2).direction);
        Do("rotate 0 2 Right", "wait 1", "tap Play");
        Assert.Equal("tutorial_1_2", model.GetCurrentLevelName());

        Do("cell 4 1", "rotate 4 1 Left", "wait 2", "tap Play");
        Assert.Equal("level_1_1", model.GetCurrentLevelName());
        Assert.True(Progress.IsTutorialDisplayedOnce(1));
        Assert.False(Shown("TutorialPanel"));
    }

    [Fact]
    public void AScriptlessTutorialPlaysAsALevel_AndSkippingATutorialGoesOn()
    {
        Open(2, 1, null, true);
        Do("slot Circle", "cell 0 3", "drag slot:Star 1,2", "wait 1");
        Assert.True(Shown("SummaryPanel"));
        Do("tap Next");
        Assert.Equal("level_2_1", model.GetCurrentLevelName());

        Open(3, 1, null, true);
        Do("tap SkipTutorial");
        Assert.Equal("level_3_1", model.GetCurrentLevelName());
        Assert.True(Progress.IsTutorialDisplayedOnce(3));
        Assert.False(Shown("SkipTutorial"));
    }

    [Fact]
    public void TheStoryAndTheAudioPanelFreezeTheBoard_RateMeShowsOnAWin_AndMenuLeavesTheLevel()
    {
        Open(1, 1, "toolbar 0 0 0 1 0 0 0 0\nS. .. .M\n");
        Assert.True(Shown("StoryPanel"));
        // Closing the audio panel leaves the story's freeze.
        Do("tap SoundButton");
        Assert.True(Shown("AudioPanel"));
        Do("tap Back", "slot Arrow", "cell 0 0");
        Assert.False(Shown("AudioPanel"));
        Assert.Null(board.GetBoardPiece(0, 0, 0));
        Do("tap Play", "slot Arrow", "cell 0 0");
        Assert.False(Shown("StoryPanel"));
        Assert.NotNull(Detonator(0, 0));

        Do("tap SoundButton", "cell 0 0");
        Assert.Equal(0, RotatorsShown);
        Do("tap Back", "cell 0 0");
        Assert.Equal(4, RotatorsShown);

        model.RateMeAfterLevelsCount1 = 1;
        Do("rotate 0 0 Right", "wait 1");
        Assert.True(Shown("RateMePanel"));
        Do("tap No");
        Assert.False(Shown("RateMePanel"));
        Assert.True(Shown("SummaryPanel"));

        // Left with the story and the audio panel open, neither follows into the next level.
        Do("tap Restart", "tap SoundButton", "tap Menu", "wait 5");
        Assert.Null(Object.FindObjectOfType<Board>());
        Assert.True(Object.FindObjectOfType<MenuCanvas>() != null);
        Do("tap Level2", "wait 3");
        Assert.False(Shown("StoryPanel"));
        Assert.False(Shown("AudioPanel"));
        Do("tap SoundButton");
        Assert.True(Shown("AudioPanel"));
    }
}
