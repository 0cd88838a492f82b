/*
 * Holds client tuning values such as chat limits, matchmaking size, recording delay and joystick
 * zones. The class is filled from a JSON string by JsonUtility in GSGANet.UpdateGlobalSettings and
 * is then shared with GameManager.
 */
using System;
using UnityEngine;

namespace GA {
	[Serializable]
	public class GlobalClientSettings
	{

		[Serializable]
		public class SocialPlatformSettings {
			/// <summary>
			/// JsonUtility does not serialize static fields, so this value keeps its initializer
			/// and is never set from the settings JSON.
			/// </summary>
			public static bool likeOurPage = false;
		}
			
		[Serializable]
		public class ChatSettings {
			public bool requireFacebookConnection = false;
			public bool allowRichText = false;
			public int devisionSendUnlock = 2;
			public int maxCharacters = 150;
		}

		[Serializable]
		public class MatchSettings {
			public int matchMakingRange = 150;
			public int playerRoomSize = 4;
		}

		[Serializable]
		public class EveryplaySettings {
			public float recordingDelay = 3.0f;
			public string matchRecordingEvent = "MATCH_BEGIN";
		}

		[Serializable]
		public class JoystickSettings {
			public float stickDeadZone = 0.1f;
			public float stickSpeedCurve = 1.0f;
			public float stickMaxZone = 20;
			public Vector2 screenBounds;
			public Vector2 centerPoint; 
		}

		/// <summary>
		/// These two are top-level keys in the settings JSON, next to the nested groups below.
		/// </summary>
		public int maxDataErrorCount = 3;
		public float netWaitLifeTime = 11.0f;

		public SocialPlatformSettings socialPlatform;
		public ChatSettings chat;
		public MatchSettings match;
		public EveryplaySettings everyplay;
		public JoystickSettings joystick;
	}
}
