using DoozyUI;

namespace GA.UI
{
	/// <summary>
	/// Opens windows by name. The opened window becomes the current screen for analytics.
	/// </summary>
	public class DoozyHelper : MonoSingleton<DoozyHelper>
	{
		public void ShowModalWindow(string windowName, object bundle = null)
		{
			UIManager.ShowUiElement(windowName);
			GA.Analytic.ScreenTracker.currentScreen = windowName;
			Notification.Post("WINDOW_OPEN", windowName);
		}
	}
}
