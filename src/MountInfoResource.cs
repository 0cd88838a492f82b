using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stats the upgrade grid lists. type says where a stat is read: "mount" (the mount's level
/// data), "active" (its first skill) or "passive" (its second skill, by the skill's type);
/// description "time" or "rate" adds the unit.
/// </summary>
public class MountInfoResource : ScriptableObject
{
	[System.Serializable]
	public class Item
	{
		public string name;
		public string type;
		public string description;
		public bool upgrades;
	}

	public List<Item> mountInfoList = new List<Item>();
}
