/*
 * Runs the login flow end to end against the scripted server. Boot.Start takes an edit of the
 * server document and a step that seeds PlayerPrefs before login, and the stored "gs_account_type"
 * selects device, game account or platform login. Results are read from login.done, the log
 * output, PlayerPrefs, the cloud data classes and the open popups, and a failing account or
 * platform login falls back to device login.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Facebook.Unity;
using GA;
using GameSparks.Core;
using Prirofen.Social.Platform;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void DeviceLoginRetrievesTheServerDataAndPostsInstallOnlyOnTheFirstLogin()
    {
        var login = Boot.Start();
        // Records, in order, which of the two notifications the login posts.
        var posted = Boot.Record(login, "CONNECT_LOGINSUCCESS", "INSTALL");
        Host.Run(10f);

        Assert.True(login.done);
        Assert.Equal(new[] { "CONNECT_LOGINSUCCESS", "INSTALL" }, posted);
        // After device login the account type has been stored for the next start.
        Assert.True(PlayerPrefs.HasKey("gs_account_type"));
        Assert.Equal("58f1c0de", PlayerCloud.GetPlayerID());
        Assert.Equal("Rider", PlayerCloud.GetInfo().name);
        Assert.Equal("12", PlayerCloud.mdo[0].skills[0].id);
        Assert.Equal(new List<int> { 0, 400, 800, 1200 }, MetaCloud.gs_mdo.GetIntList("prestige_arena_table"));
        Assert.Equal("a1b2c3", ApiKeyLibrary.Get.keys["analytics"]);
        Assert.Equal("3.2.0", GameManager.Get.metaVersion);

        // With metric_installed already set before this second login, only the success
        // notification is posted and INSTALL is not.
        login = Boot.Start(prefs: () => PlayerPrefs.SetString("metric_installed", "true"));
        posted = Boot.Record(login, "CONNECT_LOGINSUCCESS", "INSTALL");
        Host.Run(10f);
        Assert.Equal(new[] { "CONNECT_LOGINSUCCESS" }, posted);
    }

    [Fact]
    public void AnOutdatedClientOffersTryAgain()
    {
        // A client version above this build's in the player bundle response stops the login; the
        // try-again callback is compared with the login's own TryAgain by delegate equality.
        var login = Boot.Start(doc => doc["events"]["retrieve_player_bundle"]["client_version"] = "2.0.0");
        Host.Run(10f);

        Assert.False(login.done);
        Assert.Contains("PopupUpdateClient", Boot.Open());
        Assert.Contains("PopupDisconnectTryAgain", Boot.Open());
        Assert.Equal(login.TryAgain, GameManager.Get.tryAgainCallback);
    }

    [Fact]
    public void AFailedRetrievalIsRetriedUntilItCompletes()
    {
        // The full document is saved as JSON before the api keys event is removed, so it can be
        // restored later in the test.
        var document = Boot.Document().ToJsonString();
        var login = Boot.Start(doc => doc["events"].AsObject().Remove("retrieve_api_keys"));
        Host.Run(8f);
        Assert.False(login.done);
        // Without that event the keys stay unset, yet the login keeps retrying; reloading the full
        // document lets a later attempt complete within 20 s.
        Assert.Null(ApiKeyLibrary.Get.keys);

        GSServer.Load(document);
        Host.Run(20f);
        Assert.True(login.done);
        Assert.Equal("d4e5f6", ApiKeyLibrary.Get.keys["ads"]);
    }

    [Fact]
    public void GameAccountLogsInWithTheStoredNameAndPassword()
    {
        var login = Boot.Start(prefs: () =>
        {
            // The setters store the name and password before the login reads them on the game
            // account path.
            PlayerPrefs.SetString("gs_account_type", LoginProcess.ACCOUNT_TYPE_GS);
            GSAccount.SetAccountName("rider");
            GSAccount.SetPassword("secret");
        });
        var output = Boot.Output();
        Host.Run(10f);

        Assert.True(login.done);
        Assert.Contains("Success login with GS account", output.ToString());
        Assert.DoesNotContain("DeviceID", output.ToString());
        Assert.Equal(LoginProcess.ACCOUNT_TYPE_GS, PlayerPrefs.GetString("gs_account_type"));
    }

    [Fact]
    public void AWrongPasswordFallsBackToDeviceLogin()
    {
        var login = Boot.Start(prefs: () =>
        {
            PlayerPrefs.SetString("gs_account_type", LoginProcess.ACCOUNT_TYPE_GS);
            GSAccount.SetAccountName("rider");
            GSAccount.SetPassword("wrong");
        });
        var manager = GameManager.Get;
        var output = Boot.Output();
        Host.Run(10f);

        Assert.True(login.done);
        Assert.Contains("Failure login with GS account", output.ToString());
        Assert.Contains("Success login with DeviceID", output.ToString());
        // Uses == because the engine reports a destroyed object as null while the reference itself
        // is not null, so this shows the old game manager was destroyed.
        Assert.True(manager == null);
        Assert.Equal("SplashDev", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RegisteredAccountsAndDisplayNames()
    {
        var login = Boot.Start();
        Host.Run(10f);
        var results = new List<bool>();

        GSAccount.RegisterAccount("newcomer", "pw", ok => results.Add(ok));
        Host.Run(1f);
        Assert.Equal(new[] { true }, results);
        // Registering stores the password and takes the account name as the display name.
        Assert.Equal("pw", GSAccount.GetPasword());
        Assert.Equal("newcomer", GSAccount.GetDisplayName());

        GSAccount.LoginWithGSAccount("newcomer", "pw", ok => results.Add(ok));
        // The manager is taken before the game account login destroys it; registering "rider", the
        // account name the document already knows, must fail.
        var manager = GameManager.Get;
        GSAccount.RegisterAccount("rider", "other", ok => results.Add(ok));
        Host.Run(1f);
        Assert.Equal(new[] { true, true, false }, results);
        Assert.True(manager == null);
        Assert.Equal(LoginProcess.ACCOUNT_TYPE_GS, PlayerPrefs.GetString("gs_account_type"));

        // A new display name reaches the stored pref, the cloud player info and the account getter
        // within a second.
        GSAccount.SetDisplayName("Knight");
        Host.Run(1f);
        Assert.Equal("Knight", PlayerPrefs.GetString("gs_displayname"));
        Assert.Equal("Knight", PlayerCloud.GetInfoDict()["name"]);
        Assert.Equal("Knight", GSAccount.GetDisplayName());
    }

    [Theory]
    [InlineData(LoginProcess.ACCOUNT_TYPE_GP, "GoogleplayConnectRequest Complete")]
    [InlineData(LoginProcess.ACCOUNT_TYPE_GC, "GameCenter ConnectRequest Complete")]
    [InlineData(LoginProcess.ACCOUNT_TYPE_FB, "FacebookConnectRequest Complete")]
    public void PlatformLoginsConnectThroughTheirPlatform(string accountType, string connected)
    {
        var login = Boot.Start(prefs: () => PlayerPrefs.SetString("gs_account_type", accountType));
        // The platform user id and Facebook token are set after Boot.Start but before time runs;
        // only the Facebook path leaves the social manager connected.
        UnityEngine.Social.localUser.id = "player-7";
        AccessToken.CurrentAccessToken = new AccessToken("fb-token");
        var output = Boot.Output();
        Host.Run(10f);

        Assert.True(login.done);
        Assert.Contains(connected, output.ToString());
        Assert.DoesNotContain("DeviceID", output.ToString());
        Assert.Equal(accountType, PlayerPrefs.GetString("gs_account_type"));
        Assert.Equal(accountType == LoginProcess.ACCOUNT_TYPE_FB, SocialManager.Get.IsConnected());
    }

    [Fact]
    public void AFailedPlatformLoginFallsBackToDeviceLogin()
    {
        var login = Boot.Start(prefs: () => PlayerPrefs.SetString("gs_account_type", LoginProcess.ACCOUNT_TYPE_GP));
        // An empty platform user id ends the Google Play path before any connect request, and
        // device login follows.
        UnityEngine.Social.localUser.id = "";
        var output = Boot.Output();
        Host.Run(10f);

        Assert.True(login.done);
        Assert.Contains("Success login with DeviceID", output.ToString());
        Assert.DoesNotContain("GoogleplayConnectRequest", output.ToString());
    }
}
