using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GA.Db;
using GA.Modules.Prestige;
using Prirofen.Gamesparks.Modules.Bulletin;
using Prirofen.Gamesparks.Modules.Inventory;
using Prirofen.Social.Platform;
using UnityEngine;

namespace GA
{
	/// <summary>
	/// The player's data. ImportEntirePackage reads the player bundle that the server sends at
	/// login and hands each part to what keeps it; before that GetInfo and GetInfoDict answer
	/// null.
	/// </summary>
	public class PlayerCloud
	{
		private static string playerID;
		private static Dictionary<string, object> infoDict;
		private static PlayerInfoItem info;
		private static PlayerAvatarItem avatar;
		private static Dictionary<string, object> walletDict;
		private static Dictionary<string, object> mountsDict;
		private static Dictionary<string, MountItem> mountItems;
		private static List<object> battleChests;

		/// <summary>
		/// Every mount's stats at the player's level.
		/// </summary>
		public static List<MountLevelData> mdo = new List<MountLevelData>();

		public void ImportEntirePackage(LogEventResponse response)
		{
			GSData bundle = response.ScriptData.GetGSData(GSGANet.EVENT_RESP_KEY_BUNDLE);
			Dictionary<string, object> parts = MiniJSON.Json.Deserialize(bundle.JSON) as Dictionary<string, object>;

			playerID = bundle.GetString("player_id");
			infoDict = parts["info"] as Dictionary<string, object>;
			info = JsonUtility.FromJson<PlayerInfoItem>(bundle.GetGSData("info").JSON);
			avatar = JsonUtility.FromJson<PlayerAvatarItem>(bundle.GetGSData("avatar").JSON);
			walletDict = parts["wallet"] as Dictionary<string, object>;
			mountsDict = parts["mounts"] as Dictionary<string, object>;
			mountItems = new Dictionary<string, MountItem>();
			foreach (string mountType in mountsDict.Keys)
			{
				mountItems[mountType] = CloudTools.GetObject<MountItem>((Dictionary<string, object>)mountsDict[mountType]);
			}
			battleChests = parts["battle_chests"] as List<object>;

			PrestigeWalletModule.ImportWallet(bundle.GetGSData("prestige_wallet"));
			ConsumableModule.ImportInventory(bundle.GetGSData("battle_consumables"));
			NewTagger.ImportTags(parts["new_tags"] as Dictionary<string, object>);
			SocialManager.inviteDocument = JsonUtility.FromJson<SocialManager.InviteDocument>(bundle.GetGSData("invite").JSON);
			BulletinModule.ImportPosts(bundle.GetGSDataList("bulletin_posts"));
		}

		public static string GetPlayerID()
		{
			return playerID;
		}

		public static PlayerInfoItem GetInfo()
		{
			return info;
		}

		public static Dictionary<string, object> GetInfoDict()
		{
			return infoDict;
		}

		/// <summary>
		/// The player's chest slots, each a dictionary of BattleChestItem's fields.
		/// </summary>
		public static List<object> GetBattleChestArray()
		{
			return battleChests;
		}

		public static PlayerAvatarItem GetAvatar()
		{
			return avatar;
		}

		/// <summary>
		/// The wallet's keys are the currency names in lower case: "gold", "gems".
		/// </summary>
		public static int GetCurrency(string currency)
		{
			return Convert.ToInt32(walletDict[currency.ToLower()]);
		}

		public static int GetCurrency(CurrencyType currency)
		{
			return GetCurrency(currency.ToString());
		}

		/// <summary>
		/// The wallet itself: a change written into it is the player's new balance.
		/// </summary>
		public static Dictionary<string, object> GetWalletDict()
		{
			return walletDict;
		}

		public static CurrencyWalletItem CurrencyWallet
		{
			get
			{
				CurrencyWalletItem wallet = new CurrencyWalletItem();
				wallet.gold = GetCurrency(CurrencyType.Gold);
				return wallet;
			}
		}

		/// <summary>
		/// The zero-based division the player's prestige of that type has reached.
		/// </summary>
		public static int GetPrestigeCurrentRank(string prestigeType)
		{
			return MetaCloud.GetPrestigeRank(prestigeType, PrestigeWalletModule.GetPrestigeItem(prestigeType).prestige);
		}

		/// <summary>
		/// The owned mounts, by mount type name.
		/// </summary>
		public static Dictionary<string, object> GetMountsDictionary()
		{
			return mountsDict;
		}

		/// <summary>
		/// Null when the player does not own the mount.
		/// </summary>
		public static MountItem GetMountItem(string mountType)
		{
			return mountItems.ContainsKey(mountType) ? mountItems[mountType] : null;
		}

		public static MountItem GetMountItem(MountType mountType)
		{
			return GetMountItem(mountType.ToString());
		}

		/// <summary>
		/// Replaces the mount, as the server sent it after a change.
		/// </summary>
		public static void SetMountItem(GSData mount)
		{
			MountItem item = JsonUtility.FromJson<MountItem>(mount.JSON);
			mountItems[item.type] = item;
			mountsDict[item.type] = MiniJSON.Json.Deserialize(mount.JSON);
		}

		public static MountLevelData getMountLevelData(string mountType)
		{
			return mdo.Find(x => x.name == mountType);
		}

		public static void SetMountLevelItem(MountLevelData levelData)
		{
			mdo[mdo.FindIndex(x => x.name == levelData.name)] = levelData;
		}

		/// <summary>
		/// mdo is replaced only by an answer without errors; the callback gets every answer.
		/// </summary>
		public static void UpdatePlayerMountLevelData(Action<LogEventResponse> callback)
		{
			new LogEventRequest()
				.SetEventKey(GSGANet.EVENT_RETRIEVE_MOUNT_LEVEL_DATA)
				.SetDurable(true)
				.Send((response) =>
				{
					if (!response.HasErrors)
					{
						mdo = new List<MountLevelData>();
						foreach (GSData mount in response.ScriptData.GetGSDataList(GSGANet.EVENT_RESP_KEY_MOUNT_LEVEL_DATA))
						{
							mdo.Add(JsonUtility.FromJson<MountLevelData>(mount.JSON));
						}
					}
					callback(response);
				});
		}
	}
}
