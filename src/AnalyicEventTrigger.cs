/*
 * Turns named game events into analytics payloads. Start binds each event name to a handler
 * through AddListener. Each handler reads positional arguments from the EventInfo, fills an
 * AnalyticObjects payload with them plus the current free_for_all prestige and gold and gem
 * balances, and passes it to the GameManager's analyticManager; some handlers also send a matching
 * payload to UnityAnalyticsManager. Match-search timing is kept in PlayerPrefs across the search
 * start, found and cancel handlers, and the last positive ping is kept in a field; the match-end
 * handler reads both. The login handler initializes analyticManager with the player ID before it
 * sends session_start.
 */
using System;
using System.Collections.Generic;
using GA;
using GA.Modules.Prestige;
using GA.Systems.Video;
using GA.WindowUI;
using UnityEngine;
using GA.PopupChestUnlock;

/// <summary>
/// Listens for game events and forwards them as analytics messages, keeping only the last ping and
/// the PlayerPrefs search timings between events.
/// </summary>
public class AnalyicEventTrigger : MonoBase
{
    /// <summary>
    /// IDs for UnityAnalyticsManager calls; UA_TUTORIAL and UA_UPGRADE are also used as
    /// analyticManager IDs by the tutorial and upgrade handlers.
    /// </summary>
    public const string UA_CURRENCY_FLOW = "currency_flow";
    public const string UA_TUTORIAL = "tutorial";
    public const string UA_SCREEN = "screen";
    public const string UA_UPGRADE = "upgrade";

    /// <summary>
    /// Event IDs passed to analyticManager.SendAnalyticMessage; EVENT_UPGRADE and EVENT_TUTORIAL
    /// hold the same text as UA_UPGRADE and UA_TUTORIAL.
    /// </summary>
    public const string EVENT_TEMPLATE = "template";
    public const string EVENT_INSTALL = "install";
    public const string EVENT_PROFILE = "profile";
    public const string EVENT_SESSION_START = "session_start";
    public const string EVENT_MATCH_BEGIN = "match_begin";
    public const string EVENT_MATCH_END = "match_end";
    public const string EVENT_PURCHASE_CASH = "store_purchase_cash";
    public const string EVENT_PURCHASE_GAME = "store_purchase_game";
    public const string EVENT_REWARD = "reward";
    public const string EVENT_UPGRADE = "upgrade";
    public const string EVENT_TUTORIAL = "tutorial";

    /// <summary>
    /// chest_open and chest_speed both come from ChestOpenEvent, which picks one by the gem cost,
    /// while chest_capture is sent for the CHEST_EARNED game event.
    /// </summary>
    public const string EVENT_CHEST_OPEN = "chest_open";
    public const string EVENT_CHEST_SPEED = "chest_speed";
    public const string EVENT_CHEST_CAPTURE = "chest_capture";
    public const string EVENT_CHEST_CLAIM = "chest_claim";
    public const string EVENT_CHEST_CANCEL = "chest_cancel";

    public const string EVENT_SCREEN_CHANGE = "screen_change";
    public const string EVENT_SCREEN_FIRST = "screen_first";
    public const string EVENT_MATCH_SEARCH_CANCEL = "match_search_canceled";
    public const string EVENT_VIDEO_WATCHED = "video_watched";

