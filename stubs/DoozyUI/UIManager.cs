// Stand-in for the DoozyUI kit: UIManager shows and hides the scene's UIElements by name and
// prints what it shows; UIElement shows (activates) and hides its object and raises its two
// events, on the next frame unless the change is instant. OnShow/OnHide tell a listener which
// element opened or closed. Nothing is animated.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIManager : MonoBehaviour
    {
        public static event Action<UIElement> OnShow;
        public static event Action<UIElement> OnHide;

        public static UIManager Instance { get { return (UIManager)FindObjectOfType(typeof(UIManager)); } }

        public static void ShowUiElement(string elementName)
        {
            Debug.Log("UIManager.ShowUiElement " + elementName);
            foreach (var element in Elements(elementName)) element.Show(false);
        }

        public static void HideUiElement(string elementName)
        {
            foreach (var element in Elements(elementName)) element.Hide(false);
        }

        public static void ShowNotification(string notificationName, float lifetime, bool addToNotificationQueue)
        {
            Debug.Log("UIManager.ShowNotification " + notificationName);
            foreach (var element in Elements(notificationName)) element.Show(false);
        }

        public static void SendGameEvent(string gameEvent) { Debug.Log("UIManager.SendGameEvent " + gameEvent); }

        private static UIElement[] Elements(string elementName)
        {
            return Host.objects.ToList().SelectMany(go => go.components.OfType<UIElement>()).Where(e => e.elementName == elementName).ToArray();
        }

        internal static void Shown(UIElement element) { OnShow?.Invoke(element); }

        internal static void Hidden(UIElement element) { OnHide?.Invoke(element); }
    }

    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public bool isVisible;
        public UnityEvent onInAnimationsFinish = new UnityEvent();
        public UnityEvent onOutAnimationsFinish = new UnityEvent();

        public void Show(bool instantAction)
        {
            if (isVisible) return;
            isVisible = true;
            gameObject.SetActive(true);
            UIManager.Shown(this);
            Finish(onInAnimationsFinish, instantAction);
        }

        public void Hide(bool instantAction)
        {
            if (!isVisible) return;
            isVisible = false;
            UIManager.Hidden(this);
            Finish(onOutAnimationsFinish, instantAction);
            gameObject.SetActive(false);
        }

        // An animated show or hide finishes on the next frame, an instant one at once.
        private static void Finish(UnityEvent finished, bool instantAction)
        {
            if (instantAction) finished.Invoke();
            else Host.later.Add(finished.Invoke);
        }
    }
}
