// Stand-in for the game's server: a plain in-process server that answers from the server
// document loaded into it (README: "The server document"). Responses arrive on a later frame,
// never inside Send. What the real server does beyond this is not rebuilt.
using System.Collections.Generic;
using GameSparks.Api.Messages;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GSServer
    {
        internal static bool available;
        private static Dictionary<string, object> accounts = new Dictionary<string, object>();
        private static Dictionary<string, object> events = new Dictionary<string, object>();
        private static Dictionary<string, object> messages = new Dictionary<string, object>();

        // A new document is a new server: what listened to the old one's availability is dropped.
        public static void Load(string json)
        {
            GS.Instance = new GSInstance();
            var document = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
            accounts = Section(document, "accounts");
            events = Section(document, "events");
            messages = Section(document, "messages");
            SetAvailable(document.TryGetValue("available", out var up) && (bool)up);
        }

        // Takes the server down or up, as a lost or restored connection would.
        public static void SetAvailable(bool value)
        {
            if (available == value) return;
            available = value;
            GS.Instance.OnAvailable(value);
        }

        private static Dictionary<string, object> Section(Dictionary<string, object> document, string name)
        {
            return document.TryGetValue(name, out var section) ? (Dictionary<string, object>)section : new Dictionary<string, object>();
        }

        internal static Dictionary<string, object> Errors(string key, string value)
        {
            return new Dictionary<string, object> { { key, value } };
        }

        internal static Dictionary<string, object> Event(string eventKey)
        {
            return events.TryGetValue(eventKey, out var scriptData) ? (Dictionary<string, object>)scriptData : null;
        }

        internal static Dictionary<string, object> Account(string userName)
        {
            return userName != null && accounts.TryGetValue(userName, out var account) ? (Dictionary<string, object>)account : null;
        }

        internal static void AddAccount(string userName, string password, string displayName)
        {
            accounts[userName] = new Dictionary<string, object> { { "password", password }, { "displayName", displayName } };
        }

        internal static void PushMessages(string eventKey)
        {
            if (!messages.TryGetValue(eventKey, out var list)) return;
            foreach (Dictionary<string, object> message in (List<object>)list)
            {
                if (ScriptMessage.Listener != null) ScriptMessage.Listener(new ScriptMessage(new GSData(message)));
            }
        }

        internal static void Later(System.Action answer) { Host.later.Add(answer); }
    }
}

namespace GameSparks.Api.Messages
{
    using GameSparks.Core;

    public class ScriptMessage
    {
        public static System.Action<ScriptMessage> Listener { get; set; }

        public ScriptMessage(GSData data) { Data = data; }

        public GSData Data { get; private set; }
    }
}
