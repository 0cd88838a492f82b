// Stand-in for the game-server SDK's data types (GameSparks.Core): GSData over a dictionary read
// from JSON, GSRequestData, and GS, whose availability follows the in-process GSServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameSparks.Core
{
    public class GSData
    {
        private readonly Dictionary<string, object> data;

        public GSData(Dictionary<string, object> data) { this.data = data; }

        public string JSON { get { return JsonSerializer.Serialize(data); } }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }

        public string GetString(string key) { return data.TryGetValue(key, out var v) ? v as string : null; }

        public int? GetInt(string key) { return data.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v) : null; }

        public float? GetFloat(string key) { return data.TryGetValue(key, out var v) && v != null ? Convert.ToSingle(v) : null; }

        public List<int> GetIntList(string key) { return data.TryGetValue(key, out var v) ? ((List<object>)v).Select(Convert.ToInt32).ToList() : null; }

        public GSData GetGSData(string key) { return data.TryGetValue(key, out var v) && v != null ? new GSData((Dictionary<string, object>)v) : null; }

        public List<GSData> GetGSDataList(string key)
        {
            return data.TryGetValue(key, out var v) ? ((List<object>)v).Select(d => new GSData((Dictionary<string, object>)d)).ToList() : null;
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData(string json) : base((Dictionary<string, object>)MiniJSON.Json.Deserialize(json)) { }
    }

    public static class GS
    {
        public static bool Available { get { return GSServer.available; } }

        public static GSInstance Instance { get; internal set; } = new GSInstance();
    }

    public class GSInstance
    {
        public bool Available { get { return GSServer.available; } }

        public event Action<bool> GameSparksAvailable;

        internal void OnAvailable(bool available) { GameSparksAvailable?.Invoke(available); }
    }
}
