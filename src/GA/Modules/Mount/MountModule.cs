using System;

namespace GA.Modules.Mount
{
	public static class MountModule
	{
		/// <summary>
		/// A value that grows by levelFactor with each level: 175 at factor 0.1 and level 2 gives
		/// 175 * 1.1 * 1.1.
		/// </summary>
		public static double compoundScaling(int baseValue, float levelFactor, int level)
		{
			return baseValue * Math.Pow(1 + levelFactor, level);
		}
	}
}
