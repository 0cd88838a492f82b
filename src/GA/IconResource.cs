/*
 * Asset that holds a list of icon items, each adding a type key and two extra sprites to the
 * shared name, description and image fields. Every lookup returns the first match in list order,
 * or null.
 */
using UnityEngine;
using System.Collections.Generic;
using GA.UI;

namespace GA{
	public class IconResource : ScriptableObject {

	    [System.Serializable]
		public class Item : InfoItem{

	    	public string type;
            public Sprite alternateSprite;
            public Sprite buttonSprite;
	   	}

	    [SerializeField]
		public string packageID;
	   	[SerializeField]
	   	public List<Item> iconResourceList;

		/// <summary>
		/// A type match wins; only when no type matches is the same string tried against item
		/// names, so callers can pass either.
		/// </summary>
		public Item Get(string type)
		{
			var returnObject = iconResourceList.Find(x => x.type.Equals(type));

			if(returnObject == null)
			{
				returnObject = GetByName(type);
			}

			return returnObject;
		}

		public Item GetByName(string name)
		{
			return iconResourceList.Find(x => x.name.Equals(name));
		}

		public string GetTypeFromName(string name)
		{
			var returnItem = iconResourceList.Find(x => x.name.Equals(name));

			if(returnItem != null)
			{
				return returnItem.type;
			}

			return null;

		}
	}
}
