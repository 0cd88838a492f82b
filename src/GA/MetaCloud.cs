using GameSparks.Core;
using UnityEngine;

namespace GA
{
	/// <summary>
	/// The game's meta data (tables of mounts, chests, prestige ...), sent by the server at login.
	/// Every getter reads gs_mdo.
	/// </summary>
	public static class MetaCloud
	{
		public const string CHEST_TIER = "chest_tier";

		public static GSData gs_mdo;
		public static ChestTierInfo chestTierInfo;

		public static void ImportMetaData(GSData metaData)
		{
			gs_mdo = metaData;
		}

		/// <summary>
		/// Keeps the chest tiers given, or reads them again from the meta data when given none.
		/// </summary>
		public static void UpdateChestTier(ChestTierInfo tierInfo)
		{
			chestTierInfo = tierInfo ?? JsonUtility.FromJson<ChestTierInfo>(gs_mdo.GetGSData(CHEST_TIER).JSON);
		}
	}
}
