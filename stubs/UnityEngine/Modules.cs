// Stand-in for the engine's smaller modules the game's scripts use: SceneManagement (the active
// scene's name), Analytics (prints each custom event), Events (UnityEvent), Social with
// SocialPlatforms (the platform's sign-in) and Networking (imported only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.sceneName }; }

        public static void LoadScene(string sceneName)
        {
            Debug.Log("SceneManager.LoadScene " + sceneName);
            Host.sceneName = sceneName;
            Host.levelLoadTime = Host.time;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { listeners.ToList().ForEach(call => call()); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; set; }

        void Authenticate(System.Action<bool> callback);
    }
}

namespace UnityEngine.Networking
{
    // The namespace is only imported; a namespace without a type would not exist for the importer.
    internal static class NetworkingNamespace
    {
    }
}

namespace UnityEngine
{
    // The platform's sign-in (Google Play or Game Center). The host or a test sets the user's id;
    // signing in succeeds when it is not empty.
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        private class LocalUser : SocialPlatforms.ILocalUser
        {
            public string id { get; set; } = "";

            public void Authenticate(System.Action<bool> callback) { callback(!string.IsNullOrEmpty(id)); }
        }
    }
}
