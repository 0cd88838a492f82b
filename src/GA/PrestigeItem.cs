using System;

namespace GA
{
	/// <summary>
	/// The player's standing in one prestige type: the current value, the change of the last
	/// match and the highest value reached.
	/// </summary>
	[Serializable]
	public class PrestigeItem
	{
		public int prestige;
		public int difference;
		public int highestValue;
	}
}
