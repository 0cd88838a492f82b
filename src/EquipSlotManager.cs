using GA;
using GameSparks.Api.Requests;
using Prirofen.Gamesparks.Modules.Inventory;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The potion slot of one mount: Init shows the potion equipped on mountID, and the loadout (which
/// potion is on which mount) is sent to the server after a change.
/// </summary>
public class EquipSlotManager : MonoBehaviour
{
	public int mountID;
	public Image equipIcon;

	public void Init()
	{
		ConsumableBattleItem potion = ConsumableModule.GetInfoItem(ConsumableModule.GetEquipedBattleConsumable(mountID).IndexId);
		IconResource.Item icon = IconResourceContainer.Get.GetItem(potion != null ? potion.itemId : "default_item");
		equipIcon.sprite = icon != null ? icon.image : null;
	}

	public void sendLoadoutToGameSparks()
	{
		new LogEventRequest()
			.SetEventKey(GSGANet.EVENT_CONSUMABLE_BATTLE_EQUIP)
			.SetEventAttribute("loadout", JsonUtility.ToJson(ConsumableModule.GetInventory()))
			.SetDurable(true)
			.Send((response) => GSGANet.ResponseVersionHandler(response, () => { }));
	}
}
