using System;
using GA;

/// <summary>
/// One of the player's battle chests. openDateTime is when its unlock timer ends, in milliseconds
/// since 1970 (UTC), or -1 while no timer runs.
/// </summary>
[Serializable]
public class BattleChestItem
{
	public string chestTier;
	public bool isOpened;
	public long openDateTime = -1;

	public TimeSpan GetTimeRemaining()
	{
		long left = openDateTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		return TimeSpan.FromSeconds(Math.Ceiling(Math.Max(0, left) / 1000.0));
	}

	/// <summary>
	/// Opening now costs one gem per started 15 minutes left, or four gems per hour of the tier's
	/// timer while no timer runs.
	/// </summary>
	public int GetGemCostRemaining()
	{
		if (openDateTime == -1)
		{
			return (int)Math.Ceiling(MetaCloud.getChestDefaultTimerHoursByTier(chestTier) * 4.0);
		}
		return (int)Math.Ceiling(GetTimeRemaining().TotalMinutes / 15);
	}
}
