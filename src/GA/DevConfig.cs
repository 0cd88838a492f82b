/*
 * Says whether test-only actions are allowed by reading GameManager's dev mode on each call, and
 * creates one shared instance on first use.
 */
namespace GA
{
	/// <summary>
	/// What a development build allows.
	/// </summary>
	public class DevConfig
	{
		private static DevConfig instance;

		public static DevConfig Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DevConfig();
				}
				return instance;
			}
		}

		public bool CanSetPrestigeForTest
		{
			get { return MonoSingleton<GameManager>.Get.GetDevMode() == ProductionInfo.DevMode.Development; }
		}
	}
}
