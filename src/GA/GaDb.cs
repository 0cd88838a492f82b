/*
 * Defines a serializable date range record and the set of mount kinds.
 */
using UnityEngine;

namespace GA
{
	[System.Serializable]
	public struct DateRangeModel
	{
		public string type;
		public long start_date;
		public long end_date;
	}
}

namespace GA.Db {
	public enum MountType
	{
		/// <summary>
		/// As the first member, None is the default value of any unset MountType.
		/// </summary>
		None,
		Phoenix,
		Wolf,
		Unicorn,
		Scorpion,
		Spider,
		Dragon,
		Bear,
		Horse,
		Boar,
	}
}
