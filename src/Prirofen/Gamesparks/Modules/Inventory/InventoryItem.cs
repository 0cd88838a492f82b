/*
 * Serializable inventory data: items with an index id, a string id, a type, a value and a slot,
 * each with a list of holders it is equipped on, grouped in named containers. Containers look
 * items up by either id and return the first match in list order, or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prirofen.Gamesparks.Modules.Inventory
{

    [System.Serializable]
    public class InventoryItemHolder
    {
        public int holder;//inv_def cant serialize Enums so I need to serialize as an int
        public string holderType;
        public int slot;
    }

	[System.Serializable]
	public class InventoryItem
	{
		[SerializeField]
		int indexId;
		[SerializeField]
		string itemId;
		[SerializeField]
		int invType;
		[SerializeField]
		int value;
		[SerializeField]
		int slotIndex;

		public List<InventoryItemHolder> equipedOn;

        public InventoryItem(int id, string itemId ,int invType,
            int value = 0,int slotIndex = 0, List<InventoryItemHolder> equipedOn = null)
		{
			indexId = id;
			this.itemId = itemId;
			this.invType = invType;
			this.value = value;
			this.slotIndex = slotIndex;
            // A null holder list becomes a new empty list, so equipedOn is never null after
            // construction.
            this.equipedOn = (equipedOn == null)?new List<InventoryItemHolder>():equipedOn;
        }

		public int IndexId
		{
			get{return indexId;}
			set{ indexId = value;}
		}

		public string ItemId
		{
			get{ return itemId;}
			set{ itemId = value;}
		}

		/// <summary>
		/// Read-only, so the type stays as the constructor set it.
		/// </summary>
		public int InventoryType
		{
			get{ return invType;}
		}

		public int Value
		{
			get{ return value;}
			set{ this.value = value;}
		}

		public int SlotIndex
		{
			get{return slotIndex;}
			set{ slotIndex = value;}
		}
	}

	[System.Serializable]
	public class InventoryContainer
	{
		public string containerId;
		public string containerGroup;
		public List<InventoryItem> inventory;

		/// <summary>
		/// Matches on the numeric index id; duplicate ids resolve to the earliest entry.
		/// </summary>
		public InventoryItem findItem(int indexId)
		{
			return inventory.Find(x => x.IndexId == indexId);
		}

		public InventoryItem findItem(string itemId)
		{
			return inventory.Find(x=>x.ItemId.Equals(itemId));
		}
	}
}
