/*
 * Tracks which achievements the player has unlocked as a list of flags indexed by AchievementType,
 * and can mirror unlocks to an online service. The constructor sizes the list to
 * ACHIEVEMENTS_COUNT. ConnectOnline creates the service and passes it this object to synchronize.
 * UnlockAchievement sets a flag, derives ALL_KEYS and GET_ALL_ACHIEVMENTS from the other flags,
 * then forwards the requested type if a service exists. The service field is left out of
 * serialization, so a restored object has no service until ConnectOnline is called again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Achievements {
	[NonSerialized]
	private AchievementsOnlineService onlineService;
	
	[Serializable]
	public enum AchievementType {
		/// <summary>
		/// Values double as list indices, so they must stay contiguous from zero.
		/// ACHIEVEMENTS_COUNT (25) follows the last real entry, and the aliases are declared after
		/// it so they do not shift the count.
		/// </summary>
		GOOD_START							= 0
		, FIRST_KEY							= 1
		, VILLAGE_KEYS						= 2 //FIRST_AREA_KEYS
		, GARDEN_KEYS						= 3
		, CASTLE_KEYS						= 4
		, TOWER_KEYS						= 5 //LAST_AREA_KEYS
		, ALL_KEYS							= 6 
		, GOOD_STUDENT						= 7 //FIRST_UNLOCK_AREA
		, UNLOCK_GARDEN						= 8 
		, UNLOCK_CASTLE						= 9
		, UNLOCK_TOWER						= 10
		, UNLOCK_VILLAGE_SEGMENT_2			= 11 //FIRST_UNLOCK_SEGMENT
		, UNLOCK_VILLAGE_SEGMENT_3			= 12
		, UNLOCK_GARDEN_SEGMENT_2			= 13
		, UNLOCK_GARDEN_SEGMENT_3			= 14
		, UNLOCK_CASTLE_SEGMENT_2			= 15
		, UNLOCK_CASTLE_SEGMENT_3			= 16
		, UNLOCK_TOWER_SEGMENT_2			= 17
		, UNLOCK_TOWER_SEGMENT_3			= 18
		, FINISH_ALL_LEVELS_IN_VILLAGE		= 19 //FIRST_FINISH_ALL_LEVELS
		, FINISH_ALL_LEVELS_IN_GARDEN		= 20
		, FINISH_ALL_LEVELS_IN_CASTLE		= 21
		, FINISH_ALL_LEVELS_IN_TOWER		= 22
		, FINISH_X_LEVES_WITHOUT_UNDO_OR_RESTART = 23
		, GET_ALL_ACHIEVMENTS				= 24
		
		, ACHIEVEMENTS_COUNT
		
		, FIRST_AREA_KEYS = VILLAGE_KEYS
		, LAST_AREA_KEYS = TOWER_KEYS
		, FIRST_UNLOCK_AREA = GOOD_STUDENT
		, FIRST_UNLOCK_SEGMENT = UNLOCK_VILLAGE_SEGMENT_2
		, FIRST_FINISH_ALL_LEVELS = FINISH_ALL_LEVELS_IN_VILLAGE
	};
	/// <summary>
	/// One flag per achievement, indexed by the enum value.
	/// </summary>
	private List<bool> achievments = new List<bool>();
	
	public Achievements() {
		for(int i = 0; i < (int)AchievementType.ACHIEVEMENTS_COUNT; ++i) {
			achievments.Add(false);
		}
	}
	
	public void ClearAchievementsDebug()
	{
		for(int i = 0; i < (int)AchievementType.ACHIEVEMENTS_COUNT; ++i) {
			achievments[i] = false;
		}
	}
	
	public void ConnectOnline() {
		onlineService = new GooglePlayAchievements();
		if(onlineService != null) {
			onlineService.SynchronizeAchievements(this);
		}
	}
	
	public bool IsAchievementUnlocked(AchievementType type) {
		return achievments[(int)type];
	}
	
	public bool IsOnline() {
		return onlineService != null && onlineService.IsConnected();
	}
	
	public bool HasOnlineAchievements() {
		return onlineService.HasOnlineAchievements();
	}
	public void ShowOnlineAchievements() {
		onlineService.ShowOnlineAchievements();
	}
	
	public void UnlockAchievement(AchievementType type) {
		achievments[(int)type] = true;
		// Key achievements span VILLAGE_KEYS through TOWER_KEYS (indices 2 to 5); ALL_KEYS is
		// granted once all four are set.
		if(type >= AchievementType.VILLAGE_KEYS && type <= AchievementType.TOWER_KEYS) {
			bool allKeysCollected = true;
			for(int i = (int)AchievementType.VILLAGE_KEYS; i <= (int)AchievementType.TOWER_KEYS; ++i) {
				if(achievments[i] == false) {
					allKeysCollected = false;
					break;
				}
			}
			if(allKeysCollected) {
				achievments[(int)AchievementType.ALL_KEYS] = true;
			}
		}
		
		bool getAll = true;
		// Checks every index below GET_ALL_ACHIEVMENTS, 0 to 23, which includes an ALL_KEYS flag
		// set just above.
		for(int i = (int)AchievementType.GOOD_START; i < (int)AchievementType.ACHIEVEMENTS_COUNT - 1; ++i) {
			if(achievments[i] == false) {
				getAll = false;
				break;
			}
		}
		if(getAll) {
			achievments[(int)AchievementType.GET_ALL_ACHIEVMENTS] = true;
		}
		
		// Only the requested type is sent online; the derived flags set above change only locally.
		if(onlineService != null) {
			onlineService.UnlockAchievement(type);
		}
	}
}
