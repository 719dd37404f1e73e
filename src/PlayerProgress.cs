/*
 * Keeps a player's progress in parallel lists with one entry per stage, and nested lists per
 * level, segment or tutorial; callers pass numbers from 1 and each accessor subtracts 1. The
 * constructor and FixSaveVersion size these lists from the given counts, so a stage must be
 * covered there before it is queried. Keys are earned in LevelComplete and spent in UnlockSegment.
 * Completing a stage's last level unlocks the next stage and flags its animation until
 * UnlockAnimationShowed clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved state of one game. Stages, segments, levels and tutorials are numbered from 1.
/// </summary>
[Serializable]
public class PlayerProgress
{
	private List<List<LevelInfo>> levels = new List<List<LevelInfo>>();
	private List<List<bool>> segmentsUnlocked = new List<List<bool>>();
	private List<List<bool>> tutorialsWatched = new List<List<bool>>();
	private List<bool> stagesUnlocked = new List<bool>();
	private List<bool> unlockAnimationsToShow = new List<bool>();
	private List<bool> tutorialsDisplayed = new List<bool>();
	private List<bool> tutorialsComplete = new List<bool>();
	/// <summary>
	/// Every stage gets this many segment flags, and only the first of them starts unlocked.
	/// </summary>
	private int segmentsPerStage;
	/// <summary>
	/// One key is added for each level first completed with a key, and UnlockSegment subtracts its
	/// price as given.
	/// </summary>
	private int keys;

	public PlayerProgress(List<int> tutorialsCount, List<int> levelsCount, int segmentsPerStage)
	{
		this.segmentsPerStage = segmentsPerStage;
		FixSaveVersion(tutorialsCount, levelsCount);
	}

	/// <summary>
	/// Only adds what is missing, so a save made with fewer stages, levels or tutorials keeps its state.
	/// </summary>
	public void FixSaveVersion(List<int> tutorialsCount, List<int> levelsCount)
	{
		for (int i = 0; i < levelsCount.Count; i ++)
		{
			// A stage is new exactly when i reaches the current count, because stages are only
			// ever appended in order; stage 1 (i == 0) starts unlocked.
			if (i == levels.Count)
			{
				levels.Add(new List<LevelInfo>());
				segmentsUnlocked.Add(new List<bool>());
				tutorialsWatched.Add(new List<bool>());
				stagesUnlocked.Add(i == 0);
				unlockAnimationsToShow.Add(false);
				tutorialsDisplayed.Add(false);
				tutorialsComplete.Add(false);
			}
			// Lists only grow, so a count lower than a saved list leaves the extra entries in
			// place.
			while (levels[i].Count < levelsCount[i])
			{
				levels[i].Add(new LevelInfo());
			}
			while (segmentsUnlocked[i].Count < segmentsPerStage)
			{
				// Only the first segment of a new stage is unlocked, so with 3 segments per stage
				// the flags become true, false, false.
				segmentsUnlocked[i].Add(segmentsUnlocked[i].Count == 0);
			}
			while (tutorialsWatched[i].Count < tutorialsCount[i])
			{
				tutorialsWatched[i].Add(false);
			}
		}
	}

	public bool IsStageUnlocked(int stage)
	{
		return stagesUnlocked[stage - 1];
	}

	public bool IsStageUnlockAnimationToShow(int stage)
	{
		return unlockAnimationsToShow[stage - 1];
	}

	public void UnlockAnimationShowed(int stage)
	{
		unlockAnimationsToShow[stage - 1] = false;
	}

	public bool IsSegmentUnlocked(int stage, int segment)
	{
		return segmentsUnlocked[stage - 1][segment - 1];
	}

	public void UnlockSegment(int stage, int segment, int price)
	{
		segmentsUnlocked[stage - 1][segment - 1] = true;
		keys -= price;
	}

	public int GetKeysCount()
	{
		return keys;
	}

	public bool IsLevelComplete(int stage, int level)
	{
		return levels[stage - 1][level - 1].levelComplete;
	}

	public bool IsLevelCompleteWithBonus(int stage, int level)
	{
		return levels[stage - 1][level - 1].levelCompleteWithBonus;
	}

	/// <summary>
	/// Returns true when this completion unlocks the next stage.
	/// </summary>
	public bool LevelComplete(int stage, int level, bool withKey, bool withoutUndoOrRestart)
	{
		LevelInfo info = levels[stage - 1][level - 1];
		info.levelComplete = true;
		// A key is earned only the first time a level is finished with one, so replaying it with a
		// key adds nothing.
		if (withKey && !info.levelCompleteWithBonus)
		{
			info.levelCompleteWithBonus = true;
			keys ++;
		}
		if (withoutUndoOrRestart)
		{
			info.levelCompleteWithoutUndoOrRestart = true;
		}
		levels[stage - 1][level - 1] = info;

		// Because stage is 1-based, stagesUnlocked[stage] is the next stage, and the last stage
		// fails the first test. For example, stage 2 of 3 with 10 levels unlocks stage 3 when its
		// tenth level completes, and the unlocked check stops this from returning true again.
		if (stage < stagesUnlocked.Count && !stagesUnlocked[stage] && GetLevelsCompleteCount(stage) == levels[stage - 1].Count)
		{
			stagesUnlocked[stage] = true;
			unlockAnimationsToShow[stage] = true;
			return true;
		}
		return false;
	}

	public int GetLevelsCompleteCount(int stage)
	{
		return levels[stage - 1].FindAll(l => l.levelComplete).Count;
	}

	public int GetLevelsCompleteWithBonusCount(int stage)
	{
		return levels[stage - 1].FindAll(l => l.levelCompleteWithBonus).Count;
	}

	public int GetLevelsCompleteWithoutUndoOrRestartCount()
	{
		int count = 0;
		foreach (List<LevelInfo> stage in levels)
		{
			count += stage.FindAll(l => l.levelCompleteWithoutUndoOrRestart).Count;
		}
		return count;
	}

	public void TutorialWatched(int stage, int level)
	{
		tutorialsWatched[stage - 1][level - 1] = true;
	}

	public bool IsAllTutorialsWatched()
	{
		// This also gives true when there are no stages or no tutorials, since TrueForAll on an
		// empty list is true.
		return tutorialsWatched.TrueForAll(stage => stage.TrueForAll(watched => watched));
	}

	public void TutorialComplete(int stage)
	{
		tutorialsComplete[stage - 1] = true;
	}

	public void TutorialDisplayed(int stage)
	{
		tutorialsDisplayed[stage - 1] = true;
	}

	public bool IsTutorialDisplayedOnce(int stage)
	{
		return tutorialsDisplayed[stage - 1];
	}

	public bool IsLastLevelComplete()
	{
		// At least one stage with at least one level must exist, or the index is out of range.
		List<LevelInfo> lastStage = levels[levels.Count - 1];
		return lastStage[lastStage.Count - 1].levelComplete;
	}

	public void DebugUnlockAll()
	{
		// Levels, keys and animation flags stay as they are.
		for (int i = 0; i < stagesUnlocked.Count; i ++)
		{
			stagesUnlocked[i] = true;
			for (int j = 0; j < segmentsUnlocked[i].Count; j ++)
			{
				segmentsUnlocked[i][j] = true;
			}
		}
	}

	public void PrintLog()
	{
		string log = "Player progress. Keys: " + keys;
		for (int i = 1; i <= levels.Count; i ++)
		{
			log += "\nStage " + i + (IsStageUnlocked(i) ? " unlocked" : " locked") + ", levels complete: " + GetLevelsCompleteCount(i) + "/" + levels[i - 1].Count
				+ ", with key: " + GetLevelsCompleteWithBonusCount(i) + ", tutorial complete: " + tutorialsComplete[i - 1];
		}
		Debug.Log(log);
	}
}
