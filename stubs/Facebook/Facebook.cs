// Stand-in for the Facebook SDK: AccessToken.CurrentAccessToken is the signed-in user's token,
// set by the host or a test (null: nobody is signed in), and FB.Friends the user's friends on
// the platform. MiniJSON is imported only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; set; }

        public AccessToken(string tokenString) { TokenString = tokenString; }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        // The signed-in user's friends: their platform names by platform id.
        public static Dictionary<string, string> Friends = new Dictionary<string, string>();

        // Asks the user which friends to invite to the game; the stand-in invites them all and
        // answers with their ids.
        public static void AppRequest(Action<List<string>> callback)
        {
            callback(Friends.Keys.ToList());
        }
    }
}

namespace Facebook.MiniJSON
{
    // The namespace is only imported; a namespace without a type would not exist for the importer.
    internal static class MiniJSONNamespace
    {
    }
}
