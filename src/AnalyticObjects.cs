/*
 * Each nested class is one flat record whose public field names become its JSON keys, because
 * JsonUtility reads and writes the public fields of [Serializable] classes by name. A key missing
 * from the input leaves its field at 0 or null, and unknown keys are ignored. The match-end data
 * comes in two shapes. MatchEndPhoton holds nested stats and string arrays, while
 * MatchEndSubmission holds the same parts as single strings. The ua_match_end records spread one
 * match over several fixed-width rows, and rows 2 to 6 share match_id.
 */
using System;

/// <summary>
/// The records the analytics back ends receive, one class per event. The match-end ones are filled
/// by JsonUtility from the match JSON.
/// </summary>
public class AnalyticObjects
{
    [Serializable]
    public class MatchSearchCanceled
    {
        public float cancel_time;
    }

    [Serializable]
    public class VideoWatched
    {
        public string videoId;
        public string displayName;
        public int prestige;
        public int score;
    }

    /// <summary>
    /// The chest, upgrade and store records end with prestige, gem_balance and gold_balance. The
    /// ua_ records carry the same kind of values under the names current_prestige, current_gems and
    /// current_gold.
    /// </summary>
    [Serializable]
    public class chest_captured
    {
        public string gatcha_id;
        public string source;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class reward_chest_open_speed
    {
        public string gatcha_id;
        public string source;
        public int cost_gems;
        public long time_left;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class claim_chest
    {
        public int gold_acquired;
        public int gems_acquired;
        public string gatcha_id;
        public string source;
        public string mountid_acquired;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class chest_cancel
    {
        public string gatcha_id;
        public string source;
        public long time_left;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    /// <summary>
    /// Gems and gold travel in one record, so a record filled for one currency leaves the other at
    /// 0, and that 0 is still written.
    /// </summary>
    [Serializable]
    public class ua_currencyflow
    {
        public int quantity_gems;
        public int quantity_gold;
        public string source;
        public string flow;
        public int current_prestige;
        public int current_gems;
        public int current_gold;
    }

    [Serializable]
    public class tutorial_complete
    {
        public string step_id;
        public float time_elapsed;
    }

    /// <summary>
    /// Carries only the step, while tutorial_complete carries the same step_id plus time_elapsed.
    /// </summary>
    [Serializable]
    public class ua_tutorial
    {
        public string step_id;
    }

    [Serializable]
    public class upgrade
    {
        public string item_id;
        public string prestige_type;
        public int gold_spent;
        public int number_of_items_combined;
        public int item_level;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class ua_upgrade
    {
        public string mount_id;
        public int mount_level;
        public int current_prestige;
        public int current_gems;
        public int current_gold;
    }

    [Serializable]
    public class screen_change
    {
        public string screen_id;
    }

    /// <summary>
    /// Has the same screen_id key as screen_change and adds the gold, gems and prestige values
    /// alongside it.
    /// </summary>
    [Serializable]
    public class ua_screen
    {
        public string screen_id;
        public int current_gold;
        public int current_gems;
        public int current_prestige;
    }

    [Serializable]
    public class store_purchase_game
    {
        public string flow;
        public string source;
        public string sink_id;
        public string prestige_type;
        public int quantity_gold;
        public int quantity_gems;
        public int player_level;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class store_purchase_cash
    {
        public string package_id;
        public string prestige_type;
        public int quantity;
        public int prestige;
        public int gem_balance;
        public int gold_balance;
    }

    [Serializable]
    public class match_begin
    {
        public string match_type;
        public string match_id;
        public string arena_id;
        public int prestige;
    }

    /// <summary>
    /// player_gender is an int here, but PlayerAvatarItem.gender is a string, so one can't be
    /// assigned to the other without a conversion.
    /// </summary>
    [Serializable]
    public class profile
    {
        public int player_gender;
        public string player_name;
        public string player_skincolor;
    }

    /// <summary>
    /// Has no fields, so JsonUtility.ToJson writes it as an empty object, {}.
    /// </summary>
    [Serializable]
    public class install
    {
    }

    [Serializable]
    public class session_start
    {
        public string version;
        public string mount_id;
        public int number_of_mounts;
        public int gold_balance;
        public int gem_balance;
        public int max_prestige;
        public int prestige;
    }

    /// <summary>
    /// JsonUtility fills player_stats as a nested object only because MatchEndPlayerStats is also
    /// [Serializable]. The string arrays are filled from JSON arrays of strings.
    /// </summary>
    [Serializable]
    public class MatchEndPhoton
    {
        public MatchEndPlayerStats player_stats;
        public string[] mount_stats;
        public string[] mount_instance_use;
        public string[] total_kill_list;
        public int position_acquired;
        public string mount_level;
        public string match_id;
        public float searchTime;
    }

    /// <summary>
    /// searchTime has the same key and type as in MatchEndPhoton, but the stats and lists here are
    /// single strings where MatchEndPhoton has an object or arrays. Because of this, one class
    /// can't be filled from the other's JSON.
    /// </summary>
    [Serializable]
    public class MatchEndSubmission
    {
        public string player_stats;
        public string mount_stats;
        public string mount_instance_use;
        public string total_kill_list;
        public int number_of_mounts;
        public float searchTime;
        public float ping;
    }

    /// <summary>
    /// The key is death, not deaths as in ua_match_end1, and JsonUtility only matches exact names.
    /// </summary>
    [Serializable]
    public class MatchEndPlayerStats
    {
        public int kills;
        public int death;
    }

    [Serializable]
    public class MountInstanceUse
    {
        public int mount_index_id;
        public int equipped_potion_use_count;
        public int equipped_potion;
    }

    [Serializable]
    public class MatchEndMountResults
    {
        public int kills;
        public int mount_id;
    }

    /// <summary>
    /// Unlike ua_match_end2 to 6, this row has no match_id, so it can't be joined with them by that
    /// key.
    /// </summary>
    [Serializable]
    public class ua_match_end1
    {
        public int time_for_battle;
        public int kills;
        public int deaths;
        public int position;
        public int max_kills;
        public int max_deaths;
        public string max_kills_mount;
        public string max_deaths_mount;
        public int streak;
        public string streak_mount;
    }

    /// <summary>
    /// There are nine fixed slots rather than an array, so each slot is its own flat key in the
    /// JSON, and at most nine values fit.
    /// </summary>
    [Serializable]
    public class ua_match_end2
    {
        public string match_id;
        public string mount_item_1;
        public string mount_item_2;
        public string mount_item_3;
        public string mount_item_4;
        public string mount_item_5;
        public string mount_item_6;
        public string mount_item_7;
        public string mount_item_8;
        public string mount_item_9;
    }

    /// <summary>
    /// An unset slot reads 0, which can't be told apart from a real count of zero.
    /// </summary>
    [Serializable]
    public class ua_match_end3
    {
        public string match_id;
        public int mount_item_1_freq;
        public int mount_item_2_freq;
        public int mount_item_3_freq;
        public int mount_item_4_freq;
        public int mount_item_5_freq;
        public int mount_item_6_freq;
        public int mount_item_7_freq;
        public int mount_item_8_freq;
        public int mount_item_9_freq;
    }

    [Serializable]
    public class ua_match_end4
    {
        public string match_id;
        public int mount_level_1;
        public int mount_level_2;
        public int mount_level_3;
        public int mount_level_4;
        public int mount_level_5;
        public int mount_level_6;
        public int mount_level_7;
        public int mount_level_8;
        public int mount_level_9;
    }

    [Serializable]
    public class ua_match_end5
    {
        public string match_id;
        public int item_use_mount1;
        public int item_use_mount2;
        public int item_use_mount3;
        public int item_use_mount4;
        public int item_use_mount5;
        public int item_use_mount6;
        public int item_use_mount7;
        public int item_use_mount8;
        public int item_use_mount9;
    }

    [Serializable]
    public class ua_match_end6
    {
        public string match_id;
        public int mount1_used;
        public int mount2_used;
        public int mount3_used;
        public int mount4_used;
        public int mount5_used;
        public int mount6_used;
        public int mount7_used;
        public int mount8_used;
        public int mount9_used;
    }
}
