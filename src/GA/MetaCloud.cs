using System.Collections.Generic;
using System.Linq;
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
		/// The zero-based division whose prestige_arena_table threshold the prestige has reached.
		/// </summary>
		public static int GetPrestigeRank(string prestigeType, int prestige)
		{
			List<int> thresholds = gs_mdo.GetIntList("prestige_arena_table");
			int rank = 0;
			while (rank + 1 < thresholds.Count && prestige >= thresholds[rank + 1])
			{
				rank++;
			}
			return rank;
		}

		/// <summary>
		/// The prestige at which a zero-based division starts.
		/// </summary>
		public static float GetPrestigeLastAmount(int division)
		{
			return gs_mdo.GetIntList("prestige_arena_table")[division];
		}

		/// <summary>
		/// The prestige at which the division after it starts.
		/// </summary>
		public static float GetPrestigeNextAmount(int division)
		{
			return GetPrestigeLastAmount(division + 1);
		}

		/// <summary>
		/// The zero-based index of the last division.
		/// </summary>
		public static int GetMaxDivision()
		{
			return gs_mdo.GetIntList("prestige_arena_table").Count - 1;
		}

		/// <summary>
		/// The hours a chest of that tier takes to unlock.
		/// </summary>
		public static float getChestDefaultTimerHoursByTier(string chestTier)
		{
			return (float)gs_mdo.GetGSData("chest_timer_hours").GetFloat(chestTier);
		}

		/// <summary>
		/// The zero-based division at which the mount can be unlocked.
		/// </summary>
		public static int GetDivisionID(string mountType)
		{
			return (int)gs_mdo.GetGSData("mount_divisions").GetInt(mountType);
		}

		/// <summary>
		/// The cards needed to go from a level to the next: mount_cards_table[level].
		/// </summary>
		public static int MountCardsToLevelUp(int level)
		{
			return gs_mdo.GetIntList("mount_cards_table")[level];
		}

		/// <summary>
		/// The cards needed to reach a level from level 0.
		/// </summary>
		public static int GetMountTotalXPAtLevel(int level)
		{
			return gs_mdo.GetIntList("mount_cards_table").Take(level).Sum();
		}

		public static int GetMountGoldToLevelUp(int level)
		{
			return gs_mdo.GetIntList("mount_gold_table")[level];
		}

		public static MountData getMountByName(string name)
		{
			return gs_mdo.GetGSDataList("mounts").ConvertAll(mount => JsonUtility.FromJson<MountData>(mount.JSON)).Find(mount => mount.name == name);
		}

		public static SkillData getSkillByID(int id)
		{
			return gs_mdo.GetGSDataList("skills").ConvertAll(skill => JsonUtility.FromJson<SkillData>(skill.JSON)).Find(skill => skill.id == id);
		}

		public static MountModuleInfo GetMountModuleInfo()
		{
			return JsonUtility.FromJson<MountModuleInfo>(gs_mdo.GetGSData("mount_module").JSON);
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
