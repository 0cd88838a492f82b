using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

namespace GA
{
	public static class CloudTools
	{
		/// <summary>
		/// Fills a serializable class from one entry of the player's data.
		/// </summary>
		public static T GetObject<T>(Dictionary<string, object> data)
		{
			return JsonUtility.FromJson<T>(new GSData(data).JSON);
		}
	}
}
