using System;

namespace GA
{
	/// <summary>
	/// The mount rules of the meta data: how much a mount's values grow with each level.
	/// </summary>
	[Serializable]
	public class MountModuleInfo
	{
		public float levelFactor;
	}
}
