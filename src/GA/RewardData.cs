namespace GA
{
	/// <summary>
	/// What a match earned.
	/// </summary>
	public class RewardData
	{
		public string chestName;
		public int earnedGold;
		public bool isChestFull;
	}
}
