/*
 * Drives ApplicationModel and PlayerProgress through completing levels, earning and spending keys
 * on segments, and unlocking stages and achievements. It checks that all of this is read back
 * after a restart on the same folder. Further tests cover completing the last stage, Next on a
 * stage's last level, the tutorial achievement, and loading an older save that has fewer stages,
 * levels and tutorials. StartGame is also used by LocalizationTests. Complete selects a level on
 * the model and then reports it finished, with or without a key.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;
using Type = Achievements.AchievementType;

public class PlayerProgressTests
{
    public static ApplicationModel StartGame(string dataDir)
    {
        EngineHost.Reset();
        Scenes.Register(dataDir);
        EngineHost.LoadScene(0);
        // Ten frames of 0.1 s give the scene a second to start before the model is looked up.
        for (int i = 0; i < 10; i++)
        {
            EngineHost.RunFrame(0.1f);
        }
        return Object.FindObjectOfType<ApplicationModel>();
    }

    static void Complete(ApplicationModel model, int level, bool withKey)
    {
        model.LevelSelected(level);
        model.LevelComplete(withKey, true, false);
    }

    [Fact]
    public void PlayingStageOneBuysSegmentsWithKeysUnlocksStageTwoAndIsReadBackOnRestart()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        ApplicationModel model = StartGame(dir);
        model.CreatePlayerProgress();
        PlayerProgress progress = model.GetPlayerProgress();

        Complete(model, 1, false);
        Complete(model, 2, true);
        Assert.True(model.IsKeyWinMessageToShow());
        // A key is won once per level.
        Complete(model, 2, true);
        Assert.False(model.IsKeyWinMessageToShow());
        Assert.Equal(1, progress.GetKeysCount());

        Assert.False(progress.IsSegmentUnlocked(1, 2));
        // Buying segment 2 spends the only key, taking the count from 1 to 0, so segment 3 cannot
        // be bought until level 4 earns another key.
        model.UnlockSegment(1, 2);
        Assert.Equal(0, progress.GetKeysCount());
        Assert.False(model.CanSegmentBeUnlockedAndBuyed(1, 3));
        Complete(model, 3, false);
        Complete(model, 4, true);
        model.UnlockSegment(1, 3);
        Complete(model, 5, false);
        Assert.False(progress.IsStageUnlocked(2));
        // Stage 2 stays locked after level 5 and unlocks only once level 6 is complete.
        Complete(model, 6, true);

        Assert.True(progress.IsStageUnlocked(2));
        Assert.True(model.IsStageUnlockMessageToShow());
        Assert.True(model.IsNextStageUnlockedAnimationToShow());
        foreach (Type type in new[] { Type.GOOD_START, Type.FIRST_KEY, Type.UNLOCK_VILLAGE_SEGMENT_3, Type.VILLAGE_KEYS, Type.FINISH_ALL_LEVELS_IN_VILLAGE, Type.UNLOCK_GARDEN })
        {
            Assert.True(model.IsAchievementUnlocked(type), type.ToString());
        }

        model = StartGame(dir);
        progress = model.GetPlayerProgress();
        Assert.True(progress.IsStageUnlocked(2));
        Assert.True(progress.IsStageUnlockAnimationToShow(2));
        Assert.True(progress.IsSegmentUnlocked(1, 3));
        // Keys were earned on levels 2, 4 and 6, which makes 3, and two were spent on segments,
        // leaving 1.
        Assert.Equal(1, progress.GetKeysCount());
        // Six levels were completed; level 2 was played twice but is counted once.
        Assert.Equal(6, progress.GetLevelsCompleteWithoutUndoOrRestartCount());
        Assert.True(model.IsAchievementUnlocked(Type.UNLOCK_GARDEN));
    }

    [Fact]
    public void CompletingTheLastStageUnlocksNothingMoreAndEnablesTheOutro()
    {
        ApplicationModel model = StartGame(Directory.CreateTempSubdirectory().FullName);
        model.CreatePlayerProgress();
        // With everything unlocked, the fourth stage's six levels are played in order.
        // IsLastLevelComplete is checked as false before each one and turns true only after level
        // 6.
        model.UnlockAllButtonClicked();
        model.currentStage = 4;
        for (int level = 1; level <= 6; level++)
        {
            Assert.False(model.GetPlayerProgress().IsLastLevelComplete());
            Complete(model, level, false);
        }
        Assert.False(model.IsStageUnlockMessageToShow());
        Assert.True(model.IsAchievementUnlocked(Type.FINISH_ALL_LEVELS_IN_TOWER));
        Assert.True(model.GetPlayerProgress().IsLastLevelComplete());
    }

    [Fact]
    public void NextOnTheLastLevelOfTheLastSegmentStaysInIt()
    {
        ApplicationModel model = StartGame(Directory.CreateTempSubdirectory().FullName);
        model.CreatePlayerProgress();
        // Keys spared from stage 1 buy stage 2's last segment before its second one is played.
        for (int level = 1; level <= 6; level++)
        {
            // Progress is updated directly for stage 1. The keys from the even levels (2, 4 and 6)
            // pay for stage 2's segments 2 and 3 below.
            model.GetPlayerProgress().LevelComplete(1, level, level % 2 == 0, false);
        }
        model.currentStage = 2;
        model.UnlockSegment(2, 2);
        model.UnlockSegment(2, 3);
        Complete(model, 5, false);
        Complete(model, 6, true);
        Assert.True(model.IncrementCurrentLevel());
        Assert.Equal(5, model.currentLevel);
    }

    [Fact]
    public void OnlyTutorialsWatchedWithoutSkippingMakeAGoodStudent()
    {
        ApplicationModel model = StartGame(Directory.CreateTempSubdirectory().FullName);
        model.CreatePlayerProgress();
        model.TutorialSelected();
        for (int stage = 1; stage <= 4; stage++)
        {
            model.currentStage = stage;
            for (model.currentLevel = 1; model.currentLevel <= model.GetTutorialsCount(stage); model.currentLevel++)
            {
                // The third argument is true only for stage 1's first tutorial, so GOOD_STUDENT
                // stays locked until that tutorial is completed again with false.
                model.LevelComplete(false, false, stage == 1 && model.currentLevel == 1);
            }
        }
        Assert.False(model.IsAchievementUnlocked(Type.GOOD_STUDENT));

        model.currentStage = 1;
        model.currentLevel = 1;
        model.LevelComplete(false, false, false);
        Assert.True(model.IsAchievementUnlocked(Type.GOOD_STUDENT));
    }

    [Fact]
    public void ASaveWithFewerStagesLevelsAndTutorialsIsGrownAndKept()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // A smaller PlayerProgress is serialized with BinaryFormatter to Save/playerProgress, the
        // file StartGame then loads from the folder.
        PlayerProgress old = new PlayerProgress(new List<int> { 1 }, new List<int> { 2 }, 3);
        old.LevelComplete(1, 2, true, false);
        old.TutorialDisplayed(1);
        Directory.CreateDirectory(Path.Combine(dir, "Save"));
        using (FileStream file = File.Create(Path.Combine(dir, "Save", "playerProgress")))
        {
            new BinaryFormatter().Serialize(file, old);
        }

        PlayerProgress progress = StartGame(dir).GetPlayerProgress();
        // The old completion of stage 1, level 2 with its key survives loading. The added stage 4
        // is still locked, with only its first segment open.
        Assert.True(progress.IsLevelCompleteWithBonus(1, 2));
        Assert.Equal(1, progress.GetKeysCount());
        Assert.True(progress.IsTutorialDisplayedOnce(1));
        Assert.False(progress.IsLevelComplete(1, 6));
        Assert.False(progress.IsStageUnlocked(4));
        Assert.True(progress.IsSegmentUnlocked(4, 1));
        Assert.False(progress.IsSegmentUnlocked(4, 2));
        progress.TutorialWatched(4, 1);
        // Watching one of stage 4's tutorials does not count as watching all of them.
        Assert.False(progress.IsAllTutorialsWatched());
    }
}
