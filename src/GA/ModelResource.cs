using System.Collections.Generic;
using UnityEngine;

namespace GA
{
	/// <summary>
	/// The 3D model of each mount, by mount type name, with how it is placed in the details panel.
	/// </summary>
	public class ModelResource : ScriptableObject
	{
		[System.Serializable]
		public class Item
		{
			public string name;
			public GameObject prefab;
			public Vector3 adjustmentPosition;
			public float adjustmentScale = 1f;
		}

		public List<Item> modelList = new List<Item>();

		/// <summary>
		/// Returns null when no model has that name.
		/// </summary>
		public Item Get(string name)
		{
			return modelList.Find(x => x.name.Equals(name));
		}
	}
}
