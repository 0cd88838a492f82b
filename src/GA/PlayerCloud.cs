using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GA
{
	/// <summary>
	/// The player's data. ImportEntirePackage reads the player bundle that the server sends at
	/// login and hands each part to what keeps it; before that the getters answer null.
	/// </summary>
	public class PlayerCloud
	{
		private static string playerID;
		private static Dictionary<string, object> infoDict;
		private static PlayerInfoItem info;

		/// <summary>
		/// Every mount's stats at the player's level.
		/// </summary>
		public static List<MountLevelData> mdo = new List<MountLevelData>();

		public void ImportEntirePackage(LogEventResponse response)
		{
			GSData bundle = response.ScriptData.GetGSData(GSGANet.EVENT_RESP_KEY_BUNDLE);

			playerID = bundle.GetString("player_id");
			infoDict = MiniJSON.Json.Deserialize(bundle.GetGSData("info").JSON) as Dictionary<string, object>;
			info = JsonUtility.FromJson<PlayerInfoItem>(bundle.GetGSData("info").JSON);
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
