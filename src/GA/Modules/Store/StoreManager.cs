using System.Collections.Generic;
using UnityEngine;

namespace GA.Modules.Store
{
	/// <summary>
	/// One store of the store screen: it keeps the items of its own category.
	/// </summary>
	public class StoreManager : MonoBehaviour
	{
		public string category;
		public List<StoreItemModel> items = new List<StoreItemModel>();

		public int ItemCount
		{
			get { return items.Count; }
		}

		public void Init(StoreGroupModel store)
		{
			items = store.items.FindAll(item => item.category == category);
		}
	}
}
