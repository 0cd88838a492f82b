using System.Collections.Generic;
using DoozyUI;
using UnityEngine;

namespace GA.UI
{
	/// <summary>
	/// Keeps the UI elements that are open, the latest first, so that what is behind them can be
	/// blocked; PopupWaitShow shows or hides the wait popup.
	/// </summary>
	public class UIDoozyBlockerController : MonoSingleton<UIDoozyBlockerController>
	{
		public const string POPUP_WAIT = "PopupWait";

		public int openCount = 0;
		public List<GameObject> openedList = new List<GameObject>();

		void Awake()
		{
			UIManager.OnShow += Opened;
			UIManager.OnHide += Closed;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			UIManager.OnShow -= Opened;
			UIManager.OnHide -= Closed;
		}

		private void Opened(UIElement element)
		{
			openedList.Insert(0, element.gameObject);
			openCount = openedList.Count;
		}

		private void Closed(UIElement element)
		{
			openedList.Remove(element.gameObject);
			openCount = openedList.Count;
		}

		public void PopupWaitShow(bool show)
		{
			if (show)
			{
				UIManager.ShowUiElement(POPUP_WAIT);
			}
			else
			{
				UIManager.HideUiElement(POPUP_WAIT);
			}
		}
	}
}
