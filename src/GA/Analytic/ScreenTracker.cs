namespace GA.Analytic
{
	/// <summary>
	/// The window the player last opened; analytics report it as the screen.
	/// </summary>
	public static class ScreenTracker
	{
		public static string currentScreen = string.Empty;
	}
}
