using System;
using DoozyUI;
using UnityEngine;

/// <summary>
/// Sits on a popup's UI element; when DoozyHelper opens the popup, onOpenEvent gets the bundle it
/// was opened with.
/// </summary>
public class PopupObserver : MonoBehaviour
{
	public Action<object> onOpenEvent;
	public UIElement element;
}
