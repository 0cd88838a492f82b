using System;

/// <summary>
/// The ranks a league reward is for. LeagueReward names it; nothing reads its contents yet.
/// </summary>
[Serializable]
public class LeagueRewardRange
{
}
