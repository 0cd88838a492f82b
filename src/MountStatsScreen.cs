using System.Collections.Generic;
using GA;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The stats of one mount, a row each: a row's statNameString names the level data field it
/// shows.
/// </summary>
public class MountStatsScreen : MonoBehaviour
{
	public string mount;
	public bool unowned;
	public MountStatsData[] rows;

	public void fillLocalizedText()
	{
		foreach (MountStatsData row in rows)
		{
			row.statName.text = ScriptLocalization.Get("collections_stats/stats_" + row.statNameString);
		}
	}

	public void populateStatsGrid()
	{
		Dictionary<string, object> stats = MiniJSON.Json.Deserialize(JsonUtility.ToJson(PlayerCloud.getMountLevelData(mount))) as Dictionary<string, object>;
		foreach (MountStatsData row in rows)
		{
			row.statRatingString = stats[row.statNameString].ToString();
			row.statRating.text = row.statRatingString;
		}
	}
}
