using System.Collections.Generic;

namespace GA.PopupChestUnlock
{
	/// <summary>
	/// What the chest popup opens: the chest and its rewards.
	/// </summary>
	public class UnlockBundle
	{
		public string chest;
		public List<ChestRewardItem> rewards;

		public UnlockBundle(string chest, List<ChestRewardItem> rewards)
		{
			this.chest = chest;
			this.rewards = rewards;
		}
	}
}
