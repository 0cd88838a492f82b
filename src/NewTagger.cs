using System.Collections.Generic;

/// <summary>
/// The "new" tags of the player bundle: per group ("tags_mounts" ...), the ids the player has not
/// looked at yet.
/// </summary>
public static class NewTagger
{
	private static Dictionary<string, object> tags = new Dictionary<string, object>();

	public static void ImportTags(Dictionary<string, object> newTags)
	{
		tags = newTags;
	}

	public static bool HasTag(string group, string id)
	{
		return tags.ContainsKey(group) && ((List<object>)tags[group]).Contains(id);
	}

	public static void ConsumeTag(string group, string id)
	{
		if (HasTag(group, id))
		{
			((List<object>)tags[group]).Remove(id);
		}
	}
}
