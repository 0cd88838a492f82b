/*
 * Keeps one PrestigeItem per prestige type. ImportWallet handles both the login bundle and the
 * push: it overwrites the types present in the data and leaves all other types as they were.
 */
using System.Collections.Generic;
using GameSparks.Core;

namespace GA.Modules.Prestige
{
	/// <summary>
	/// The player's prestige by type ("free_for_all" ...), from the player bundle and from the
	/// data_update_prestigewallet push.
	/// </summary>
	public static class PrestigeWalletModule
	{
		private static Dictionary<string, PrestigeItem> wallet = new Dictionary<string, PrestigeItem>();

		public static PrestigeItem GetPrestigeItem(string prestigeType)
		{
			// Throws KeyNotFoundException for a type that was never imported.
			return wallet[prestigeType];
		}

		public static void ImportWallet(GSData prestigeWallet)
		{
			// MiniJSON supplies the type names, and each entry is turned back into JSON to fill a
			// PrestigeItem.
			Dictionary<string, object> types = MiniJSON.Json.Deserialize(prestigeWallet.JSON) as Dictionary<string, object>;
			foreach (string prestigeType in types.Keys)
			{
				wallet[prestigeType] = CloudTools.GetObject<PrestigeItem>((Dictionary<string, object>)types[prestigeType]);
			}
		}

		public static void DataUpdate(string eventId, GSData data)
		{
			if (eventId == GameSparksListener.DATA_UPDATE_PRESTIGEWALLET)
			{
				ImportWallet(data);
			}
		}
	}
}
