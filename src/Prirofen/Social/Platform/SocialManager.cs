using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GA.PopupChestUnlock;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Prirofen.Social.Platform
{
	/// <summary>
	/// The social platform (Facebook). SOCIAL_LOGIN_COMPLETE is posted once the platform is ready,
	/// one frame after Start, and the login flow waits for it. After login the friends are the
	/// platform's; the server pushes their status as FRIEND_STATUS, which statusListener hears.
	/// </summary>
	public class SocialManager : MonoSingleton<SocialManager>
	{
		public const string PLATFORM_FACEBOOK = "facebook";
		public const string FRIEND_STATUS = "social_friend_status";

		/// <summary>
		/// A reward for inviting friends: a chest's contents, once claimed redeemed.
		/// </summary>
		[Serializable]
		public class SocialReward
		{
			public bool redeemed;
			public List<ChestRewardItem> rewardList;
			public string rewardId;
		}

		/// <summary>
		/// The player's invites, from the player bundle: customJSON holds the reward tiers.
		/// </summary>
		[Serializable]
		public class InviteDocument
		{
			public string customJSON;
			public int friendCount;
			public List<SocialReward> rewards;
		}

		public static InviteDocument inviteDocument;
		public static Action<FriendInfo> statusListener;

		private bool connected = false;
		private List<FriendInfo> friends = new List<FriendInfo>();

		protected override void Start()
		{
			base.Start();
			StartCoroutine(InitPlatform());
		}

		private IEnumerator InitPlatform()
		{
			yield return null;
			Notification.Post("SOCIAL_LOGIN_COMPLETE");
		}

		/// <summary>
		/// Needs the player signed in to Facebook; the server connect follows with its token.
		/// </summary>
		public void Login(GSAccount.LoginResultCallback callback)
		{
			if (Facebook.Unity.AccessToken.CurrentAccessToken == null)
			{
				callback(false);
				return;
			}

			GSAccount.LoginFacebook(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, (success) =>
			{
				connected = success;
				friends = new List<FriendInfo>();
				foreach (KeyValuePair<string, string> friend in FB.Friends)
				{
					FriendInfo info = new FriendInfo();
					info.socialId = friend.Key;
					info.userName = friend.Value;
					info.displayName = friend.Value;
					friends.Add(info);
				}
				callback(success);
			});
		}

		public static List<FriendInfo> GetFriends()
		{
			return Get.friends;
		}

		/// <summary>
		/// A friend's status as the server pushed it: the friend is updated, or added when new.
		/// </summary>
		public static void DataUpdate(string eventId, GSData data)
		{
			if (eventId != FRIEND_STATUS)
			{
				return;
			}

			FriendInfo friend = JsonUtility.FromJson<FriendInfo>(data.JSON);
			Get.friends.RemoveAll(x => x.socialId == friend.socialId);
			Get.friends.Add(friend);
			if (statusListener != null)
			{
				statusListener(friend);
			}
		}

		/// <summary>
		/// The platform's picture of the friend arrives on a later frame; it is a blank
		/// placeholder.
		/// </summary>
		public static IEnumerator LoadAvatar(FriendInfo friend, Image image)
		{
			yield return null;
			friend.portrait = new Sprite { name = friend.socialId };
			image.sprite = friend.portrait;
		}

		/// <summary>
		/// The callback gets the ids of the friends the player invited.
		/// </summary>
		public void InviteFriendsToApp(Action<List<string>> callback)
		{
			FB.AppRequest(callback);
		}

		public bool IsConnected()
		{
			return connected;
		}

		public string Platform()
		{
			return PLATFORM_FACEBOOK;
		}
	}
}
