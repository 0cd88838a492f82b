using System;
using UnityEngine;

namespace Prirofen.Social.Platform
{
	/// <summary>
	/// A friend of the player: userName is the platform's name, displayName the game's.
	/// </summary>
	[Serializable]
	public class FriendInfo
	{
		public string socialId;
		public string userName;
		public string displayName;
		public bool online;
		public Sprite portrait;
	}
}
