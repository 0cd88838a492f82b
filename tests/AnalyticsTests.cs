/*
 * Drives the booted game through posted notifications and checks the analytics it produces in two
 * places. Each test starts with LoggedIn, which runs the host for ten seconds and then registers a
 * Recorder that keeps every event id and data object passed to SendData; Last reads the newest
 * record back as the expected type. Values the game prints through Analytics.CustomEvent, such as
 * currency_flow and the match_end lines, are checked in the writer returned by Boot.Output, which
 * Printed searches. Host.Run advances game time between posts, so durations like search and cancel
 * times come from that simulated time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GA;
using GA.Analytic;
using GA.PopupChestUnlock;
using GA.Systems.Video;
using GA.UI;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    /// <summary>
    /// The two lists grow together, so events[i] is the id under which records[i] was sent, in call
    /// order.
    /// </summary>
    private class Recorder : AnalatyicSystem
    {
        public readonly List<string> events = new List<string>();
        public readonly List<object> records = new List<object>();

        public override void SendData(string eventID, object data)
        {
            events.Add(eventID);
            records.Add(data);
        }
    }

    /// <summary>
    /// The recorder joins analyticSystems only after the ten-second run, so it holds only what
    /// later posts produce; the full list asserted at the end of the first test begins with
    /// session_start for this reason.
    /// </summary>
    private static Recorder LoggedIn()
    {
        Boot.Start();
        Host.Run(10f);
        var recorder = GameManager.Get.gameObject.AddComponent<Recorder>();
        GameManager.Get.analyticManager.analyticSystems.Add(recorder);
        return recorder;
    }

    private static T Last<T>(Recorder recorder)
    {
        // The cast throws if the newest record has a different type, so each call checks both that
        // the expected event came last and what it carried.
        return (T)recorder.records.Last();
    }

    // The parameters Analytics.CustomEvent printed for the named event.
    private static string Printed(StringWriter output, string eventName)
    {
        // The space after the name keeps, for example, match_end1 from also matching a match_end10
        // line; Last takes the newest such line and throws if there is none.
        return output.ToString().Split('\n').Last(line => line.StartsWith("Analytics.CustomEvent " + eventName + " "));
    }

    [Fact]
    public void GameplayNotificationsBecomeAnalyticsRecords()
    {
        var recorder = LoggedIn();
        var output = Boot.Output();

        Notification.Post("CONNECT_LOGINSUCCESS");
        var session = Last<AnalyticObjects.session_start>(recorder);
        Assert.Equal("Wolf,Bear", session.mount_id);
        Assert.Equal(new[] { 2, 1250, 40, 610, 530 }, new[] { session.number_of_mounts, session.gold_balance, session.gem_balance, session.max_prestige, session.prestige });

        Notification.Post("INSTALL");
        Notification.Post("STORE_PURCHASE_GEMS", new StoreItemModel { id = "gems_s", value = 80 });
        Assert.Equal(80, Last<AnalyticObjects.store_purchase_cash>(recorder).quantity);
        // currency_flow shows up only in the printed output and never among the recorded ids
        // listed below.
        Assert.Contains("flow: bought", Printed(output, "currency_flow"));
        Notification.Post("STORE_PURCHASE_ITEM", new StoreItemModel { currency_type = "Gems", value = 60 }, "spent", "chest_wood");
        Assert.Equal(60, Last<AnalyticObjects.store_purchase_game>(recorder).quantity_gems);
        Notification.Post("UPGRADE", "Wolf", 100, 4, 3);
        Assert.Contains("mount_id: Wolf, mount_level: 3, curren_gold: 1250", Printed(output, "upgrade"));
        Notification.Post("TUTORIAL_STEP", "step1", 12.5f);
        Assert.Contains("step_id: step1", Printed(output, "tutorial"));
        DoozyHelper.Get.ShowModalWindow("PopupShop");
        Assert.Equal("PopupShop", Last<AnalyticObjects.screen_change>(recorder).screen_id);
        Notification.Post("CHEST_EARNED", "wood", "battle");
        // With a gem cost of 12 the open is recorded as chest_speed, and a currency_flow of 12
        // used gems is printed; with no cost the same notification gives chest_open (see the
        // defaults test).
        Notification.Post("CHEST_OPEN", "wood", "battle", 12, 3600L);
        Assert.Contains("quantity_gold: 0, quantity_gems: 12, source: Chest speed up, flow: used", Printed(output, "currency_flow"));
        Notification.Post("CHEST_CLAIM", "wood", new ChestRewardItem[0], "battle");
        Notification.Post("CHEST_CANCEL", "wood", "battle", 100L);
        Assert.Equal(100L, Last<AnalyticObjects.chest_cancel>(recorder).time_left);
        Notification.Post("MATCH_SEARCH_START");
        // Two seconds of game time pass between search start and cancel, and the range allows for
        // the length of a frame.
        Host.Run(2f);
        Notification.Post("MATCH_SEARCH_CANCEL");
        Assert.InRange(Last<AnalyticObjects.MatchSearchCanceled>(recorder).cancel_time, 1.9f, 2.1f);
        var video = new VideoModel { id = "v-9" };
        video.metadata["displayname"] = "Top match";
        video.metadata["prestige"] = 700;
        video.metadata["score"] = 12;
        Notification.Post("VIDEO_WATCH", video);
        Assert.Equal(700, Last<AnalyticObjects.VideoWatched>(recorder).prestige);
        Notification.Post("MATCH_BEGIN", "ffa", "m-1", "arena_2");
        Assert.Equal("arena_2", Last<AnalyticObjects.match_begin>(recorder).arena_id);
        Notification.Post("PROFILE");
        var profile = Last<AnalyticObjects.profile>(recorder);
        Assert.Equal(new object[] { 0, "Rider", "olive" }, new object[] { profile.player_gender, profile.player_name, profile.player_skincolor });

        // One id per post above, except MATCH_SEARCH_START, which adds no record of its own.
        Assert.Equal(new[] { "session_start", "install", "store_purchase_cash", "store_purchase_game", "upgrade", "tutorial", "screen_change",
            "chest_capture", "chest_speed", "chest_claim", "chest_cancel", "match_search_canceled", "video_watched", "match_begin", "profile" }, recorder.events);
        Assert.All(recorder.records.OfType<AnalyticObjects.chest_captured>(), chest => Assert.Equal(530, chest.prestige));
    }

    [Fact]
    public void AClaimedChestListsItsMountsAndTheirNewness()
    {
        var recorder = LoggedIn();
        var output = Boot.Output();
        Notification.Post("CHEST_CLAIM", "gold_chest", new[]
        {
            new ChestRewardItem { category = "MountXP", itemId = "Wolf", amount = 5 },
            new ChestRewardItem { category = "Currency", itemId = "Gold", amount = 300 },
            new ChestRewardItem { category = "MountXP", itemId = "Dragon", amount = 2 },
            new ChestRewardItem { category = "Currency", itemId = "Gems", amount = 7 }
        }, "friends");

        var claim = Last<AnalyticObjects.claim_chest>(recorder);
        // Only the MountXP items appear, in reward order; Wolf is marked False because it is
        // already owned (session mount_id "Wolf,Bear") and Dragon True, and the flags are written
        // as C# prints booleans.
        Assert.Equal("{[{\"id\":\"Wolf\",\"amount\":5,\"new\":False},{\"id\":\"Dragon\",\"amount\":2,\"new\":True}]}", claim.mountid_acquired);
        // The Currency items feed gold_acquired 300 and gems_acquired 7 instead of the mount list.
        Assert.Equal(new object[] { 300, 7, "friends" }, new object[] { claim.gold_acquired, claim.gems_acquired, claim.source });
        Assert.Contains("quantity_gems: 7", Printed(output, "currency_flow"));
    }

    [Fact]
    public void ChestEventsWithFewerArgumentsTakeTheirDefaults()
    {
        var recorder = LoggedIn();
        // With the source argument missing, the chest events fall back to this screen name.
        ScreenTracker.currentScreen = "ScreenBattle";
        Notification.Post("CHEST_OPEN", "wood");
        var open = Last<AnalyticObjects.reward_chest_open_speed>(recorder);
        Assert.Equal("chest_open", recorder.events.Last());
        // The missing gem cost and time left default to 0 and 0L.
        Assert.Equal(new object[] { "ScreenBattle", 0, 0L }, new object[] { open.source, open.cost_gems, open.time_left });

        Notification.Post("CHEST_CLAIM", "wood", new ChestRewardItem[0]);
        Assert.Equal("{[]}", Last<AnalyticObjects.claim_chest>(recorder).mountid_acquired);
        Assert.Equal("ScreenBattle", Last<AnalyticObjects.claim_chest>(recorder).source);
    }

    /// <summary>
    /// Mount 2 is used in two stretches (potions 4 and 5, use counts 1 and 3) and mount 7 in one,
    /// and every total_kill_list entry ends with a comma.
    /// </summary>
    private const string Match = @"{
        ""match_id"": ""m-42"", ""position_acquired"": 2, ""mount_level"": ""3,1,0,0,0,0,2"",
        ""player_stats"": { ""kills"": 5, ""death"": 2 },
        ""mount_stats"": [ { ""mount_id"": 2, ""kills"": 3 }, { ""mount_id"": 7, ""kills"": 2 } ],
        ""mount_instance_use"": [
            { ""mount_index_id"": 2, ""equipped_potion"": 4, ""equipped_potion_use_count"": 1, ""end_time"": 0, ""kill_list"": [ ""a"", ""b"" ] },
            { ""mount_index_id"": 7, ""equipped_potion"": 1, ""equipped_potion_use_count"": 2, ""end_time"": 0, ""kill_list"": [ ""c"" ] },
            { ""mount_index_id"": 2, ""equipped_potion"": 5, ""equipped_potion_use_count"": 3, ""end_time"": 95.5, ""kill_list"": [ ""d"", ""e"", ""f"" ] } ],
        ""total_kill_list"": [ ""a,"", ""b,"", ""c,"" ] }";

    [Fact]
    public void TheMatchEndReportIsComputedFromTheMatch()
    {
        var recorder = LoggedIn();
        var output = Boot.Output();
        Notification.Post("MATCH_SEARCH_START");
        Host.Run(2.5f);
        Notification.Post("MATCH_SEARCH_FOUND");
        Notification.Post("MATCH_PING", 0.08f);
        // The later zero ping leaves the reported ping at 0.08.
        Notification.Post("MATCH_PING", 0f);
        Notification.Post("MATCH_END", Match);

        var submission = Last<AnalyticObjects.MatchEndSubmission>(recorder);
        Assert.Equal("match_end", recorder.events.Last());
        Assert.Equal("kills:5,death:2", submission.player_stats);
        Assert.Equal("a,b,c", submission.total_kill_list);
        // Two distinct mount_index_id values, 2 and 7, occur across the three stretches.
        Assert.Equal(2, submission.number_of_mounts);
        Assert.Equal(0.08f, submission.ping);
        Assert.InRange(submission.searchTime, 2.4f, 2.6f);

        // "2:4" pairs mount 2 with the potion of its first stretch (4), not its later potion 5.
        Assert.Contains("kills: 5, max_kills: 3, max_kills_mount: 2:4, deaths: 2, max_deaths: 1, max_deaths_mount: 2:4, streak: 0, streak_mount: , positiom: 2", Printed(output, "match_end1"));
        Assert.Contains("mount_item_1: , mount_item_2: 2:4, mount_item_3: , mount_item_4: , mount_item_5: , mount_item_6: , mount_item_7: 7:1, mount_item_8: , mount_item_9: , match_id: m-42", Printed(output, "match_end2"));
        // The freq values count stretches per mount: mount 2 has two and mount 7 has one.
        Assert.Contains("mount_item_2_freq: 2, mount_item_3_freq: 0, mount_item_4_freq: 0, mount_item_5_freq: 0, mount_item_6_freq: 0, mount_item_7_freq: 1", Printed(output, "match_end3"));
        // The levels are taken in order from "3,1,0,0,0,0,2"; slots 8 and 9 lie past its seven
        // entries and read 0.
        Assert.Contains("mount_level_1: 3, mount_level_2: 1, mount_level_3: 0, mount_level_4: 0, mount_level_5: 0, mount_level_6: 0, mount_level_7: 2, mount_level_8: 0, mount_level_9: 0, match_id: m-42", Printed(output, "match_end4"));
        // The use counts of a mount's stretches add up: 1 + 3 = 4 for mount 2 and 2 for mount 7.
        Assert.Contains("item_use_mount2: 4, item_use_mount3: 0, item_use_mount4: 0, item_use_mount5: 0, item_use_mount6: 0, item_use_mount7: 2", Printed(output, "match_end5"));
        // The mounts are listed in order of first use, 2 then 7, and an unused slot reads 0.
        Assert.Contains("mount1_used: 2, mount2_used: 7, mount3_used: 0", Printed(output, "match_end6"));

        // A tenth stretch of the match brings a mount not used before.
        LoggedIn();
        // Nine stretches on mount 1 and then one on mount 3; the expected mount1_used 1,
        // mount2_used 3 shows that the repeats collapse and the tenth stretch still counts, while
        // Printed reads the newest match_end6 line.
        var stretches = Enumerable.Range(0, 10).Select(i => "{ \"mount_index_id\": " + (i < 9 ? 1 : 3) + ", \"end_time\": 1, \"kill_list\": [] }");
        Notification.Post("MATCH_END", "{ \"match_id\": \"m-43\", \"mount_level\": \"1\", \"player_stats\": { }, \"mount_stats\": [ ], \"total_kill_list\": [ ], "
            + "\"mount_instance_use\": [ " + string.Join(", ", stretches) + " ] }");
        Assert.Contains("mount1_used: 1, mount2_used: 3, mount3_used: 0", Printed(output, "match_end6"));
    }
}
