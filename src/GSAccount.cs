/*
 * Handles player authentication and account data against GameSparks. The login methods (username
 * and password, device id, Facebook, Google Play, Game Center) send one request each and report
 * the result through an optional LoginResultCallback; on success several also record the account
 * type in PlayerPrefs. The display name, password and account name are kept in PlayerPrefs, and
 * the display name is also synced with the server and with PlayerCloud. The Retrieve methods send
 * LogEventRequests; on error they post GAMESPARKS_ERROR for GameSparksMonitor and do not call
 * their callback.
 */
using System;
using DoozyUI;
using Facebook.MiniJSON;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using GA;

public class GSAccount : MonoBehaviour
{
	public const int LOGIN_ATTEMPT_DURATION = 10;
	/// <summary>
	/// Static and created only in Start, so LoginWithDeviceID must run after a GSAccount's Start so
	/// that the segments it serializes exist.
	/// </summary>
	static SegmentModel segments;
    // Use this for initialization
    void Start ()
    {
		segments = new SegmentModel ();
		segments.bundle_id = Application.bundleIdentifier;
		segments.stage = "live";
		GSGANet.Init ();
    }

	public delegate void LoginResultCallback (bool connected);
	
	public static void LoginWithGSAccount (string name, string password, LoginResultCallback callback = null, bool registerOnFail = true)
	{
		// LOGIN_ATTEMPT_DURATION is passed to Send along with the response handler.
		new AuthenticationRequest()
            .SetUserName(name)
            .SetPassword(password).SetDurable(true).Send ((response) => {

				Debug.Log ("Login response " + response.JSONString);

                if (!response.HasErrors)
                {
                    Debug.Log("Success login with GS account");

					if (callback != null) {
						// The callback runs before the account type is written, so a callback that
						// reads "gs_account_type" still sees the previous value.
						callback.Invoke (true);
					}
					PlayerPrefs.SetString ("gs_account_type", "gsaccount");
                }
                else
				{
					Debug.Log ("Failure login with GS account");

				   // The two reset checks are independent and do not return. For
				   // DETAILS=UNRECOGNISED, NewPlayer false and registerOnFail true, GameManager is
				   // destroyed, SplashDev starts loading, and RegisterAccount is still sent; the
				   // caller's result then comes from registration instead of from a false here.
				   if (response.Errors.ContainsKey ("DETAILS") && response.Errors.GetString ("DETAILS").Equals ("UNRECOGNISED")) {
						UnityEngine.Object.Destroy(MonoSingleton<GameManager>.Get.gameObject);
						UnityEngine.SceneManagement.SceneManager.LoadScene("SplashDev");

					} 

					if (response.Errors.ContainsKey ("USERNAME") && response.Errors.GetString ("USERNAME").Equals ("TAKEN")) {
						UnityEngine.Object.Destroy(MonoSingleton<GameManager>.Get.gameObject);
						UnityEngine.SceneManagement.SceneManager.LoadScene("SplashDev");
					}

					if (response.Errors.ContainsKey ("DETAILS") && response.Errors.GetString ("DETAILS").Equals ("UNRECOGNISED") && response.NewPlayer == false && registerOnFail) {
						RegisterAccount (name, password, callback);
						return;
					}


                    //handle login failure here...
					if (callback != null) {
						callback.Invoke (false);
					}
                }
            }, LOGIN_ATTEMPT_DURATION);
	}

	/// <summary>
	/// Registers a new account using the name as both user name and display name. On success it
	/// reports true, then pushes the display name to the server and stores the password locally.
	/// </summary>
	public static void RegisterAccount (string name, string password, LoginResultCallback callback = null)
	{
		new RegistrationRequest()
            .SetDurable(true)
            .SetDisplayName(name)
			.SetUserName(name)
			.SetPassword(password).Send((response) => {
			if (!response.HasErrors)
			{
				Debug.Log("Registration Successfull...");
				if (callback != null) {
					callback.Invoke (true);
				}
				// SetDisplayName sends its own request, so the name is confirmed by the server
				// after the callback has already run.
				SetDisplayName(name);
				SetPassword(password);
			}
			else
			{
				// will get here if the details you registered with are not correct

				Debug.Log("Registration Failed " + response.Errors.JSON);

				if (callback != null) {
					// Failure is reported before the USERNAME=TAKEN reset, so the callback runs
					// while the current scene is still loaded.
					callback.Invoke (false);
				}

				if (response.Errors.ContainsKey("USERNAME") && response.Errors.GetString("USERNAME").Equals("TAKEN")) {
					UnityEngine.Object.Destroy(MonoSingleton<GameManager>.Get.gameObject);
					UnityEngine.SceneManagement.SceneManager.LoadScene("SplashDev");
				}
			}
		});
	}

