/*
 * Sends game data to Unity Analytics as custom events. Each method takes an event name chosen by
 * the caller and one AnalyticObjects data object, copies its fields into a new string-to-object
 * dictionary, and passes both to Analytics.CustomEvent. The methods keep no state, so calls are
 * independent and can come in any order. UnityAnalyticsJsonParser calls the match-end methods with
 * its UA_MATCH_END constants.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsManager : MonoSingleton<UnityAnalyticsManager>
{


    /// <summary>
    /// step_id is the only parameter; the event name comes from the caller, so the same method
    /// serves any tutorial event name.
    /// </summary>
    public void TutorialEvent(string eventName, AnalyticObjects.ua_tutorial data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "step_id"             ,  data.step_id}
        });

    }



    /// <summary>
    /// Dictionary keys become the event's parameter names, so the key string, not the name of the
    /// field it reads, decides what is reported; the three balance values go along with the screen
    /// id.
    /// </summary>
    public void ScreenEvent(string eventName,  AnalyticObjects.ua_screen data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "screen_id"               ,  data.screen_id},
            { "curren_gold"             ,  data.current_gold},
            { "current_gems"            ,  data.current_gems},
            { "current_prestige"        ,  data.current_prestige}

        });
    }

    /// <summary>
    /// Sends the mount and its level with the same three balance parameters as ScreenEvent, under
    /// the same key strings.
    /// </summary>
    public void UpgradeEvent(string eventName,  AnalyticObjects.ua_upgrade data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "mount_id"                ,  data.mount_id},
            { "mount_level"             ,  data.mount_level},
            { "curren_gold"             ,  data.current_gold},
            { "current_gems"            ,  data.current_gems},
            { "current_prestige"        ,  data.current_prestige}
        });

    }

    /// <summary>
    /// Quantities, source and flow describe the change; the three balance parameters use the same
    /// key strings as ScreenEvent and UpgradeEvent.
    /// </summary>
    public void CurrencyflowEvent(string eventName,  AnalyticObjects.ua_currencyflow data)
    {
        // Currency flow event
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "quantity_gold"            , data.quantity_gold},
            { "quantity_gems"            , data.quantity_gems},
            { "source"            , data.source},
            { "flow"            , data.flow},
            { "curren_gold"             ,  data.current_gold},
            { "current_gems"            ,  data.current_gems},
            { "current_prestige"        ,  data.current_prestige}

        });
    }

    /// <summary>
    /// Values come from the parser's ua_obj1: kills, deaths and position from parseJson,
    /// time_for_battle from StartTimerWhenBattleStarted, the max-kill pair from calculateKills and
    /// the max-death pair from calculateDeaths. Both mount fields are "mount:potion" strings.
    /// </summary>
    public void MatchEndEvent1(string eventName,   AnalyticObjects.ua_match_end1 data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "kills"               ,  data.kills},
            { "max_kills"           ,  data.max_kills},
            { "max_kills_mount"     ,  data.max_kills_mount},
            { "deaths"              ,  data.deaths},
            { "max_deaths"          ,  data.max_deaths},
            { "max_deaths_mount"    ,  data.max_deaths_mount},
            { "streak"              ,  data.streak},
            { "streak_mount"        ,  data.streak_mount},
            { "positiom"            ,  data.position},
            { "time_for_battle"     ,  data.time_for_battle}

        });
    }

    /// <summary>
    /// Each mount_item_N is the "mount:potion" string that SendForMatchEnd2 wrote for mount N;
    /// mounts absent from the report keep whatever the parser's reused object already held.
    /// </summary>
    public void MatchEndEvent2(string eventName,   AnalyticObjects.ua_match_end2 data)
    {  
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "mount_item_1"               ,  data.mount_item_1},
            { "mount_item_2"           ,  data.mount_item_2},
            { "mount_item_3"     ,  data.mount_item_3},
            { "mount_item_4"              ,  data.mount_item_4},
            { "mount_item_5"          ,  data.mount_item_5},
            { "mount_item_6"    ,  data.mount_item_6},
            { "mount_item_7"              ,  data.mount_item_7},
            { "mount_item_8"        ,  data.mount_item_8},
            { "mount_item_9"            ,  data.mount_item_9},
            { "match_id"     ,  data.match_id}

        });

    }

    /// <summary>
    /// Each value is how many instances of mount N the report held, taken from mountsUsage.
    /// </summary>
    public void MatchEndEvent3(string eventName,  AnalyticObjects.ua_match_end3 data)
    {  
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "mount_item_1_freq"               ,  data.mount_item_1_freq},
            { "mount_item_2_freq"           ,  data.mount_item_2_freq},
            { "mount_item_3_freq"     ,  data.mount_item_3_freq},
            { "mount_item_4_freq"              ,  data.mount_item_4_freq},
            { "mount_item_5_freq"          ,  data.mount_item_5_freq},
            { "mount_item_6_freq"    ,  data.mount_item_6_freq},
            { "mount_item_7_freq"              ,  data.mount_item_7_freq},
            { "mount_item_8_freq"        ,  data.mount_item_8_freq},
            { "mount_item_9_freq"            ,  data.mount_item_9_freq},
            { "match_id"     ,  data.match_id}

        });
    }

    /// <summary>
    /// Levels come from the comma list in mount_level; mounts past the end of the list are sent as
    /// 0.
    /// </summary>
    public void MatchEndEvent4(string eventName,  AnalyticObjects.ua_match_end4 data)
    {   
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "mount_level_1"               ,  data.mount_level_1},
            { "mount_level_2"           ,  data.mount_level_2},
            { "mount_level_3"     ,  data.mount_level_3},
            { "mount_level_4"              ,  data.mount_level_4},
            { "mount_level_5"          ,  data.mount_level_5},
            { "mount_level_6"    ,  data.mount_level_6},
            { "mount_level_7"              ,  data.mount_level_7},
            { "mount_level_8"        ,  data.mount_level_8},
            { "mount_level_9"            ,  data.mount_level_9},
            { "match_id"     ,  data.match_id}

        });
    }

    /// <summary>
    /// Each value is the sum of equipped_potion_use_count over the report's instances of mount N.
    /// </summary>
    public void MatchEndEvent5(string eventName,  AnalyticObjects.ua_match_end5 data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "item_use_mount1"               ,  data.item_use_mount1},
            { "item_use_mount2"           ,  data.item_use_mount2},
            { "item_use_mount3"     ,  data.item_use_mount3},
            { "item_use_mount4"              ,  data.item_use_mount4},
            { "item_use_mount5"          ,  data.item_use_mount5},
            { "item_use_mount6"    ,  data.item_use_mount6},
            { "item_use_mount7"              ,  data.item_use_mount7},
            { "item_use_mount8"        ,  data.item_use_mount8},
            { "item_use_mount9"            ,  data.item_use_mount9},
            { "match_id"     ,  data.match_id}

        });
    }

    /// <summary>
    /// mountN_used is the id of the Nth distinct mount used, not a flag for mount N: mounts 2 then
    /// 5 give mount1_used = 2 and mount2_used = 5.
    /// </summary>
    public void MatchEndEvent6(string eventName,  AnalyticObjects.ua_match_end6 data)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { "mount1_used"               ,  data.mount1_used},
            { "mount2_used"           ,  data.mount2_used},
            { "mount3_used"     ,  data.mount3_used},
            { "mount4_used"              ,  data.mount4_used},
            { "mount5_used"          ,  data.mount5_used},
            { "mount6_used"    ,  data.mount6_used},
            { "mount7_used"              ,  data.mount7_used},
            { "mount8_used"        ,  data.mount8_used},
            { "mount9_used"            ,  data.mount9_used},
            { "match_id"     ,  data.match_id}

        });
    }
}
