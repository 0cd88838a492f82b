// Stand-in for the I2 localization kit (I2.Loc): ScriptLocalization.Get answers with the English
// terms that ship with the game in Resources/I2Languages.json (one term: its text); the
// language is English. Google updates are not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> terms;

        public static string Get(string term)
        {
            if (terms == null)
            {
                terms = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json")));
            }
            return terms.TryGetValue(term, out var text) ? text : null;
        }
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguageCode = "en";

        public static string[] GlobalSources = { "I2Languages" };

        public static LanguageSource GetSourceContaining(string term) { return new LanguageSource(); }
    }

    public class LanguageSource
    {
        public event Action<LanguageSource> Event_OnSourceUpdateFromGoogle;
    }
}
