using GameSparks.Core;

namespace GA
{
	/// <summary>
	/// The game's meta data (tables of mounts, chests, prestige ...), sent by the server at login.
	/// Every getter reads gs_mdo.
	/// </summary>
	public static class MetaCloud
	{
		public static GSData gs_mdo;

		public static void ImportMetaData(GSData metaData)
		{
			gs_mdo = metaData;
		}
	}
}