    public static void LoginWithDeviceID(string name, LoginResultCallback callback = null)
    {
        // The segments become a JSON object with bundle_id and stage keys, for example
        // {"bundle_id":"<app id>","stage":"live"}.
        string segmentJSON = JsonUtility.ToJson(segments);

        Trace.Instance.Log(GA.traceType.kError, "login_process", "Login with Device");

        new DeviceAuthenticationRequest().SetDurable(true).SetSegments(new GSRequestData(segmentJSON)).Send((response) => {
            Trace.Instance.Log(GA.traceType.kError, "login_process", "Login with Device result " + !response.HasErrors);
            if (!response.HasErrors)
            {
                Debug.Log("Success login with DeviceID");
				if (callback != null) {
					callback.Invoke (true);
				}
            }
            else
            {

                Debug.Log("Failure login with DeviceID");

                if (callback != null) {
                    callback.Invoke(false);
                }

                // The trace log is sent only when device login fails.
                Trace.Instance.SendLog();
                //handle login failure here...
            }
        });
    }

    public static void LoginFacebook(string token, LoginResultCallback callback = null)
    {
        new FacebookConnectRequest()
        .SetAccessToken(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString)
        .SetDoNotLinkToCurrentPlayer(false)
        .SetSwitchIfPossible(true)
        .SetSyncDisplayName(false)
        .Send((response) => {
			
            if (response.HasErrors)
            {
                Debug.Log("FacebookConnectRequest Error");
				if (callback != null) {
					callback.Invoke (false);
				}
            }
            else
            {
                Debug.Log("FacebookConnectRequest Complete");
				if (callback != null) {
					callback.Invoke (true);
				}
				PlayerPrefs.SetString ("gs_account_type", "fbaccount");
				Notification.Post ("UPDATE_FACEBOOK");
            }

			// Runs on both success and error, re-sending the locally stored display name.
			SetDisplayName(PlayerPrefs.GetString("gs_displayname"));


        });

    }

    public static void LoginGooglePlay(string token, LoginResultCallback callback = null)
    {
        new GooglePlayConnectRequest()
        .SetAccessToken(token)
        .SetDoNotLinkToCurrentPlayer(false)
        .SetSwitchIfPossible(true)
        .Send((response) => {
            if (response.HasErrors)
            {
                Debug.Log("GooglePlayConnectRequest Error");
				if (callback != null) {
					callback.Invoke (false);
				}
            }
            else
            {
                Debug.Log("GoogleplayConnectRequest Complete");
				if (callback != null) {
					callback.Invoke (true);
				}
				PlayerPrefs.SetString ("gs_account_type", "gpaccount");
            }

            

        });
    }

    public static void LoginGameCenter(string token, LoginResultCallback callback = null)
    {
        new GameCenterConnectRequest()
        .SetDisplayName(PlayerPrefs.GetString("gs_displayname"))
        .SetExternalPlayerId(Social.localUser.id)
        .SetDoNotLinkToCurrentPlayer(false)
        .SetSwitchIfPossible(true)
        .Send((response) => {
            if (response.HasErrors)
            {
                Debug.Log("GameCenter ConnectRequest Error");
				if (callback != null) {
					callback.Invoke (false);
				}
            }
            else
            {
                Debug.Log("GameCenter ConnectRequest Complete");
				if (callback != null) {
					callback.Invoke (true);
				}
				PlayerPrefs.SetString ("gs_account_type", "gcaccount");
            }

        });
    }

