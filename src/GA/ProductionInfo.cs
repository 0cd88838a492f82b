using System;

namespace GA
{
	/// <summary>
	/// What kind of build this is, set in the inspector.
	/// </summary>
	[Serializable]
	public class ProductionInfo
	{
		public enum DevMode
		{
			Live,
			Beta,
			Development
		}

		public DevMode devMode = DevMode.Live;

		/// <summary>
		/// The server keeps one key list per build type code.
		/// </summary>
		public string builtTypeCode = "live";
	}
}
