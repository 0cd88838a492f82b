using System;
using UnityEngine;
using GA.Analytic;
using GA.Modules.Prestige;
using GA.Modules.Store;
using Prirofen.Gamesparks.Modules.Inventory;
using Prirofen.Social.Platform;

namespace GA
{
	/// <summary>
	/// Holds what the whole game shares: the analytics, the player's data, the server's settings
	/// and versions, and the action a try-again button runs.
	/// </summary>
	public class GameManager : MonoSingleton<GameManager>
	{
		public AnalyticManager analyticManager;
		public ProductionInfo prodInfo = new ProductionInfo();
		public GlobalClientSettings globalSettings;
		public PlayerCloud playerCloud = new PlayerCloud();

		/// <summary>
		/// The meta data version the client holds, set from the server's answers.
		/// </summary>
		public string metaVersion;

		public Action tryAgainCallback;

		/// <summary>
		/// The client's version is the application's.
		/// </summary>
		public string clientVersion
		{
			get { return Application.version; }
		}

		/// <summary>
		/// The server's data_update_* pushes reach the modules that keep that data.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			GameSparksListener.Get.handlerDelegates += StoreModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates += PrestigeWalletModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates += ConsumableModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates += SocialManager.DataUpdate;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSparksListener.Get.handlerDelegates -= StoreModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates -= PrestigeWalletModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates -= ConsumableModule.DataUpdate;
			GameSparksListener.Get.handlerDelegates -= SocialManager.DataUpdate;
		}

		public ProductionInfo.DevMode GetDevMode()
		{
			return prodInfo.devMode;
		}

		public string GetBuildCode()
		{
			return prodInfo.builtTypeCode;
		}
	}
}
