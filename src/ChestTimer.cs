using System.Collections.Generic;
using GA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left on a chest's unlock timer, every frame, once startChestTimer names the chest.
/// </summary>
public class ChestTimer : MonoBehaviour
{
	public Text timerText;
	private int chestIndex = -1;

	public void startChestTimer(int chestIndex)
	{
		this.chestIndex = chestIndex;
	}

	void Update()
	{
		if (chestIndex == -1)
		{
			return;
		}

		BattleChestItem chest = CloudTools.GetObject<BattleChestItem>((Dictionary<string, object>)PlayerCloud.GetBattleChestArray()[chestIndex]);
		if (chest.openDateTime != -1)
		{
			timerText.text = chest.GetTimeRemaining().ToString("c");
		}
	}
}
