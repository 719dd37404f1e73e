/*
 * Holds the achievement identifier strings as compile-time constants, one per achievement, so
 * callers use a named field instead of retyping a literal. All 25 fields follow one pattern: the
 * field name with its leading achievement_ replaced by ACHIEVEMENT_ID_ and the rest uppercased, so
 * achievement_good_start holds ACHIEVEMENT_ID_GOOD_START.
 */
using UnityEngine;

/// <summary>
/// Because these are const, C# copies each value into every call site that uses it at compile time,
/// so a changed string only takes effect in code rebuilt against this class.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Several names form per-area sets: keys achievements exist for garden, village, tower and
    /// castle, and so do butterflies achievements.
    /// </summary>
    public const string achievement_garden_keys = "ACHIEVEMENT_ID_GARDEN_KEYS";
    public const string achievement_this_is_a_tower = "ACHIEVEMENT_ID_THIS_IS_A_TOWER";
    public const string achievement_this_is_a_castle = "ACHIEVEMENT_ID_THIS_IS_A_CASTLE";
    public const string achievement_castle_keys = "ACHIEVEMENT_ID_CASTLE_KEYS";
    public const string achievement_princess_in_the_tower = "ACHIEVEMENT_ID_PRINCESS_IN_THE_TOWER";
    public const string achievement_good_student = "ACHIEVEMENT_ID_GOOD_STUDENT";
    public const string achievement_butterflies_in_the_tower = "ACHIEVEMENT_ID_BUTTERFLIES_IN_THE_TOWER";
    public const string achievement_village_keys = "ACHIEVEMENT_ID_VILLAGE_KEYS";
    public const string achievement_doorkeeper = "ACHIEVEMENT_ID_DOORKEEPER";
    public const string achievement_treasure_chest = "ACHIEVEMENT_ID_TREASURE_CHEST";
    public const string achievement_got_talent = "ACHIEVEMENT_ID_GOT_TALENT";
    public const string achievement_i_never_step_back = "ACHIEVEMENT_ID_I_NEVER_STEP_BACK";
    public const string achievement_spellkeeper = "ACHIEVEMENT_ID_SPELLKEEPER";
    public const string achievement_first_key = "ACHIEVEMENT_ID_FIRST_KEY";
    public const string achievement_almost_a_queen = "ACHIEVEMENT_ID_ALMOST_A_QUEEN";
    public const string achievement_wishing_well = "ACHIEVEMENT_ID_WISHING_WELL";
    public const string achievement_butterflies_in_the_village = "ACHIEVEMENT_ID_BUTTERFLIES_IN_THE_VILLAGE";
    public const string achievement_royal_gates = "ACHIEVEMENT_ID_ROYAL_GATES";
    public const string achievement_your_village = "ACHIEVEMENT_ID_YOUR_VILLAGE";
    public const string achievement_tower_keys = "ACHIEVEMENT_ID_TOWER_KEYS";
    public const string achievement_a_beautiful_mind = "ACHIEVEMENT_ID_A_BEAUTIFUL_MIND";
    public const string achievement_this_is_a_garden = "ACHIEVEMENT_ID_THIS_IS_A_GARDEN";
    public const string achievement_butterflies_in_the_garden = "ACHIEVEMENT_ID_BUTTERFLIES_IN_THE_GARDEN";
    public const string achievement_butterflies_in_the_castle = "ACHIEVEMENT_ID_BUTTERFLIES_IN_THE_CASTLE";
    public const string achievement_good_start = "ACHIEVEMENT_ID_GOOD_START";
}