	/// <summary>
	/// Prefers the name in PlayerCloud info, falls back to PlayerPrefs, and copies the result into
	/// PlayerPrefs when that entry is empty. For example, with a cloud name "Ann" and no stored
	/// name, it returns "Ann" and saves it. With neither, it may return null or empty.
	/// </summary>
	public static string GetDisplayName ()
	{
		string name = null;

		if (PlayerCloud.GetInfo () != null) {
			name = PlayerCloud.GetInfo ().name;
		}

		if (string.IsNullOrEmpty (name)) {
			name = PlayerPrefs.GetString("gs_displayname");
		}

		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("gs_displayname"))) {
			PlayerPrefs.SetString ("gs_displayname", name);
		}
		return name;
	}

     /// <summary>
     /// Stores a non-empty name locally, then sends it to the server. The method returns true at
     /// once, before any reply.
     /// </summary>
     public static bool SetDisplayName(string name)
    {
        Debug.Log("Setting display name to " + name);
		if (!string.IsNullOrEmpty (name)) {
			PlayerPrefs.SetString("gs_displayname", name);
		}

        new ChangeUserDetailsRequest()
            .SetDisplayName(name)
            .SetDurable(true)
            .Send((response)
            =>
            {
				if (!response.HasErrors) {
					// The server's reply name overrides the one that was sent and is copied into
					// PlayerPrefs and into both PlayerCloud views.
					name = response.ScriptData.GetString ("name");
					if (!string.IsNullOrEmpty (name)) {
						PlayerPrefs.SetString ("gs_displayname", name);
					}


					if (PlayerCloud.GetInfoDict () == null) {
						// Without PlayerCloud data loaded, only PlayerPrefs is updated.
						return;
					}

					var dict = PlayerCloud.GetInfoDict ();
					dict ["name"] = name;

					PlayerCloud.GetInfo ().name = name;
				} else {
					// On error the try-again button resends the same name, because name is only
					// reassigned on the success path.
					MonoSingleton<GameManager>.Get.tryAgainCallback = () => {
						SetDisplayName (name);
					};
				}
            });
        return true;
    }

    public static void SetPassword(string pwd)
    {
		PlayerPrefs.SetString("gs_accountpassword",pwd);
    }

    public static string GetPasword()
    {
        return PlayerPrefs.GetString("gs_accountpassword");
    }

    public static void SetAccountName(string name)
    {
		PlayerPrefs.SetString("gs_accountname", name);
    }

    public static string GetAccountName()
    {
        return PlayerPrefs.GetString("gs_accountname");
    }

    public static string GetUserID()
    {
        return PlayerCloud.GetPlayerID();
    }

	public static void RetrievePlayerDataBundle (Action<LogEventResponse> callback) {
		new LogEventRequest()
		.SetEventKey("retrieve_player_bundle")
		.SetDurable(true)
		.SetEventAttribute ("bundle_id", Application.bundleIdentifier)
		.SetEventAttribute ("language", I2.Loc.LocalizationManager.CurrentLanguageCode)
		.Send((response) =>
			{
				if (!response.HasErrors) {
					// Feeds GameSparksMonitor.OnClientVersion, which compares this against
					// GameManager.clientVersion and may show the update popup.
					Notification.Post ("GAMESPARKS_VERSION_CLIENT", response.ScriptData.GetString ("client_version"));

				} else {
					// Only the response is posted, so GameSparksMonitor.OnError shows its popup
					// without changing the try-again callback.
					Notification.Post ("GAMESPARKS_ERROR", response);
					return;
				}
				callback (response);

			});
	}

	public static void RetrieveMetaDataBundle (Action<LogEventResponse> callback) {
		new LogEventRequest()
		.SetEventKey("retrieve_meta_data")
		.SetMaxResponseTimeInSeconds (5)
		.SetDurable (true)
		.Send((response) =>
			{
				if (!response.HasErrors) {

				} else {
					Notification.Post ("GAMESPARKS_ERROR", response);
					return;
				}
				callback(response);

			});
	}

	public static void RetrieveApiKeys (Action<LogEventResponse> callback) {
		new LogEventRequest()
			.SetEventKey("retrieve_api_keys")
		.SetEventAttribute ("key_list_id", MonoSingleton<GameManager>.Get.prodInfo.builtTypeCode)
		.SetDurable (true)
			.SetMaxResponseTimeInSeconds (5)
		.Send((response) =>
			{
					

				if (!response.HasErrors) {
					// The whole script-data JSON of the reply is stored under the PlayerPrefs key
					// "t".
					PlayerPrefs.SetString("t",response.ScriptData.JSON);
				} else {
					Notification.Post ("GAMESPARKS_ERROR", response);
					return;
				}

				callback(response);

			});
	}

	/// <summary>
	/// Serialized by JsonUtility, so these field names become the segment keys sent with device
	/// authentication.
	/// </summary>
	[Serializable]
	public class SegmentModel
	{
		public string bundle_id;
		public string stage;
	}
}