    #region Parameters
    /// <summary>
    /// Fetched from PlayerCloud on each read, not cached.
    /// </summary>
    private string PlayerID
    {
        get
        {
            return GA.PlayerCloud.GetPlayerID();
        }
    }
    private string Version
    {
        get
        {
            return Application.version;
        }
    }
    /// <summary>
    /// DateTime.ToString without a format follows the current culture, so the text layout can
    /// differ between devices.
    /// </summary>
    private string Timestamp
    {
        get
        {
            return System.DateTime.UtcNow.ToString();
        }
    }
    private int Test
    {
        get
        {
            return AnalyicEventTrigger.ReleaseState;
        }
    }
    /// <summary>
    /// Maps the GameManager dev mode to a number: Live gives 0, Beta gives 1, and any other mode
    /// gives 2; GetDevMode is called a second time for the Beta check.
    /// </summary>
    public static int ReleaseState
    {
        get
        {
            if (MonoSingleton<GameManager>.Get.GetDevMode() == ProductionInfo.DevMode.Live)
            {
                return 0;
            }
            else if (MonoSingleton<GameManager>.Get.GetDevMode() == ProductionInfo.DevMode.Beta)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }
    #endregion



    /// <summary>
    /// base.Start runs first, then each game event name is bound to its handler; the game names
    /// differ from the analytics IDs, e.g. STORE_PURCHASE_GEMS reaches store_purchase_cashEvent and
    /// CHEST_EARNED is sent on as chest_capture.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        AddListener("INSTALL", InstallEvent);

        AddListener("STORE_PURCHASE_GEMS", store_purchase_cashEvent);
        AddListener("STORE_PURCHASE_ITEM", store_purchase_gameEvent);
        AddListener("UPGRADE", UpgradeEvent);
        AddListener("TUTORIAL_STEP", TutorialEvent);
        AddListener("WINDOW_OPEN", ScreenChangeEvent);
        AddListener("CONNECT_LOGINSUCCESS", LoginEvent);
        AddListener("CHEST_EARNED", ChestEarnedEvent);
        AddListener("CHEST_OPEN", ChestOpenEvent);
        AddListener("CHEST_CLAIM", ChestClaimEvent);
        AddListener("CHEST_CANCEL", ChestCancelEvent);
        AddListener("MATCH_END", MatchEndEvent);
        AddListener("MATCH_SEARCH_START", MatchSearchStart);
        AddListener("MATCH_SEARCH_FOUND", MatchSearchEnd);
        AddListener("MATCH_SEARCH_CANCEL", MatchSearchCancel);
        AddListener("VIDEO_WATCH", VideoReplayWatched);
        AddListener("MATCH_PING", MatchPing);
        AddListener("MATCH_BEGIN", MatchBeginEvent);
        AddListener("PROFILE", ProfileEvent);
    }

    private void MatchSearchStart(EventInfo info)
    {
        // Unscaled time since startup is stored, so changes to Time.timeScale do not alter the
        // measured search duration that MatchSearchEnd and MatchSearchCancel subtract from it.
        PlayerPrefs.SetFloat("match_search_start", Time.unscaledTime);
    }

    private void MatchSearchEnd(EventInfo info)
    {
        // Stores elapsed search seconds, e.g. a start of 12.0 and a find at 20.5 stores 8.5, which
        // MatchEndEvent later reads as searchTime; with no stored start, GetFloat returns 0 and
        // the whole time since startup is stored.
        float seconds = PlayerPrefs.GetFloat("match_search_start");
        PlayerPrefs.SetFloat("match_search_found", Time.unscaledTime - seconds);
    }

