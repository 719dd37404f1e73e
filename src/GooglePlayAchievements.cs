/*
 * Reports local achievements through Unity's Social API. Every method first checks that the local
 * user is authenticated, and otherwise does nothing or returns false, so calls made before sign-in
 * are ignored. SynchronizeAchievements walks every achievement type and unlocks online each one
 * that Achievements marks as unlocked. UnlockAchievement maps a type to its online identifier
 * through GetAchievmentGooglePlayKey before reporting it.
 */
using UnityEngine;
using System;

public class GooglePlayAchievements: AchievementsOnlineService {

    public GooglePlayAchievements() {
    }

    /// <summary>
    /// This sends one report per unlocked type; with three types unlocked it makes three
    /// ReportProgress calls.
    /// </summary>
    public void SynchronizeAchievements(Achievements achievements) {
        if (Social.localUser.authenticated) {
            // Casts each index below ACHIEVEMENTS_COUNT to AchievementType; a new type also needs a
            // case in the switch below.
            for(int i=0;i<(int)Achievements.AchievementType.ACHIEVEMENTS_COUNT;++i) {
                if(achievements.IsAchievementUnlocked((Achievements.AchievementType)i)) {
                    UnlockAchievement((Achievements.AchievementType)i);
                }
            }
        }
    }

    public bool IsConnected() {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Online achievements count as available exactly when the user is signed in, the same test
    /// IsConnected makes.
    /// </summary>
    public bool HasOnlineAchievements() {
        if (Social.localUser.authenticated) {
            return true;
        }else {
            return false;
        }
    }

    /// <summary>
    /// Opens the platform's achievement UI; the call is skipped when the user is not authenticated.
    /// </summary>
    public void ShowOnlineAchievements() {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI ();
		}
    }

    public void UnlockAchievement(Achievements.AchievementType type) {
        if(Social.localUser.authenticated) {
            // A progress of 100.0 marks the achievement as fully completed, and the null callback
            // means the outcome of the report is never checked.
            Social.ReportProgress(GetAchievmentGooglePlayKey(type), 100.0, null);
        }
    }

    /// <summary>
    /// Maps each of the 25 listed achievement types to its own fixed online identifier. A new type
    /// needs a case here, or its report would carry an empty identifier.
    /// </summary>
    private String GetAchievmentGooglePlayKey(Achievements.AchievementType type) {
        switch(type) {
        case Achievements.AchievementType.GOOD_START:
            return "ACHIEVEMENT_ID_01";
        case Achievements.AchievementType.FIRST_KEY:
            return "ACHIEVEMENT_ID_02";
        case Achievements.AchievementType.VILLAGE_KEYS:
            return "ACHIEVEMENT_ID_03";
        case Achievements.AchievementType.GARDEN_KEYS:
            return "ACHIEVEMENT_ID_04";
        case Achievements.AchievementType.CASTLE_KEYS:
            return "ACHIEVEMENT_ID_05";
        case Achievements.AchievementType.TOWER_KEYS:
            return "ACHIEVEMENT_ID_06";
        case Achievements.AchievementType.ALL_KEYS:
            return "ACHIEVEMENT_ID_07";
        case Achievements.AchievementType.GOOD_STUDENT:
            return "ACHIEVEMENT_ID_08";
        case Achievements.AchievementType.UNLOCK_GARDEN:
            return "ACHIEVEMENT_ID_09";
        case Achievements.AchievementType.UNLOCK_CASTLE:
            return "ACHIEVEMENT_ID_10";
        case Achievements.AchievementType.UNLOCK_TOWER:
            return "ACHIEVEMENT_ID_11";
        case Achievements.AchievementType.UNLOCK_VILLAGE_SEGMENT_2:
            return "ACHIEVEMENT_ID_12";
        case Achievements.AchievementType.UNLOCK_VILLAGE_SEGMENT_3:
            return "ACHIEVEMENT_ID_13";
        case Achievements.AchievementType.UNLOCK_GARDEN_SEGMENT_2:
            return "ACHIEVEMENT_ID_14";
        case Achievements.AchievementType.UNLOCK_GARDEN_SEGMENT_3:
            return "ACHIEVEMENT_ID_15";
        case Achievements.AchievementType.UNLOCK_CASTLE_SEGMENT_2:
            return "ACHIEVEMENT_ID_16";
        case Achievements.AchievementType.UNLOCK_CASTLE_SEGMENT_3:
            return "ACHIEVEMENT_ID_17";
        case Achievements.AchievementType.UNLOCK_TOWER_SEGMENT_2:
            return "ACHIEVEMENT_ID_18";
        case Achievements.AchievementType.UNLOCK_TOWER_SEGMENT_3:
            return "ACHIEVEMENT_ID_19";
        case Achievements.AchievementType.FINISH_ALL_LEVELS_IN_VILLAGE:
            return "ACHIEVEMENT_ID_20";
        case Achievements.AchievementType.FINISH_ALL_LEVELS_IN_GARDEN:
            return "ACHIEVEMENT_ID_21";
        case Achievements.AchievementType.FINISH_ALL_LEVELS_IN_CASTLE:
            return "ACHIEVEMENT_ID_22";
        case Achievements.AchievementType.FINISH_ALL_LEVELS_IN_TOWER:
            return "ACHIEVEMENT_ID_23";
        case Achievements.AchievementType.FINISH_X_LEVES_WITHOUT_UNDO_OR_RESTART:
            return "ACHIEVEMENT_ID_24";
        case Achievements.AchievementType.GET_ALL_ACHIEVMENTS:
            return "ACHIEVEMENT_ID_25";
        // Any type without a case, including ACHIEVEMENTS_COUNT, yields an empty identifier.
        default:
            return String.Empty;
        }
    }
}
