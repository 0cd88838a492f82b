namespace GA
{
	/// <summary>
	/// The arena each division plays in: the meta data's arena_by_division, by zero-based division.
	/// </summary>
	public static class ArenaByDivision
	{
		public static int GetData(int division)
		{
			return MetaCloud.gs_mdo.GetIntList("arena_by_division")[division];
		}
	}
}
