/*
 * Serializable record that pairs a list of league reward items with one reward range.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;


[Serializable]
public class LeagueReward
{
    public List<LeagueRewardItem> reward;
    public LeagueRewardRange rewardRange;
}
