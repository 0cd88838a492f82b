/*
 * Drives start-up sign-in: once a social login event arrives, it picks a sign-in route from the
 * saved account type and, in parallel, polls a list of data retrievers once per second. Each
 * retriever pairs a request-starting action with a response handler that moves it through None,
 * Retrieving, Failed and Complete. Retrieval starts only after a sign-in callback sets
 * connectedAndLoggedIn, and retrievers that fail or time out are restarted until every one is
 * complete. The outcome then passes a client version check and reaches LoginResult, which either
 * posts success and saves the account type or shows a retry popup wired to TryAgain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GA;
using GA.UI;
using GA.Social;
using GameSparks.Api.Responses;
using DoozyUI;

public class LoginProcess : MonoBase
{
	// Constants for account types
	public const string ACCOUNT_TYPE_DEVICE = "deviceaccount";
	public const string ACCOUNT_TYPE_GS = "gsaccount";
	public const string ACCOUNT_TYPE_FB = "fbaccount";
	public const string ACCOUNT_TYPE_GP = "gpaccount";
	public const string ACCOUNT_TYPE_GC = "gcaccount";
	/// <summary>
	/// No case in StartLogin matches this value, so a saved wechat type falls through to the
	/// default device login.
	/// </summary>
	public const string ACCOUNT_TYPE_WC = "wechataccount";

	// Name of scene to load after data retrieval is complete
	public string nextScene;
	// Name of scene to load when user hits tutorial button on About Game
	public string tutorialScene;

	// If enableTutorial is on, auto-load the tutorial scene
	public bool enableTutorial = false;

	// Authentication set-up
	// Set all authentication variables to local user data type
	private string authenticatingAs;

	/// <summary>
	/// Set when every retriever is complete, and cleared again when the client version check fails.
	/// </summary>
	[HideInInspector]
	public bool done = false;

	/// <summary>
	/// Set only by OnLogin on a successful callback; DataRetrievalProcess waits on it before
	/// starting any retriever.
	/// </summary>
	private bool connectedAndLoggedIn = false;
	/// <summary>
	/// Guards Init so that repeated social login events neither add the four retrievers twice nor
	/// start duplicate coroutines.
	/// </summary>
	private bool hasInitialized = false;
	/// <summary>
	/// Since ticks grow by one per one-second pass, this is roughly how many seconds a retriever
	/// may stay unfinished before it is marked Failed; it also caps attempts.
	/// </summary>
	public int totalAttemptsBeforeFail = 10;
	public float reconnectAttemptTime = 20;

	#region RetrieveProperties

	/// <summary>
	/// Filled by Init; entries keep their state across TryAgain, so completed ones are not fetched
	/// again.
	/// </summary>
	public List<Retreiver> retrieveList = new List<Retreiver>();
	#endregion

	#region GenericMethods
	protected override void Start()
	{
		base.Start();
		// Nothing starts until the social layer posts this event; StartLogin removes the listener
		// again.
		AddListener("SOCIAL_LOGIN_COMPLETE",InitEvent);

		GA.Trace.Instance.SetTraceMode(traceMode.kLog);
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Monobehaviour Start");
	}

	public void InitEvent(EventInfo info)
	{
		Init();
	}
	
	public void Init()
	{
		if(hasInitialized)
		{
			return;
		}
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Initializing");
	
		// Retrievers are started and checked each second in this order.
		retrieveList.Add(CreatePlayerBundleRetrieve());
		retrieveList.Add(CreateMountCollectionRetrieve());
		retrieveList.Add(CreateApiKeyRetrieve());
		retrieveList.Add(CreateMetaCloudRetrieve());

		// Both coroutines run side by side; retrieval idles until the login callback sets
		// connectedAndLoggedIn.
		StartCoroutine(DataRetrievalProcess());

		StartCoroutine(StartLogin());

		hasInitialized = true;
	}

	public IEnumerator StartLogin()
	{

		GA.Trace.Instance.Log(GA.traceType.kInformation, "login_process", "Start login coroutine");
		Notification.RemoveListener("SOCIAL_LOGIN_COMPLETE", InitEvent);
		Notification.Post("CONNECT_CONNECTING");

        while(!GameSparks.Core.GS.Available) yield return new WaitForSeconds(0.5f);

		// An unset preference yields an empty string, which takes the default device route.
		authenticatingAs = PlayerPrefs.GetString("gs_account_type");

		switch(authenticatingAs)
		{
		// Play and Game Center accounts share the same helper call.
		case ACCOUNT_TYPE_GP:
			SocialPlayerHelper.Login(OnLogin);
			break;
		case ACCOUNT_TYPE_GC:
			SocialPlayerHelper.Login(OnLogin);
			break;
		case ACCOUNT_TYPE_FB:
			Prirofen.Social.Platform.SocialManager.Get.Login(OnLogin);
			break;
		case ACCOUNT_TYPE_GS:
			LoginViaGSAccount();
			break;
		case ACCOUNT_TYPE_DEVICE:
			LoginViaDevice();
			break;
		default:
			LoginViaDevice();
			break;
		}
	}

	/// <summary>
	/// Waits one frame at a time until the ping completes or 10 seconds of level time have passed.
	/// </summary>
	IEnumerator CheckConnection()
	{
		var ping = new Ping("8.8.8.8");

		var startTime = Time.timeSinceLevelLoad;
		while(!ping.isDone)
		{
			if(Time.timeSinceLevelLoad - startTime > 10)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// This is registered as the try-again callback by LoginResult. It restarts the login
	/// coroutine and DataRetrievalProcess, which reports the result again.
	/// </summary>
	public void TryAgain()
	{
		Trace.Instance.Log(traceType.kInformation, "login_process", "TryAgain()");
		// Init's guard is not involved here, so the existing list is reused with whatever states
		// its entries already hold.
		StartCoroutine(StartLogin());
		StartCoroutine(DataRetrievalProcess());
	}

	public IEnumerator DataRetrievalProcess()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Starting DataRetrieval Process");
		yield return new WaitForSeconds(1);

		var loop = true;

		// Set once, so after the first 60 seconds without a login, logs are sent on every
		// one-second pass rather than just once.
		var endReportLogTime = Time.time + 60;

		while(loop)
		{
			yield return new WaitForSeconds(1);


            // If not connected, send logs once a minute has passed
			if(!connectedAndLoggedIn)
			{
				if(Time.time > endReportLogTime)
				{
					GA.Trace.Instance.Log(traceType.kInformation, "login_process","Spent 1 minute doing login processes, sending logs");
					GA.Trace.Instance.SendLog();

				}
			}
			else
			{
                // When connected retry data retrieval
				var complete = true;
				foreach(var r in retrieveList)
				{
					// complete reads each state before this pass restarts or fails anything, so an
					// entry marked Failed below is restarted on the next pass.
					complete = r.state == DataRetrieveState.Complete && complete;
					if(r.state == DataRetrieveState.Failed)
					{
						// Both Failed and never-started entries issue a fresh request and reset
						// their tick count.
						r.startMethod();
						r.ticks = 0;
					}

					if(r.state == DataRetrieveState.None)
					{
						r.startMethod();
						r.ticks = 0;
					}

					// With the default of 10, a retriever restarted at ticks 0 is checked at 0
					// through 11 and marked Failed when ticks is 11; it is restarted on the
					// following pass, so about every 12 seconds while no response arrives.
					if(r.ticks > totalAttemptsBeforeFail && r.state != DataRetrieveState.Complete)
					{
						r.state = DataRetrieveState.Failed;
					}

					r.ticks ++;
				}

				// The loop ends only when every entry is Complete in the same pass; there is no
				// give-up path.
				done = complete;
				loop = !complete;
			}
		}

		GA.Trace.Instance.Log(traceType.kInformation, "login_process","Retrieved all data");
        // Check Application Version
		if(!GameSparksMonitor.Get.IsClientVersionValid)
		{
			// An outdated client turns a finished retrieval into a failed result, so LoginResult
			// also shows the retry popup.
			done = false;
			UIManager.ShowNotification ("PopupUpdateClient", -1, false);
			GA.Trace.Instance.Log(traceType.kInformation, "login_process","Client is out of date");
		}
		else
		{
			// Trace output switches to console mode only after the version is accepted.
			GA.Trace.Instance.SetTraceMode(traceMode.kConsole);
		}

			// done is true here unless the version check reset it.
			LoginResult(done);
	}

    // Report a successful login if all data retrieval functions are complete
    // or give the user an option to try again
	void LoginResult(bool connected)
	{
		Debug.Log("Login Result is " + connected);
		GA.Trace.Instance.Log(traceType.kInformation, "login_process","Checking Login Result " + connected);

		if(!connected)
		{
			Debug.Log("Showing from LoginResult");

			// Both the modal window and the notification are shown for the same popup id.
			MonoSingleton<DoozyHelper>.Get.ShowModalWindow ("PopupDisconnectTryAgain", null);
			UIManager.ShowNotification ("PopupDisconnectTryAgain", -1, false);
			// GameManager holds the callback that the popup's retry path invokes.
			MonoSingleton<GameManager>.Get.tryAgainCallback = TryAgain;
			GA.Trace.Instance.SendLog();
		}
		else
		{
			GA.Trace.Instance.Log(traceType.kInformation, "login_process","Successfully logged in");
			// Saving the route used means the next launch's StartLogin takes the same branch; a
			// device fallback overwrites a stored social type.
			PlayerPrefs.SetString("gs_account_type",authenticatingAs);
            Notification.Post("CONNECT_LOGINSUCCESS");
			// The metric_installed key makes INSTALL post only once per preference store.
			if(!PlayerPrefs.HasKey("metric_installed"))
			{
				Notification.Post("INSTALL");
				PlayerPrefs.SetString("metric_installed","true");
			}
		}
	}



	void LoginViaDevice()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Logging in as Device");
		// Set before the call so that LoginResult saves the device type even when a different
		// route failed first.
		authenticatingAs = ACCOUNT_TYPE_DEVICE;
		var deviceName = GSAccount.GetDisplayName();
	
		Debug.Log("Logging in as Device ");
		GSAccount.LoginWithDeviceID (deviceName, OnLogin);
	}

	/// <summary>
	/// Shared callback for every route: success unblocks retrieval, while failure falls back to
	/// device login, which reports back here and so keeps retrying until it succeeds.
	/// </summary>
	void OnLogin(bool connected)
	{
		if (connected) 
		{
			connectedAndLoggedIn = true;
		} 
		else 
		{
			LoginViaDevice();
		}
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "OnLogin status " + connected);
	}
		
	void LoginViaGSAccount()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Loggin in with an account");
		GSAccount.LoginWithGSAccount (GSAccount.GetAccountName (), GSAccount.GetPasword (), OnLogin,true);
	}
	#endregion

	#region RetreiveMethods

	public Retreiver CreateMetaCloudRetrieve()
	{
		var r = new Retreiver();
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Creating data retrieval MetaCloud");
		// startMethod sends the request and marks Retrieving; the response handler later sets
		// Failed or Complete, which the polling loop reads.
		r.startMethod = ()=>
		{
			GSAccount.RetrieveMetaDataBundle(r.responseMethod);
			r.state = DataRetrieveState.Retrieving;
		};

		r.responseMethod = response=>
		{
			GA.Trace.Instance.Log(traceType.kInformation, "login_process", "return data on MetaCloud " + (response.HasErrors?response.Errors.JSON:"No Errors"));
			if(response.HasErrors)
			{
				Debug.Log("response method for metadata has errors");

				r.state = DataRetrieveState.Failed;
				// attempts grows on each failure but stops at totalAttemptsBeforeFail.
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				return;
			}

			// ToUpper makes the SUCCESS comparison case-insensitive.
			var status = response.ScriptData.GetString("status").ToUpper ();

			if(!status.Equals ("SUCCESS"))
			{

				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				Debug.Log(status);
				return;
			}

			r.state = DataRetrieveState.Complete;

			var metaData = response.ScriptData.GetGSData("meta_data");


			MetaCloud.ImportMetaData(metaData);
            // Every retriever writes metaVersion on success, so the value from whichever one
            // responds last remains.
            MonoSingleton<GameManager>.Get.metaVersion = response.ScriptData.GetString("meta_version");
		};

		return r;
	}



	public Retreiver CreateApiKeyRetrieve()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Creating data retrieval ApiKeyLib");
		var r = new Retreiver();
		
		r.startMethod = ()=>
		{
			GSAccount.RetrieveApiKeys(r.responseMethod);
			r.state = DataRetrieveState.Retrieving;
		};
		
		r.responseMethod = response=>
		{
			GA.Trace.Instance.Log(traceType.kInformation, "login_process", "return data on apikeylib " + (response.HasErrors?response.Errors.JSON:"No Errors"));
			if(response.HasErrors)
			{
				Debug.Log("response method for apikey has errors");

				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				return;
			}
			
			var status = response.ScriptData.GetString("status").ToUpper ();
			
			if(!status.Equals ("SUCCESS"))
			{
				
				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				Debug.Log(status);
				return;
			}
			r.state = DataRetrieveState.Complete;
			
			// The key list is imported as JSON text together with the build code from GameManager.
			MonoSingleton<ApiKeyLibrary>.Get.ImportKeyList(MonoSingleton<GameManager>.Get.GetBuildCode(), 
				response.ScriptData.GetGSData("key_list").JSON);
            MonoSingleton<GameManager>.Get.metaVersion = response.ScriptData.GetString("meta_version");
        };
		
		return r;
	}

	public Retreiver CreateMountCollectionRetrieve()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Creating data retrieval Mount Collection");
		var r = new Retreiver();
		
		r.startMethod = ()=>
		{
			PlayerCloud.UpdatePlayerMountLevelData(r.responseMethod);
			r.state = DataRetrieveState.Retrieving;
		};
		
		r.responseMethod = response=>
		{
			GA.Trace.Instance.Log(traceType.kInformation, "login_process", "return data on MountCollection " + (response.HasErrors?response.Errors.JSON:"No Errors"));

			if(response.HasErrors)
			{
				Debug.Log("response method for playerbundle has errors");
				
				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				return;
			}

			// Unlike the other retrievers, a missing status key is tolerated here and becomes an
			// empty string, which then fails the SUCCESS check.
			var status = response.ScriptData.ContainsKey ("status")?response.ScriptData.GetString("status").ToUpper():string.Empty;
			
			if(!status.Equals ("SUCCESS"))
			{
				
				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				Debug.Log(status);
				return;
			}

			r.state = DataRetrieveState.Complete;
            MonoSingleton<GameManager>.Get.metaVersion = response.ScriptData.GetString("meta_version");

        };
		
		return r;
	}

	public Retreiver CreatePlayerBundleRetrieve()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Creating data retrieval Player Data Bundle");
		var r = new Retreiver();

		r.startMethod = ()=>
		{
			GSAccount.RetrievePlayerDataBundle(r.responseMethod);
			r.state = DataRetrieveState.Retrieving;
		};

		r.responseMethod = response=>
		{
			GA.Trace.Instance.Log(traceType.kInformation, "login_process", "return data on Player Bundle " + (response.HasErrors?response.Errors.JSON:"No Errors"));
			if(response.HasErrors)
			{

				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				return;
			}

			var status = response.ScriptData.GetString("status").ToUpper ();

			if(!status.Equals ("SUCCESS"))
			{

				r.state = DataRetrieveState.Failed;
				if(r.attempts < totalAttemptsBeforeFail) r.attempts+=1;
				Debug.Log(status);
				return;
			}

            // pserver region
            string region = response.ScriptData.GetString ("photon_region");

            // Save the region to player prefs, overriding the auto-picked region
            PlayerPrefs.SetString("pserver_region", region);
            if (region == null || region == string.Empty)
            {
                PlayerPrefs.SetString("pserver_region", region);
            }

            MonoSingleton<GameManager>.Get.metaVersion = response.ScriptData.GetString("meta_version");

			// Player data is imported before Complete is set, whereas the metadata retriever sets
			// Complete first.
			MonoSingleton<GameManager>.Get.playerCloud.ImportEntirePackage(response);
			r.state = DataRetrieveState.Complete;
		};
		
		return r;
	}

	/// <summary>
	/// Builds a retriever that completes when the first global I2 localization source reports an
	/// update from Google; GlobalSources must have at least one entry, or indexing element 0
	/// throws.
	/// </summary>
	public Retreiver CreateI2LocalizationCheck()
	{
		GA.Trace.Instance.Log(traceType.kInformation, "login_process", "Creating data retrieval for i2 localization check");
		var r = new Retreiver();

		// This captured flag keeps repeated startMethod calls from adding the update handler more
		// than once, while each call still resets the state to Retrieving.
		bool waiting = false;
		r.startMethod = ()=>
		{
			Debug.Log("Starting i2 waiter");
			r.state = DataRetrieveState.Retrieving;

			if(!waiting)
			{
				Debug.Log("Global sources " + I2.Loc.LocalizationManager.GlobalSources.Length);
				var source = I2.Loc.LocalizationManager.GetSourceContaining(I2.Loc.LocalizationManager.GlobalSources[0]);

				// Initial check for changes from google
				Debug.Log("added listener i2 waiter");
				waiting = true;
				source.Event_OnSourceUpdateFromGoogle += (ls)=>
				{
					Debug.Log(ls.ToString());
					Debug.Log("i2 call back complete");
					r.state = DataRetrieveState.Complete;
				};
			}

		};

		return r;
	}
	#endregion

	#region Classes

	/// <summary>
	/// Polled by DataRetrievalProcess: None and Failed trigger a restart, and only Complete counts
	/// toward finishing.
	/// </summary>
	public enum DataRetrieveState
	{
		None,
		Retrieving,
		Failed,
		Complete
	}

	/// <summary>
	/// Mutable record shared between a factory's closures and the polling loop; ticks counts
	/// one-second passes since the last start.
	/// </summary>
	public class Retreiver
	{
		public DataRetrieveState state;
		public int attempts;
		public int ticks;

		public System.Action startMethod;
		public System.Action completeMethod;
		/// <summary>
		/// Each factory assigns this before startMethod can pass it to the request call.
		/// </summary>
		public System.Action<LogEventResponse> responseMethod;
	}

	#endregion
}
