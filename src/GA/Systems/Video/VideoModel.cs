using System.Collections.Generic;

namespace GA.Systems.Video
{
	/// <summary>
	/// A match replay video; metadata holds "displayname", "prestige" and "score".
	/// </summary>
	public class VideoModel
	{
		public string id;
		public Dictionary<string, object> metadata = new Dictionary<string, object>();
	}
}
