/*
 * Watches GameSparks availability and server-reported versions, and shows popups in response. A
 * coroutine polls availability after a start delay and shows a disconnect notification only after
 * failPromptCount consecutive unavailable checks. The same popup also appears when the SDK's
 * availability event reports a disconnect. Version notifications posted by GSGANet and GSAccount
 * are compared with GameManager's versions through CompareVersionString, which drives the restart
 * and update popups. GAMESPARKS_ERROR posts show a retry popup and can install the try-again
 * action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using GA;
using DoozyUI;
using GA.UI;


public class GameSparksMonitor : MonoSingleton<GameSparksMonitor>
{
    public float statusCheckTime = 1.0f;
    public int failPromptCount = 5;
	public bool failClientCheck = false;
    public float authenticationDelay = 5.0f;

	private int serverDifference = 0;
	private int clientDifference = 0;

	// Use this for initialization
	protected override void Start()
	{
		base.Start ();
        GameSparks.Core.GS.Instance.GameSparksAvailable += ConnectionStatus;

		AddListener ("GAMESPARKS_VERSION_SERVER", OnServerVersion);
		AddListener ("GAMESPARKS_VERSION_CLIENT", OnClientVersion);
		AddListener ("GAMESPARKS_VERSION_META", MetaInformationUpdate);
		AddListener ("GAMESPARKS_ERROR", OnError);
		StartCoroutine (GameSparksStatusCheck());
	}
		
	/// <summary>
	/// Any nonzero meta-version difference, older or newer, shows the restart popup; the Tutorial
	/// scene is skipped.
	/// </summary>
	void MetaInformationUpdate(EventInfo info)
	{

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Tutorial"))
            return;
		string metaVersionClient = MonoSingleton<GameManager>.Get.metaVersion;

		string metaServerVersion = info.Get<string>(0);

		serverDifference = CompareVersionString (metaVersionClient, metaServerVersion);

		if (serverDifference < 0) {
			UIManager.ShowNotification("PopupRestartClient", -1, false);
		}

		if (serverDifference > 0) {
			UIManager.ShowNotification("PopupRestartClient", -1, false);
		}
	}

	void OnAuthenticated(string result)
	{
	}

	public int promptCount = 0;
    private bool isNotificationOpen;
	IEnumerator GameSparksStatusCheck ()
	{

		// The first poll waits for authenticationDelay plus one statusCheckTime.
		yield return new WaitForSeconds (authenticationDelay);

		while (true) {
			yield return new WaitForSeconds (statusCheckTime);


			//each failed attempt will start stacking conenction notifications on top of eachother
			//to block this we implement a counter pattern where the prompt requires a 
			//certain number of failed attempts to pop
			if (GameSparks.Core.GS.Instance.Available == false) {
				promptCount++;
			} else {
				promptCount = 0;
			}

			// With the defaults (1 second, 5 failures), the popup is requested after about five
			// unavailable seconds and again on every later failing tick; isNotificationOpen keeps
			// it from stacking.
			if (promptCount >= failPromptCount) {

				ConnectionStatus (false);
			}

		}
	}
    
    public bool IsClientVersionValid
    {
        get
        {
            // clientDifference starts at 0, so the client counts as valid until a version reply
            // says otherwise.
            return clientDifference >= 0;
        }
    }

    public bool IsServerVersionValid
    {
        get
        {
            return serverDifference >= 0;
        }
    }

    void ConnectionStatus(bool connected)
	{
		SetConnectionPopup (!connected);
	}

	void SetConnectionPopup(bool show)
	{ 
        //this can occur when the conenctivity drops while the app is running in the foreground
        if (UIManager.Instance != null && show == true && isNotificationOpen == false)
        {
			UIManager.ShowNotification("NotificationDisconnectTryAgain", -1f, false);
			MonoSingleton<GameManager>.Get.tryAgainCallback = () =>
            {
				// Retrying resets the failure count and closes the first open blocker element, so
				// polling must fail failPromptCount times again before the popup returns.
				promptCount = 0;
				if (MonoSingleton<UIDoozyBlockerController>.Get.openedList.Count > 0) {
					MonoSingleton<UIDoozyBlockerController>.Get.openedList[0].GetComponent<UIElement>().Hide(false);
					isNotificationOpen = false;
				}
            };
            isNotificationOpen = true;
        }
        //reconnect succesfull, remove notification
        else if (isNotificationOpen == true && show == false && MonoSingleton<UIDoozyBlockerController>.Get.openedList.Count > 0)
        {
			MonoSingleton<UIDoozyBlockerController>.Get.openedList[0].GetComponent<UIElement>().Hide(false);
			isNotificationOpen = false;
		}

	}

	void OnError(EventInfo info)
	{
		// Argument 0 is an optional LogEventResponse and argument 1 an optional retry action;
		// posts that only pass the response leave the current try-again callback in place.
		LogEventResponse response = info.Count > 0 ? info.Get<LogEventResponse>(0): null;
		System.Action tryAgainCallback = info.Count > 1 ? info.Get<System.Action>(1) : null;

		Debug.Log ("GSError: " + (response != null ? response.Errors.JSON : string.Empty));

		Debug.Log ("Showing from error");
		UIManager.ShowNotification ("PopupDisconnectTryAgain", -1, false);

		if (tryAgainCallback != null) {
			MonoSingleton<GameManager>.Get.tryAgainCallback = tryAgainCallback;
		}

	} 

	void OnClientVersion (EventInfo info) {
		string metaVersionClient = MonoSingleton<GameManager>.Get.clientVersion;

		string metaServerVersion = info.Get<string>(0);

		clientDifference = CompareVersionString (metaVersionClient, metaServerVersion);

		// Setting failClientCheck forces the update popup whatever the versions are.
		if (failClientCheck == true) {
			clientDifference = -1;
		}

		if (clientDifference < 0) {
			UIManager.ShowNotification("PopupUpdateClient", -1, false);

		}

		if (clientDifference > 0) {
		}
	}

	void OnServerVersion (EventInfo info) {

	}

	/// <summary>
	/// Removes letters and underscores, splits on dots, and weighs the parts major*10000,
	/// minor*1000 and patch*1. A later part is only compared when the earlier ones are equal, so
	/// the sign follows the first differing part. For example, "v1.2.3" against "1.3.0" gives
	/// (2-3)*1000 = -1000, a negative result meaning vA is older. An empty part, such as from
	/// "1..2", makes int.Parse throw.
	/// </summary>
	public static int CompareVersionString (string vA, string vB) {

		vA = Regex.Replace(vA, "[A-Za-z]", string.Empty);
		vB = Regex.Replace(vB, "[A-Za-z]", string.Empty);

		vA = vA.Replace ("_", string.Empty);
		vB = vB.Replace ("_", string.Empty);

		int[] a = Array.ConvertAll (vA.Split ('.'), int.Parse);
		int[] b = Array.ConvertAll (vB.Split ('.'), int.Parse);

		int comparison = 0;

		if (a.Length > 0 && b.Length > 0) {
			comparison += (a [0] - b [0]) * 10000;
		}

		if (comparison == 0 && a.Length > 1 && b.Length > 1) {
			comparison += (a [1] - b [1]) * 1000;
		}

		if (comparison == 0 && a.Length > 2 && b.Length > 2) {
			comparison += (a [2] - b [2]) * 1;
		}


		return comparison;
	}

    public void OnApplicationQuit()
    {
        Trace.Instance.ShutDown();
        Debug.Log("GameSparksMonitor : OnApplicationQuit");
    }

    public float intenetPingTime = 5.0f;
    public void CheckInternetConnection()
    {
        StartCoroutine(CheckConnection());
    }

    IEnumerator CheckConnection(System.Action<bool> callback = null)
    {
        float startTime = Time.timeSinceLevelLoad;
        // The ping goes to a fixed public address and is polled once per frame until it finishes
        // or intenetPingTime passes.
        Ping ping = new Ping("8.8.8.8");
        Debug.Log("Checking for interner connection");

        while (true)
        {
            
            if (ping.isDone == true)
            {
                Debug.Log("Internet available");
                if (callback != null)
                    callback(true);
                    
                yield break;
            }
            if (Time.timeSinceLevelLoad - startTime > intenetPingTime)
            {
                Debug.Log("Internet NOT available");
                if (callback != null)
                    callback(false);

				// The popup appears on timeout whether or not a callback was given;
				// CheckInternetConnection passes none.
				UIManager.ShowNotification("PopupDisconnectTryAgain", -1, false);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

    }

}
