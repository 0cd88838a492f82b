using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

namespace Prirofen.Gamesparks.Modules.Bulletin
{
	/// <summary>
	/// One element of a post that a BulletinBox fills, by uiId.
	/// </summary>
	[Serializable]
	public class DisplayItem
	{
		public string uiId;
		public bool enabled = true;
		public string content;
	}

	/// <summary>
	/// What one of a post's buttons does: "nothing", "confirm", "openpopup", "changescreen",
	/// "claimreward" or "url", with its content.
	/// </summary>
	[Serializable]
	public class PostAction
	{
		public string buttonId;
		public string action;
		public string content;
	}

	/// <summary>
	/// A bulletin post: postType 0 goes on the board, 1 is shown as a popup.
	/// </summary>
	[Serializable]
	public class BulletinPost
	{
		public string postId;
		public string prefabName;
		public int postType;
		public bool hide;
		public string category;
		public List<DisplayItem> displayItems;
		public List<PostAction> actions;
	}

	/// <summary>
	/// The player's bulletin posts, from the player bundle; updateCallback follows a new import.
	/// </summary>
	public static class BulletinModule
	{
		public static List<BulletinPost> Posts = new List<BulletinPost>();

		public static event Action updateCallback;

		public static void ImportPosts(List<GSData> posts)
		{
			Posts = posts.ConvertAll(post => JsonUtility.FromJson<BulletinPost>(post.JSON));
			if (updateCallback != null)
			{
				updateCallback();
			}
		}
	}
}
