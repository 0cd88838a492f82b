using System;
using GA;
using GameSparks.Core;
using UnityEngine;

namespace Prirofen.Gamesparks.Modules.Inventory
{
	/// <summary>
	/// An owned battle potion: its inventory index and its item id.
	/// </summary>
	[Serializable]
	public class ConsumableBattleItem
	{
		public int id;
		public string itemId;
	}

	/// <summary>
	/// The player's battle potions, from the player bundle and the data_update_battle_consumable
	/// push. A potion is equipped on a mount when the mount's id is among its holders; index 0
	/// means no potion.
	/// </summary>
	public static class ConsumableModule
	{
		private static InventoryContainer battleConsumables;

		public static InventoryContainer GetInventory()
		{
			return battleConsumables;
		}

		public static void ImportInventory(GSData inventory)
		{
			battleConsumables = JsonUtility.FromJson<InventoryContainer>(inventory.JSON);
		}

		public static void DataUpdate(string eventId, GSData data)
		{
			if (eventId == GameSparksListener.DATA_UPDATE_BATTLE_CONSUMABLE)
			{
				ImportInventory(data);
			}
		}

		public static InventoryItem GetEquipedBattleConsumable(int mountId)
		{
			InventoryItem equipped = battleConsumables.inventory.Find(item => item.equipedOn.Exists(holder => holder.holder == mountId));
			return equipped ?? new InventoryItem(0, null, 0);
		}

		/// <summary>
		/// Null when the player has no potion at that index.
		/// </summary>
		public static ConsumableBattleItem GetInfoItem(int indexId)
		{
			InventoryItem item = battleConsumables.findItem(indexId);
			if (item == null)
			{
				return null;
			}

			ConsumableBattleItem info = new ConsumableBattleItem();
			info.id = item.IndexId;
			info.itemId = item.ItemId;
			return info;
		}

		public static void EquipBattleConsumable(int mountId, int potionIndex)
		{
			foreach (InventoryItem item in battleConsumables.inventory)
			{
				item.equipedOn.RemoveAll(holder => holder.holder == mountId);
			}

			InventoryItem potion = battleConsumables.findItem(potionIndex);
			if (potion != null)
			{
				InventoryItemHolder holder = new InventoryItemHolder();
				holder.holder = mountId;
				holder.holderType = "mount";
				potion.equipedOn.Add(holder);
			}
		}
	}
}
