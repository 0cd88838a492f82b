using System;

namespace GA.PopupChestUnlock
{
	/// <summary>
	/// One reward of a chest: a currency ("Currency", itemId Gold or Gems) or mount cards
	/// ("MountXP", itemId the mount).
	/// </summary>
	[Serializable]
	public class ChestRewardItem
	{
		public string category;
		public string itemId;
		public int amount;
	}
}
