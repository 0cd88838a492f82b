using System.Collections.Generic;

namespace GA
{
	/// <summary>
	/// The third-party keys the server holds for this build type.
	/// </summary>
	public class ApiKeyLibrary : MonoSingleton<ApiKeyLibrary>
	{
		public string buildCode;
		public Dictionary<string, object> keys;

		public void ImportKeyList(string buildCode, string keyListJson)
		{
			this.buildCode = buildCode;
			keys = MiniJSON.Json.Deserialize(keyListJson) as Dictionary<string, object>;
		}
	}
}
