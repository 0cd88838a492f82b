// Stand-in for the Facebook SDK: AccessToken.CurrentAccessToken is the signed-in user's token,
// set by the host or a test (null: nobody is signed in). MiniJSON is imported only.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; set; }

        public AccessToken(string tokenString) { TokenString = tokenString; }

        public string TokenString { get; private set; }
    }
}

namespace Facebook.MiniJSON
{
    // The namespace is only imported; a namespace without a type would not exist for the importer.
    internal static class MiniJSONNamespace
    {
    }
}