    private void MatchSearchCancel(EventInfo info)
    {
        // Cancel time is derived the same way as the found time but is sent at once instead of
        // being kept in PlayerPrefs.
        float seconds = PlayerPrefs.GetFloat("match_search_start");
        AnalyticObjects.MatchSearchCanceled evt = new AnalyticObjects.MatchSearchCanceled();
        evt.cancel_time = Time.unscaledTime - seconds;
        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.EVENT_MATCH_SEARCH_CANCEL, evt);
    }

    private void VideoReplayWatched(EventInfo info)
    {
        // Argument 0 must be a VideoModel whose metadata has displayname, prestige and score; the
        // int casts unbox, so prestige and score must be stored as boxed ints.
        VideoModel video = info.Get<VideoModel>(0);
        AnalyticObjects.VideoWatched evt = new AnalyticObjects.VideoWatched();
        evt.videoId = video.id;
        evt.displayName = video.metadata["displayname"].ToString();
        evt.prestige = (int) video.metadata["prestige"];
        evt.score = (int) video.metadata["score"];
        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.EVENT_VIDEO_WATCHED, evt);
    }

    /// <summary>
    /// Latest positive ping from MatchPing, attached to the match_end message; it stays 0 until a
    /// positive value arrives.
    /// </summary>
    private float lastPing = 0f;

    private void MatchPing(EventInfo info)
    {
        // Zero or negative readings are ignored, so the last positive ping is kept.
        if(info.Get<float>(0) > 0f)
        {
            lastPing = info.Get<float>(0);
        }
        
    }

    #region Gacha Events
    private void ChestEarnedEvent(EventInfo info)
    {
        AnalyticObjects.chest_captured chestEvent = new AnalyticObjects.chest_captured();

        // Arguments are optional and positional: 0 is the gacha id (empty if missing) and 1 the
        // source, which falls back to the screen ScreenTracker currently reports.
        chestEvent.gatcha_id = info.Count > 0 ? info.Get<string>(0) : string.Empty;
        // Prestige is read from the free_for_all item, as in each handler here that reports
        // prestige.
        chestEvent.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        chestEvent.source = info.Count > 1 ? info.Get<string>(1) : GA.Analytic.ScreenTracker.currentScreen;
        chestEvent.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        chestEvent.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_CHEST_CAPTURE, chestEvent);
    }

    private void ChestOpenEvent(EventInfo info)
    {
        Debug.Log("Analytic event - Chest open ");

        AnalyticObjects.reward_chest_open_speed evt = new AnalyticObjects.reward_chest_open_speed();
        AnalyticObjects.ua_currencyflow gEvent = new AnalyticObjects.ua_currencyflow();

        // Arguments: 0 gacha id, 1 source, 2 gem cost, 3 time left; a missing cost or time left
        // counts as 0, which routes the event as a free open.
        evt.gatcha_id = info.Count > 0 ? info.Get<string>(0) : string.Empty;
        evt.source = info.Count > 1 ? info.Get<string>(1) : GA.Analytic.ScreenTracker.currentScreen;
        evt.cost_gems = info.Count > 2 ? info.Get<int>(2) : 0;
        evt.time_left = info.Count > 3 ? info.Get<long>(3) : 0;
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        // The currency-flow payload is filled in every case but sent only for a paid speed-up,
        // with the gem cost as the gems used.
        gEvent.quantity_gems = evt.cost_gems;
        gEvent.quantity_gold = 0;
        gEvent.source = "Chest speed up";
        gEvent.flow = "used";
        gEvent.current_prestige = evt.prestige;
        gEvent.current_gems = evt.gem_balance;
        gEvent.current_gold = evt.gold_balance;

        // A free open is reported as chest_open. A positive gem cost is reported as chest_speed,
        // together with a "used" currency flow of those gems.
        if (evt.cost_gems <= 0)
        {
            MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_CHEST_OPEN, evt);
        }
        else
        {
            MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_CHEST_SPEED, evt);
            MonoSingleton<UnityAnalyticsManager>.Get.CurrencyflowEvent(UA_CURRENCY_FLOW, gEvent);
        }
    }

    private void ChestClaimEvent(EventInfo info)
    {
        Debug.Log("Analytic event - Claim Chest ");

        AnalyticObjects.claim_chest evt = new AnalyticObjects.claim_chest();
        AnalyticObjects.ua_currencyflow gEvent = new AnalyticObjects.ua_currencyflow();

        #region Loot Processing
        // Argument 1 must be a ChestRewardItem array; the as-cast gives null for any other type.
        ChestRewardItem[] rewardDataContainer = info.Get(1) as ChestRewardItem[];
        // Mount rewards are gathered into a hand-built JSON-like string that starts as "{[" and
        // gets one {...}, entry per MountXP reward.
        string lootMountItems = "{[",
               mountName = "";
        
        foreach (ChestRewardItem rewardItem in rewardDataContainer)
        {
            switch (rewardItem.category)
            {
                case "MountXP":
                    // A mount counts as new when PlayerCloud has no item for its id yet;
                    // string.Format writes the bool as True or False.
                    bool isNew = PlayerCloud.GetMountItem(rewardItem.itemId) == null;
                    
                    // For id m1 and amount 50 on a mount already owned, the entry becomes
                    // {"id":"m1","amount":50,"new":False},.
                    mountName = string.Format("\"id\":\"{0}\",\"amount\":{1},\"new\":{2}", rewardItem.itemId, rewardItem.amount, isNew);
                    lootMountItems += "{";
                    lootMountItems += mountName;
                    lootMountItems += "},";

                    break;
                case "Currency":
                    // Currency rewards are matched by enum name; a later reward of the same
                    // currency replaces the earlier amount rather than adding to it.
                    if (rewardItem.itemId == CurrencyType.Gold.ToString())
                    {
                        evt.gold_acquired = rewardItem.amount;
                    }
                    if (rewardItem.itemId == CurrencyType.Gems.ToString())
                    {
                        evt.gems_acquired = rewardItem.amount;
                    }
                    break;
            }
        }
        // A length above 5 means at least one mount entry was added, since the bare prefix is only
        // 2 characters; the comma after the last entry is cut. With no mounts the result is
        // "{[]}".
        if(lootMountItems.Length > 5)
        {
            lootMountItems = lootMountItems.Remove (lootMountItems.LastIndexOf (","));
        }
        lootMountItems += "]}";
        #endregion

        evt.gatcha_id = info.Count > 0 ? info.Get<string>(0) : string.Empty;
        // The source here is argument 2, because argument 1 holds the rewards.
        evt.source = info.Count > 2 ? info.Get<string>(2) : GA.Analytic.ScreenTracker.currentScreen;
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);
        evt.mountid_acquired = lootMountItems;

        // Gold and gems from the rewards are reported as an earned currency flow, which is sent
        // even when both amounts are 0.
        gEvent.quantity_gems = evt.gems_acquired;
        gEvent.quantity_gold = evt.gold_acquired;
        gEvent.source = "Chest reward";
        gEvent.flow = "earned";
        gEvent.current_prestige = evt.prestige;
        gEvent.current_gems = evt.gem_balance;
        gEvent.current_gold = evt.gold_balance;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_CHEST_CLAIM, evt);
        MonoSingleton<UnityAnalyticsManager>.Get.CurrencyflowEvent(UA_CURRENCY_FLOW, gEvent);
    }

    private void ChestCancelEvent(EventInfo info)
    {
        Debug.Log("Analytic event - Chest Cancel ");

        AnalyticObjects.chest_cancel evt = new AnalyticObjects.chest_cancel();

        // Arguments: 0 gacha id, 1 source, 2 time left, each with a default when missing.
        evt.gatcha_id = info.Count > 0 ? info.Get<string>(0) : string.Empty;
        evt.source = info.Count > 1 ? info.Get<string>(1) : GA.Analytic.ScreenTracker.currentScreen;
        evt.time_left = info.Count > 2 ? info.Get<long>(2) : 0;
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_CHEST_CANCEL, evt);
    }
    #endregion

    private void TutorialEvent(EventInfo info)
    {
        Debug.Log("Analytic event - Tutorial Step event ");

        AnalyticObjects.tutorial_complete evt = new AnalyticObjects.tutorial_complete();
        AnalyticObjects.ua_tutorial tEvent = new AnalyticObjects.ua_tutorial();

        // Argument 0 may be of any type and is turned into text; a missing elapsed time is sent as
        // -1.
        evt.step_id = info.Count > 0 ? info.Get(0).ToString() : string.Empty;
        evt.time_elapsed = info.Count > 1 ? info.Get<float>(1) : -1;

        tEvent.step_id = evt.step_id;

        // The same step goes to analyticManager and to UnityAnalyticsManager, both under the
        // tutorial ID.
        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.UA_TUTORIAL, evt);
        MonoSingleton<UnityAnalyticsManager>.Get.TutorialEvent(AnalyicEventTrigger.UA_TUTORIAL, tEvent);
    }

    private void UpgradeEvent(EventInfo info)
    {
        Debug.Log("Analytic event - upgrade event ");

        AnalyticObjects.upgrade evt = new AnalyticObjects.upgrade();
        AnalyticObjects.ua_upgrade uaEvt = new AnalyticObjects.ua_upgrade();

        // Arguments: 0 item id (NA if missing), 1 gold spent, 2 number of items combined, 3 item
        // level; missing numbers count as 0.
        evt.item_id = info.Count > 0 ? info.Get<string>(0): "NA";
        evt.gold_spent = info.Count > 1 ? info.Get<int>(1) : 0;
        evt.number_of_items_combined = info.Count > 2 ? info.Get<int>(2): 0;
        evt.item_level = info.Count > 3 ? info.Get<int>(3): 0;
        evt.prestige_type = "free_for_all";
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        // The Unity payload records the upgraded item as a mount and carries only its id, level,
        // prestige and balances.
        uaEvt.mount_id = evt.item_id;
        uaEvt.mount_level = evt.item_level;
        uaEvt.current_prestige = evt.prestige;
        uaEvt.current_gems = evt.gem_balance;
        uaEvt.current_gold = evt.gold_balance;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.UA_UPGRADE, evt);
        MonoSingleton<UnityAnalyticsManager>.Get.UpgradeEvent(AnalyicEventTrigger.UA_UPGRADE, uaEvt);
    }

    private void ScreenChangeEvent(EventInfo info)
    {
        AnalyticObjects.screen_change screenEvent = new AnalyticObjects.screen_change();
        AnalyticObjects.ua_screen evt = new AnalyticObjects.ua_screen();

        // The screen comes from ScreenTracker's current value when the event arrives; the event
        // arguments are not read.
        screenEvent.screen_id = GA.Analytic.ScreenTracker.currentScreen;
        evt.screen_id = screenEvent.screen_id;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_SCREEN_CHANGE, screenEvent);
        MonoSingleton<UnityAnalyticsManager>.Get.ScreenEvent(AnalyicEventTrigger.UA_SCREEN, evt);
    }

    private void store_purchase_gameEvent(EventInfo info)
    {
        Debug.Log("Analytic event - store purchase in game currencies");
        AnalyticObjects.store_purchase_game evt = new AnalyticObjects.store_purchase_game();
        AnalyticObjects.ua_currencyflow gEvent = new AnalyticObjects.ua_currencyflow();

        // Argument 0, the bought StoreItemModel, and argument 1, the flow label, are read without
        // a count check, while the sink id in argument 2 is optional.
        StoreItemModel itemInfo = info.Get<StoreItemModel>(0);
        evt.flow = info.Get<string>(1);

        // The item value is cast to int and counted as gold or gems by comparing currency_type
        // with the enum name; e.g. a Gems item of value 120 gives 0 gold and 120 gems.
        evt.quantity_gold = (itemInfo.currency_type == CurrencyType.Gold.ToString()) ? (int)itemInfo.value : 0;
        evt.quantity_gems = (itemInfo.currency_type == CurrencyType.Gems.ToString()) ? (int)itemInfo.value : 0;
        evt.source = GA.Analytic.ScreenTracker.currentScreen;
        evt.player_level = 0;
        evt.sink_id = info.Count > 2 ? info.Get<string>(2) : string.Empty;
        evt.prestige_type = "free_for_all";
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        gEvent.quantity_gems = evt.quantity_gems;
        gEvent.quantity_gold = evt.quantity_gold;
        gEvent.source = evt.source;
        // The Unity currency flow is labeled earned whatever flow label argument 1 carries.
        gEvent.flow = "earned";
        gEvent.current_gold = evt.gold_balance;
        gEvent.current_gems = evt.gem_balance;
        gEvent.current_prestige = evt.prestige;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.EVENT_PURCHASE_GAME, evt);
        MonoSingleton<UnityAnalyticsManager>.Get.CurrencyflowEvent(AnalyicEventTrigger.UA_CURRENCY_FLOW, gEvent);
    }

    private void store_purchase_cashEvent(EventInfo info)
    {
        Debug.Log("Analytic event - RealCash");

        AnalyticObjects.store_purchase_cash evt = new AnalyticObjects.store_purchase_cash();
        AnalyticObjects.ua_currencyflow gEvent = new AnalyticObjects.ua_currencyflow();

        StoreItemModel itemInfo = info.Get<StoreItemModel>(0);

        evt.package_id = itemInfo.id;
        // The whole item value is reported as gems bought through IAP; gold is 0 in this flow.
        evt.quantity = (int)itemInfo.value;
        evt.prestige_type = "free_for_all";
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);

        gEvent.quantity_gems = evt.quantity;
        gEvent.quantity_gold = 0;
        gEvent.flow = "bought";
        gEvent.source = "IAP";
        gEvent.current_prestige = evt.prestige;
        gEvent.current_gems = evt.gem_balance;
        gEvent.current_gold = evt.gold_balance;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.EVENT_PURCHASE_CASH, evt);
        MonoSingleton<UnityAnalyticsManager>.Get.CurrencyflowEvent(AnalyicEventTrigger.UA_CURRENCY_FLOW, gEvent);
    }

    private class MountStatContainer
    {
        public List<string> mounts = new List<string>();
    }


    private void MatchEndEvent(EventInfo info)
    {
        Debug.Log("Analytic event - match_end ");
        string json = info.Get<string>(0);
        // Every space and newline is stripped before parsing, including any inside string values.
        string rawData = json.Replace(" ", string.Empty).Replace("\n", string.Empty);
        Debug.Log("End Match JSON json : " + rawData);
        // The same text is parsed twice: once into the raw match data whose lists are reshaped
        // below, and once into the submission that is sent; JsonUtility fills only fields whose
        // names match the JSON.
        AnalyticObjects.MatchEndPhoton matchEndPhotonData = JsonUtility.FromJson<AnalyticObjects.MatchEndPhoton>(rawData);
        AnalyticObjects.MatchEndSubmission submission = JsonUtility.FromJson<AnalyticObjects.MatchEndSubmission>(rawData);

        // The stripped JSON is also handed to UnityAnalyticsJsonParser.
        MonoSingleton<UnityAnalyticsJsonParser>.Get.parseJson(rawData);
        // player_stats is flattened by serializing it back to JSON and removing quotes and braces,
        // e.g. {"kills":3,"deaths":1} becomes kills:3,deaths:1.
        submission.player_stats = JsonUtility.ToJson(matchEndPhotonData.player_stats).Replace("\"", string.Empty).
            Replace("{", string.Empty).
            Replace("}", string.Empty);

        // Elements are joined with no separator and the joined text's last comma is removed; for
        // elements a, and b, this yields a,b.
        submission.mount_stats = string.Concat(matchEndPhotonData.mount_stats);
        if(submission.mount_stats.LastIndexOf(",") >= 0)
        {
            submission.mount_stats = submission.mount_stats.Remove(submission.mount_stats.LastIndexOf(","));
        }

        submission.mount_instance_use = string.Concat(matchEndPhotonData.mount_instance_use);
        if(submission.mount_instance_use.LastIndexOf(",") >= 0)
        {
            submission.mount_instance_use = submission.mount_instance_use.Remove(submission.mount_instance_use.LastIndexOf(","));
        }

        // The kill list is joined the same way.
        submission.total_kill_list = string.Concat(matchEndPhotonData.total_kill_list);
        if(matchEndPhotonData.total_kill_list.Length > 0)
        {
            submission.total_kill_list = submission.total_kill_list.Remove(submission.total_kill_list.LastIndexOf(","));
        }

        // When PlayerCloud has no mounts dictionary, number_of_mounts keeps whatever the JSON set.
        if (PlayerCloud.GetMountsDictionary() != null)
        {
            submission.number_of_mounts = PlayerCloud.GetMountsDictionary().Count;
        }

        // searchTime is the value MatchSearchEnd stored; it is written to both objects, but only
        // the submission is sent.
        matchEndPhotonData.searchTime = PlayerPrefs.GetFloat("match_search_found");
        submission.searchTime = PlayerPrefs.GetFloat("match_search_found");
        submission.ping = lastPing;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(AnalyicEventTrigger.EVENT_MATCH_END, submission);
    }


    private void MatchBeginEvent(EventInfo info)
    {
        Debug.Log("Analytic event -  ");
        AnalyticObjects.match_begin evt = new AnalyticObjects.match_begin();

        // Arguments 0 to 2 are required and turned into text: match type, match id and arena id.
        evt.match_type = info.Get(0).ToString();
        evt.match_id = info.Get(1).ToString();
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;
        evt.arena_id = info.Get(2).ToString();

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_MATCH_BEGIN, evt);
    }

    private void ProfileEvent(EventInfo info)
    {
        Debug.Log("Analytic event -  ");
        AnalyticObjects.profile evt = new AnalyticObjects.profile();

        // Gender is encoded as 0 for exactly "female" and 1 for any other value.
        evt.player_gender = PlayerCloud.GetAvatar().gender == "female" ? 0 : 1;
        evt.player_name = PlayerCloud.GetInfo().name;
        evt.player_skincolor = PlayerCloud.GetAvatar().skinColour;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_PROFILE, evt);
    }

    private void InstallEvent(EventInfo info)
    {
        Debug.Log("Install event analytic");
        // The install payload is sent with no fields set here.
        AnalyticObjects.install evt = new AnalyticObjects.install();

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_INSTALL, evt);
    }

    private void LoginEvent(EventInfo info)
    {
        String playerid = PlayerCloud.GetPlayerID();
        // Each analytics system is initialized with the player ID before session_start is sent
        // through them.
        MonoSingleton<GameManager>.Get.analyticManager.Init(playerid);
        AnalyticObjects.session_start evt = new AnalyticObjects.session_start();
        Dictionary<string, object> mountDict = PlayerCloud.GetMountsDictionary();
        // Mount ids are copied out of the dictionary keys and joined with commas, e.g. keys a and
        // b give a,b.
        string[] mountKeyArray = new string[mountDict.Count];
        mountDict.Keys.CopyTo(mountKeyArray, 0);

        evt.version = Application.version;
        evt.number_of_mounts = mountDict.Count;
        evt.gold_balance = PlayerCloud.GetCurrency(CurrencyType.Gold);
        evt.gem_balance = PlayerCloud.GetCurrency(CurrencyType.Gems);
        evt.mount_id = string.Join(",", mountKeyArray);
        // max_prestige is the free_for_all item's highest value, prestige its current value.
        evt.max_prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").highestValue;
        evt.prestige = PrestigeWalletModule.GetPrestigeItem("free_for_all").prestige;

        MonoSingleton<GameManager>.Get.analyticManager.SendAnalyticMessage(EVENT_SESSION_START, evt);
    }

}
