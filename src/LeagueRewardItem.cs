using System;

/// <summary>
/// One reward of a league tier. LeagueReward names it; nothing reads its contents yet.
/// </summary>
[Serializable]
public class LeagueRewardItem
{
}
