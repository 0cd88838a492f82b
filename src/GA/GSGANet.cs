/*
 * Connects GameSparks server replies to client-side notifications and settings.
 * ResponseVersionHandler is meant to run on every LogEventResponse: it clears the wait indicator,
 * forwards the meta and client version strings in the response's script data to
 * GameSparksMonitor's listeners, and then calls either the success or the fail callback. Start
 * registers the UPDATE_GLOBALSETTINGS listener, which rebuilds GlobalClientSettings from JSON and
 * hands the same object to GameManager. The string constants are the event keys, attribute names
 * and script-data keys these requests and responses use.
 */
using System;
using System.Diagnostics;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using GA;
using DoozyUI;
using GA.UI;

namespace GA {
	public class GSGANet : MonoSingleton <GSGANet>
	{

		/// <summary>
		/// Compared against the "status" entry of the response's script data; any other value, or
		/// no entry at all, is treated as a logic failure.
		/// </summary>
		public const string STATUS_SUCCESS = "SUCCESS";
		public const string STATUS_FAIL = "FAIL";

		public const string EVENT_UPDATE_USERDETAILS = "update_user_details";
		public const string EVENT_RETRIEVE_PLAYER_BUNDLE = "retrieve_player_bundle";
		public const string EVENT_RETRIEVE_META_DATA = "retrieve_meta_data";
		public const string EVENT_RETRIEVE_API_KEYS = "retrieve_api_keys";

		public const string EVENT_RETRIEVE_MOUNT_LEVEL_DATA = "retrieve_mount_level_data";
		public const string EVENT_RETRIEVE_MOUNT_INFO = "retrieve_mount_info";

		public const string EVENT_CONSUMABLE_BATTLE_EQUIP = "battle_consumable_equip";

		public const string EVENTATTR_NAME = "name";

		public const string EVENT_RESP_KEY_BUNDLE = "bundle";
		public const string EVENT_RESP_KEY_VERSION = "version";
		public const string EVENT_RESP_KEY_PRESTIGE_TABLE = "prestige_table";
		public const string EVENT_RESP_KEY_PRESTIGENAME_TABLE = "prestigename_table";
		public const string EVENT_RESP_KEY_ITEM_DATA = "itemdata";


		public const string EVENT_RESP_KEY_MOUNT_LEVEL_DATA = "mount_level_data";
		public const string EVENT_RESP_KEY_MOUNT_INFO = "mount_info";
		public const string EVENT_RESP_KEY_MOUNT_LEVEL_INFO = "mount_level_info";

		public const string RESP_VERSION_SERVER = "server_version";
		public const string RESP_VERSION_CLIENT = "client_version";
		public const string RESP_VERSION_META = "meta_version";


		public const string EVENT_WATCH_GEM_REWARD_AD = "watch_video_gem_reward_ad";

		public const string EVENT_OPEN_CHEST = "open_chest";

	
		public const string UPDATE_GLOBALSETTINGS = "update_globalsettings";

		[SerializeField]
		public GlobalClientSettings globalSettings;


		public static int DataRetreivalErrors {
			get;
			set;
		}
		void Start () {
			base.AddListener (UPDATE_GLOBALSETTINGS, UpdateGlobalSettings);
		}

		void UpdateGlobalSettings(EventInfo info)
		{
			// The first argument of the event must be the settings as a JSON string, which
			// JsonUtility maps field by field onto a new GlobalClientSettings.
			var globalSettingsJson = info.Get<string> (0);
			globalSettings = JsonUtility.FromJson<GlobalClientSettings> (globalSettingsJson);
			// GameManager receives the same instance, so later reads through either reference see
			// the same values until the next update replaces it.
			MonoSingleton<GameManager>.Get.globalSettings = globalSettings;
		}

		public static void Init () {
		}

		//gets triggered after every event call
		//use it to update server version

		public static void ResponseVersionHandler (LogEventResponse response, Action successCallback, Action failCallback = null) {
			// Posted before any check so the wait indicator is cleared on every path, including
			// transport errors.
			Notification.Post ("NET_WAIT", false);

			if (response.HasErrors) {
				UnityEngine.Debug.LogErrorFormat ("GameSparks Response Error: {0}", response.Errors.JSON);
				if (failCallback != null)
					failCallback ();
				return;
			}
			//update server versioning
			Notification.Post ("GAMESPARKS_VERSION_META", response.ScriptData.GetString (GSGANet.RESP_VERSION_META));
			Notification.Post ("GAMESPARKS_VERSION_CLIENT", response.ScriptData.GetString (GSGANet.RESP_VERSION_CLIENT));


			// Starting from FAIL means a reply with no "status" key runs the fail path.
			var statusResponse = STATUS_FAIL;
			if (response.ScriptData.ContainsKey ("status")) {
				statusResponse = response.ScriptData.GetString ("status");
			}

			// string.Equals is ordinal and case-sensitive, so a status of "success" in lower case
			// also counts as a failure.
			if (!statusResponse.Equals(GSGANet.STATUS_SUCCESS)) {
				UnityEngine.Debug.LogErrorFormat ("GameSparks Logic Error: {0}", response.ScriptData.GetString ("status"));
				if (failCallback != null)
					failCallback ();
				return;
			}
			// There is no null check here, so callers must always pass a success callback.
			successCallback ();
		}

	}

}
