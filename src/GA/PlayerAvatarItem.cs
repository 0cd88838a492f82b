/*
 * JsonUtility fills this from the player bundle's avatar entry.
 */
using System;

namespace GA
{
	[Serializable]
	public class PlayerAvatarItem
	{
		public string gender;
		public string skinColour;
	}
}
