using System;
using GameSparks.Core;
using UnityEngine;

namespace GA.Modules.Store
{
	/// <summary>
	/// The store listing. The server pushes it as data_update_store, after a listing request or
	/// whenever it changes; updateCallback then hands it to the store screens.
	/// </summary>
	public static class StoreModule
	{
		private static StoreGroupModel storeData;

		public static event Action<StoreGroupModel> updateCallback;

		public static StoreGroupModel GetStoreData()
		{
			return storeData;
		}

		public static void DataUpdate(string eventId, GSData data)
		{
			if (eventId != GameSparksListener.DATA_UPDATE_STORE)
			{
				return;
			}

			storeData = JsonUtility.FromJson<StoreGroupModel>(data.JSON);
			if (updateCallback != null)
			{
				updateCallback(storeData);
			}
		}
	}
}
