/*
 * Asset that holds in-app purchase entries; Get returns the first entry whose type equals the
 * given string, or null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GA
{
	public class IAPResource : ScriptableObject {

	    [System.Serializable]
		public class Item : InfoItem {

	    	public string type;
	   	}

	    [SerializeField]
	   	public List<Item> iapPurchaseList;

		public Item Get(string type)
		{
			return iapPurchaseList.Find(x => x.type.Equals(type));
		}
	}
}
