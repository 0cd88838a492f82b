using System;
using System.Collections.Generic;
using DoozyUI;

namespace GA.UI
{
	/// <summary>
	/// Opens windows by name and hands the bundle to the PopupObserver of each window that opened.
	/// The opened window becomes the current screen for analytics.
	/// </summary>
	public class DoozyHelper : MonoSingleton<DoozyHelper>
	{
		public void ShowModalWindow(string windowName, object bundle = null)
		{
			List<UIElement> opened = new List<UIElement>();
			Action<UIElement> open = opened.Add;
			UIManager.OnShow += open;
			UIManager.ShowUiElement(windowName);
			UIManager.OnShow -= open;

			foreach (UIElement window in opened)
			{
				PopupObserver observer = window.GetComponent<PopupObserver>();
				if (observer != null && observer.onOpenEvent != null)
				{
					observer.onOpenEvent(bundle);
				}
			}

			GA.Analytic.ScreenTracker.currentScreen = windowName;
			Notification.Post("WINDOW_OPEN", windowName);
		}
	}
}
