/*
 * Turns one match-end JSON report into six Unity Analytics custom events and hands each one to
 * UnityAnalyticsManager. parseJson reads the report with SimpleJSON and maps sub-objects through
 * JsonUtility. It tallies per-mount counters in nine-slot arrays indexed by mount id minus one,
 * then calls helpers that fill the ua_match_end objects and send them. The battle time reaches
 * event 1 separately, through the two timer methods. Start must run first because it creates the
 * arrays, the dictionary and the event objects, and since none of them is reset elsewhere,
 * repeated parseJson calls on one instance add to the previous report's values.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;

public class UnityAnalyticsJsonParser : MonoSingleton<UnityAnalyticsJsonParser>
{

    private AnalyticObjects.MatchEndMountResults[] matchEndMountResultsobjs;
    private AnalyticObjects.MountInstanceUse[] mountInstanceUseObjs;
    private AnalyticObjects.MatchEndPlayerStats matchEndPlayerStats;

    /// <summary>
    /// Event names passed to UnityAnalyticsManager; each number matches the ua_match_endN object
    /// sent under it.
    /// </summary>
    public const string UA_MATCH_END1 = "match_end1";
    public const string UA_MATCH_END2 = "match_end2";
    public const string UA_MATCH_END3 = "match_end3";
    public const string UA_MATCH_END4 = "match_end4";
    public const string UA_MATCH_END5 = "match_end5";
    public const string UA_MATCH_END6 = "match_end6";


    /// <summary>
    /// Maps a mount id to the equipped potion of that mount's first instance in the report; the
    /// key's presence also marks the mount as already seen, which chooses between the first-use and
    /// repeat branches in parseJson.
    /// </summary>
    private Dictionary<int, int> mountItemPair;
    private Dictionary<int, int> mountFreq;
    /// <summary>
    /// Best per-mount kill count found in mount_stats; it starts at -1 so a mount with 0 kills can
    /// still win, and it is only set in its declaration, so it carries over between parseJson
    /// calls.
    /// </summary>
    private int mostKills = -1;
    /// <summary>
    /// Per mount, at index id - 1: number of instances, summed potion uses, instances whose
    /// end_time reads "0", and (killStreak) the largest kill_list of a single instance.
    /// </summary>
    private int[] mountsUsage;
    private int[] itemUsage;
    private int[] mountDeaths;
    /// <summary>
    /// Indexed by the order in which each mount is first used, not by mount id.
    /// </summary>
    private int[] mountSeq;
    private int[] killStreak;
    /// <summary>
    /// Count of distinct mounts seen so far, and so the next free slot in mountSeq.
    /// </summary>
    private int numOfMounts;
    private int max_kills;
    private int max_kills_mount;
    private int potion;
    private string maxKillsMountItem;

    //for matchEnd
    private AnalyticObjects.ua_match_end1 ua_obj1;
    private AnalyticObjects.ua_match_end2 ua_obj2;
    private AnalyticObjects.ua_match_end3 ua_obj3;
    private AnalyticObjects.ua_match_end4 ua_obj4;
    private AnalyticObjects.ua_match_end5 ua_obj5;
    private AnalyticObjects.ua_match_end6 ua_obj6;

    /// <summary>
    /// Set by callers; only the difference between the two values is used.
    /// </summary>
    float timeButtonPressed { get; set; }
    float timeBattleStarted { get; set; }


    // Use this for initialization
    void Start()
    {
        //initiliaze
        numOfMounts = 0;
        // Until Start runs these fields are null, so parseJson and StartTimerWhenBattleStarted
        // would throw NullReferenceException.
        mountItemPair = new Dictionary<int, int>();
        mountFreq = new Dictionary<int, int>();

        //matchEnd
        mountsUsage = new int[9];
        // Nine slots each, so mount ids must lie in 1 to 9; any other id makes parseJson throw
        // IndexOutOfRangeException.
        itemUsage = new int[9];
        mountDeaths = new int[9];
        mountSeq = new int[9];
        killStreak = new int[9];

        // One reusable object per event, filled field by field and never recreated, so a field not
        // written for a later report keeps its old value.
        ua_obj1 = new AnalyticObjects.ua_match_end1();
        ua_obj2 = new AnalyticObjects.ua_match_end2();
        ua_obj3 = new AnalyticObjects.ua_match_end3();
        ua_obj4 = new AnalyticObjects.ua_match_end4();
        ua_obj5 = new AnalyticObjects.ua_match_end5();
        ua_obj6 = new AnalyticObjects.ua_match_end6();
    }

    /// <summary>
    /// Must be called before StartTimerWhenBattleStarted, or the difference is taken from 0.
    /// </summary>
    public void StartTimerWhenButtonPressed(float time)
    {
        timeButtonPressed = time;
    }

    public void StartTimerWhenBattleStarted( float time)
    {
        timeBattleStarted = time;
        // The difference is truncated toward zero: pressed at 4.7 and started at 12.0 gives 7.3,
        // stored as 7. It waits in ua_obj1 until calculateDeaths sends event 1.
        ua_obj1.time_for_battle = (int)(timeBattleStarted - timeButtonPressed);
    }

    /// <summary>
    /// Expects a root object with player_stats, mount_instance_use and mount_stats, plus the
    /// top-level fields MatchEndPhoton reads. Events go out in the order 4, 2, 5, 3, 1, 6.
    /// </summary>
    public void parseJson(string json)
    {
        var matchEnd = JSON.Parse(json);
     
        JSONNode innerData = matchEnd["player_stats"];

        // player_stats is turned back into text so JsonUtility can map it onto
        // MatchEndPlayerStats; the full report is mapped again for the top-level MatchEndPhoton
        // fields.
        matchEndPlayerStats = JsonUtility.FromJson<AnalyticObjects.MatchEndPlayerStats>(innerData.ToString());

        AnalyticObjects.MatchEndPhoton matchEndPhoton = JsonUtility.FromJson<AnalyticObjects.MatchEndPhoton>(json);

        //Ua match end1
        ua_obj1.kills = matchEndPlayerStats.kills;
        ua_obj1.deaths = matchEndPlayerStats.death;
        ua_obj1.position = matchEndPhoton.position_acquired;

        // Number of mount instances; with 0 the loop is skipped and the arrays keep their previous
        // values.
        int count = matchEnd["mount_instance_use"].Count;


        //ua end2 requirements
        ua_obj2.match_id = matchEndPhoton.match_id;
        //ua end3 requirements
        ua_obj3.match_id = matchEndPhoton.match_id;
        //ua end4 requirements
        ua_obj4.match_id = matchEndPhoton.match_id;
        //ua end5 requirements
        ua_obj5.match_id = matchEndPhoton.match_id;
        //ua end6 requirements
        ua_obj6.match_id = matchEndPhoton.match_id;
        // Event 4 is sent before the instance loop, since the levels come from one comma list; its
        // match_id was set just above.
        sendForMatchEnd4(matchEndPhoton.mount_level);
        Debug.Log("num of mounts: " + count);


        // Each element is one use of a mount. The first instance of an id records its potion,
        // fills its event 2 slot and appends it to mountSeq; later ones only add to the counters.
        // Example: instances of mounts 2, 2, 5 with 1, 0, 2 potion uses give mountsUsage[1] = 2,
        // itemUsage[1] = 1, mountsUsage[4] = 1, itemUsage[4] = 2.
        for (int  i = 0;  i < count;  i++)
        {
            JSONNode instance = matchEnd["mount_instance_use"][i];

            JSONNode deathTime = matchEnd["mount_instance_use"][i]["end_time"];

            // Kills in this single instance, compared below against the mount's best instance so
            // far.
            int instanceKills = matchEnd["mount_instance_use"][i]["kill_list"].Count;

            AnalyticObjects.MountInstanceUse instanceUse = JsonUtility.FromJson<AnalyticObjects.MountInstanceUse>(instance.ToString());

            int item;
            // Only tests whether the mount was seen; item is not read afterwards.
            if (mountItemPair.TryGetValue(instanceUse.mount_index_id, out item))
            {
                mountsUsage[instanceUse.mount_index_id - 1]++;   //for ua end 3 for mount usage
                itemUsage[instanceUse.mount_index_id - 1] += instanceUse.equipped_potion_use_count; //for ua end 5 for potion use count
                if (instanceKills > killStreak[instanceUse.mount_index_id - 1]) //for ua end 1 mount streak
                {
                    killStreak[instanceUse.mount_index_id - 1] = instanceKills;
                }
            }
            else
            {   //mounts usage
                mountsUsage[instanceUse.mount_index_id - 1] = 1;       //for ua end 3 for mount usage
                itemUsage[instanceUse.mount_index_id - 1] = instanceUse.equipped_potion_use_count; //for ua end 5  for potion use count

                // Add follows a failed TryGetValue, so the key cannot already exist.
                mountItemPair.Add(instanceUse.mount_index_id, instanceUse.equipped_potion);

                // Only a mount's first instance fills its event 2 slot, so the potion reported is
                // the one from that instance.
                SendForMatchEnd2(instanceUse.mount_index_id, instanceUse.equipped_potion);
                // Keyed by the order of first use. Instances of mounts 2, 2, 5 leave {2, 5, 0, 0,
                // ...}.
                mountSeq[numOfMounts] = instanceUse.mount_index_id;
                numOfMounts++;

                if (instanceKills > killStreak[instanceUse.mount_index_id - 1]) //for ua end 1  mount streak
                {
                    killStreak[instanceUse.mount_index_id - 1] = instanceKills;
                }
            }

            // The JSONNode is compared as a string: an end_time of exactly "0" adds a death to the
            // mount, and any other text does not.
            if (string.Compare(deathTime, "0") == 0) //for ua end 1 so that  mount with max deaths be counted
            {
                mountDeaths[instanceUse.mount_index_id - 1] += 1;
            }
        }
        // Sent after the loop, once every first use has filled its slot.
        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent2(UA_MATCH_END2, ua_obj2);
        // calculateKills only writes ua_obj1; it runs before calculateDeaths because
        // calculateDeaths is what sends event 1.
        calculateKills(killStreak);
        SendForMatchEnd5(itemUsage);
        sendForMatchEnd3(mountsUsage);
        calculateDeaths(mountDeaths);
        mountSequence(mountSeq, numOfMounts);

        // Picks the mount with the most kills from mount_stats. Strict > keeps the earlier entry
        // on a tie, and a mount missing from mountItemPair is reported with potion 0, as in "4:0".
        for (int  i = 0;  i < matchEnd["mount_stats"].Count;  i++)
        {
            JSONNode stats = matchEnd["mount_stats"][i];

            AnalyticObjects.MatchEndMountResults mountResult = JsonUtility.FromJson<AnalyticObjects.MatchEndMountResults>(stats.ToString());

            int kills = mountResult.kills;
            int item;
            if (mountItemPair.TryGetValue(mountResult.mount_id, out item))
            {

            }
            else
            {
                item = 0;
            }

            if (kills > mostKills)
            {
                mostKills = kills;

                max_kills = mountResult.kills;
                max_kills_mount = mountResult.mount_id;
                maxKillsMountItem = max_kills_mount.ToString() + ":" + item.ToString();
            }

        }
        ua_obj1.max_kills = max_kills;
        ua_obj1.max_kills_mount = maxKillsMountItem;
    }

    /// <summary>
    /// Copies mountSeq slot by slot and sends event 6: {2, 5, 0, ...} gives mount1_used = 2,
    /// mount2_used = 5 and the rest 0.
    /// </summary>
    private void mountSequence(int[] arr, int size)
    {
        for (int i = 0; i < 9; i++)
        {
            // i + 1 turns the zero-based slot into the one-based field number.
            switch (i+1)
            {
                case 1:
                    ua_obj6.mount1_used = arr[i];
                    break;
                case 2:
                    ua_obj6.mount2_used = arr[i];
                    break;
                case 3:
                    ua_obj6.mount3_used = arr[i];
                    break;
                case 4:
                    ua_obj6.mount4_used = arr[i];
                    break;
                case 5:
                    ua_obj6.mount5_used = arr[i];
                    break;
                case 6:
                    ua_obj6.mount6_used = arr[i];
                    break;
                case 7:
                    ua_obj6.mount7_used = arr[i];
                    break;
                case 8:
                    ua_obj6.mount8_used = arr[i];
                    break;
                case 9:
                    ua_obj6.mount9_used = arr[i];
                    break;
            }
        }

        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent6(UA_MATCH_END6, ua_obj6);
    }

    /// <summary>
    /// Picks the mount whose best single instance had the most kills. Strict &gt; over ids 1 to 9
    /// gives ties to the lowest id, and because most starts at -1 an all-zero array still picks
    /// mount 1 with 0. Example: {0, 3, 3, 0, ...} with mount 2 holding potion 6 gives 3 and "2:6".
    /// </summary>
    private void calculateKills(int[] arr)
    {
        int most = -1;
        int killsMount = 0;
        string kill_item = string.Empty;

        for (int i = 0; i < 9; i++)
        {
            int item;
            // Potion from the mount's first instance, or 0 when the mount was not used.
            if (mountItemPair.TryGetValue((i + 1), out item))
            {

            }
            else
            {
                item = 0;
            }
            if (arr[i] > most)
            {
                most = arr[i];
                killsMount = (i + 1);

                kill_item = killsMount.ToString() + ":" + item.ToString(); 
            }
        }
        Debug.Log(string.Format("max kills death {0} is {1}", killsMount, most));
        ua_obj1.max_kills = most;
        ua_obj1.max_kills_mount = kill_item;
    }

    /// <summary>
    /// Same scan as calculateKills over death counts. It then sends event 1, which by now holds
    /// kills, deaths, position, battle time and the max-kill values.
    /// </summary>
    private void calculateDeaths(int[] arr)
    {
        int most = -1;  //for UA_MATCH_END 1  ua event
        int deathsMount = 0;

        string death_item = string.Empty;


        for (int i = 0; i < 9; i++)
        {
            int item;
            if (mountItemPair.TryGetValue((i + 1), out item))
            {

            }
            else
            {
                item = 0;
            }
            if (arr[i] > most)
            {
                most = arr[i];
                deathsMount = (i + 1);
                death_item = deathsMount.ToString() + ":" + item.ToString();
            }
        }
        ua_obj1.max_deaths = most;
        ua_obj1.max_deaths_mount = death_item;
        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent1(UA_MATCH_END1, ua_obj1);
    }

    /// <summary>
    /// Copies summed potion uses into event 5 and sends it; slot i holds mount i + 1.
    /// </summary>
    private void SendForMatchEnd5(int[] freq)
    {
        for (int i = 0; i < 9; i++)
        {
            switch (i + 1)
            {
                case 1:
                    ua_obj5.item_use_mount1 = freq[i];
                    break;
                case 2:
                    ua_obj5.item_use_mount2 = freq[i];
                    break;
                case 3:
                    ua_obj5.item_use_mount3 = freq[i];
                    break;
                case 4:
                    ua_obj5.item_use_mount4 = freq[i];
                    break;
                case 5:
                    ua_obj5.item_use_mount5 = freq[i];
                    break;
                case 6:
                    ua_obj5.item_use_mount6 = freq[i];
                    break;
                case 7:
                    ua_obj5.item_use_mount7 = freq[i];
                    break;
                case 8:
                    ua_obj5.item_use_mount8 = freq[i];
                    break;
                case 9:
                    ua_obj5.item_use_mount9 = freq[i];
                    break;
            }
        }

        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent5(UA_MATCH_END5, ua_obj5);
    }

    /// <summary>
    /// Writes "mount:potion" into the field for that mount, e.g. mount 3 with potion 7 gives
    /// mount_item_3 = "3:7". An id outside 1 to 9 matches no case and changes nothing. Nothing is
    /// sent here.
    /// </summary>
    private void SendForMatchEnd2(int mount_id, int potion_id)
    {
        switch (mount_id)
        {
            case 1:
                ua_obj2.mount_item_1 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 2:
                ua_obj2.mount_item_2 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 3:
                ua_obj2.mount_item_3 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 4:
                ua_obj2.mount_item_4 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 5:
                ua_obj2.mount_item_5 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 6:
                ua_obj2.mount_item_6 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 7:
                ua_obj2.mount_item_7 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 8:
                ua_obj2.mount_item_8 = string.Format("{0}:{1}", mount_id, potion_id);
                break;
            case 9:
                ua_obj2.mount_item_9 = string.Format("{0}:{1}", mount_id, potion_id);

                break;
        }
    }


    /// <summary>
    /// Reads levels in mount order: "3,5,1" gives 3, 5, 1 for mounts 1 to 3 and 0 for mounts 4 to
    /// 9, and pieces past the ninth are ignored. Each piece must pass int.Parse, which throws on
    /// anything else, including the single empty piece that an empty string splits into.
    /// </summary>
    private void sendForMatchEnd4(string level)
    {
        string[] splitArray = level.Split(',');

        ua_obj4.mount_level_1 = splitArray.Length >= 1 ? int.Parse(splitArray[0]) : 0;
        ua_obj4.mount_level_2 = splitArray.Length >= 2 ? int.Parse(splitArray[1]) : 0;
        ua_obj4.mount_level_3 = splitArray.Length >= 3 ? int.Parse(splitArray[2]) : 0;
        ua_obj4.mount_level_4 = splitArray.Length >= 4 ? int.Parse(splitArray[3]) : 0;
        ua_obj4.mount_level_5 = splitArray.Length >= 5 ? int.Parse(splitArray[4]) : 0;
        ua_obj4.mount_level_6 = splitArray.Length >= 6 ? int.Parse(splitArray[5]) : 0;
        ua_obj4.mount_level_7 = splitArray.Length >= 7 ? int.Parse(splitArray[6]) : 0;
        ua_obj4.mount_level_8 = splitArray.Length >= 8 ? int.Parse(splitArray[7]) : 0;
        ua_obj4.mount_level_9 = splitArray.Length >= 9 ? int.Parse(splitArray[8]) : 0;

        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent4(UA_MATCH_END4, ua_obj4);
    }

    /// <summary>
    /// Copies each mount's instance count into event 3 and sends it; a mount with three instances
    /// in the report sends 3.
    /// </summary>
    private void sendForMatchEnd3(int[] freq)
    {
        for (int i = 0; i < 9; i++)
        {
            switch (i + 1)
            {
                case 1:
                    ua_obj3.mount_item_1_freq = freq[i];
                    break;
                case 2:
                    ua_obj3.mount_item_2_freq = freq[i];
                    break;
                case 3:
                    ua_obj3.mount_item_3_freq = freq[i];
                    break;
                case 4:
                    ua_obj3.mount_item_4_freq = freq[i];
                    break;
                case 5:
                    ua_obj3.mount_item_5_freq = freq[i];
                    break;
                case 6:
                    ua_obj3.mount_item_6_freq = freq[i];
                    break;
                case 7:
                    ua_obj3.mount_item_7_freq = freq[i];
                    break;
                case 8:
                    ua_obj3.mount_item_8_freq = freq[i];
                    break;
                case 9:
                    ua_obj3.mount_item_9_freq = freq[i];
                    break;
            }
        }
        MonoSingleton<UnityAnalyticsManager>.Get.MatchEndEvent3(UA_MATCH_END3, ua_obj3);
    }

}
