/*
 * Exercises connection handling against a scripted server on a stepped clock. Boot.Start begins a
 * login and can edit the server's JSON document first, Host.Run and Host.Step advance time, and
 * GSServer calls switch availability or reload the document mid-test. Results are read from the
 * open popups, the log output, posted notifications and callback lists.
 */
using System;
using System.Collections.Generic;
using GA;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
    /// <summary>
    /// Steps exactly one frame after sending, so it returns the response delivered within that
    /// frame, or null if the callback has not run by then.
    /// </summary>
    private static LogEventResponse Answer(string eventKey)
    {
        LogEventResponse answer = null;
        new LogEventRequest().SetEventKey(eventKey).Send(response => answer = response);
        Host.Step(Host.FrameTime);
        return answer;
    }

    [Fact]
    public void AServerDownForFailPromptCountChecksOffersTryAgainAndIsHiddenWhenUp()
    {
        var login = Boot.Start(doc => doc["available"] = false);
        // At 8.5 s the try-again prompt is still closed; 2 s later it is the only open window and
        // a try-again callback is stored on the game manager.
        Host.Run(5f + 3.5f);
        Assert.DoesNotContain("NotificationDisconnectTryAgain", Boot.Open());

        Host.Run(2f);
        Assert.Equal(new[] { "NotificationDisconnectTryAgain" }, Boot.Open());
        Assert.NotNull(GameManager.Get.tryAgainCallback);

        // The server coming back closes the prompt without a frame step, and the waiting login
        // then completes.
        GSServer.SetAvailable(true);
        Assert.Empty(Boot.Open());
        Host.Run(10f);
        Assert.True(login.done);
    }

    [Fact]
    public void ADurableLoginSentWhileTheServerDropsIsAnsweredWhenItIsBack()
    {
        var login = Boot.Start();
        var output = Boot.Output();
        // Steps up to 100 frames until the device login is logged, so the drop below hits a
        // request that is still outstanding.
        for (int frame = 0; frame < 100 && !output.ToString().Contains("Logging in as Device"); frame++) Host.Step(Host.FrameTime);
        GSServer.SetAvailable(false);
        Host.Run(3f);
        GSServer.SetAvailable(true);
        Host.Run(10f);

        Assert.True(login.done);
        // Exactly one matching line means the request was answered once the server came back, not
        // sent a second time.
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("Logging in as Device"));
    }

    [Fact]
    public void ServerErrorsAndVersionsShowTheirPopups()
    {
        var login = Boot.Start();
        Host.Run(10f);
        Action tryAgain = () => { };

        // The unknown event's error response opens the disconnect popup and stores this very
        // delegate instance as the try-again callback.
        Notification.Post("GAMESPARKS_ERROR", Answer("unknown_event"), tryAgain);
        Assert.Equal(new[] { "PopupDisconnectTryAgain" }, Boot.Open());
        Assert.Same(tryAgain, GameManager.Get.tryAgainCallback);

        // 3.2.0 is the meta version the default document delivers at login, so only the newer
        // 3.3.0 opens the restart popup.
        Notification.Post("GAMESPARKS_VERSION_META", "3.2.0");
        Assert.DoesNotContain("PopupRestartClient", Boot.Open());
        Notification.Post("GAMESPARKS_VERSION_META", "3.3.0");
        Assert.Contains("PopupRestartClient", Boot.Open());
    }

    [Fact]
    public void VersionsCompareByMajorMinorAndPatchIgnoringLettersAndUnderscores()
    {
        // The first differing part decides, scaled by 10000, 1000 or 1: patch 3 - 10 gives -7,
        // minor 3 - 2 gives 1000, and 2.4.0 against 1.15.0 gives 10000 despite its smaller minor.
        // A leading letter and an underscore suffix are ignored.
        Assert.Equal(0, GameSparksMonitor.CompareVersionString("v1.2.3", "1.2.3"));
        Assert.Equal(-7, GameSparksMonitor.CompareVersionString("1.2.3", "1.2.10"));
        Assert.Equal(1000, GameSparksMonitor.CompareVersionString("1.3.1", "1.2.1_0"));
        Assert.Equal(-10000, GameSparksMonitor.CompareVersionString("1.9", "2.9.4"));
        Assert.Equal(10000, GameSparksMonitor.CompareVersionString("2.4.0", "1.15.0"));
    }

    [Fact]
    public void TheMonitorChecksTheInternetAndTakesTheSceneTimersSettings()
    {
        Boot.Start();
        var timer = new GameObject("timer").AddComponent<GameSparksMonitorSceneTimer>();
        timer.statusCheckTime = 2;
        timer.failPromptCount = 3;
        var output = Boot.Output();
        Host.Step(Host.FrameTime);
        Assert.Equal(2f, GameSparksMonitor.Get.statusCheckTime);
        Assert.Equal(3, GameSparksMonitor.Get.failPromptCount);

        GameSparksMonitor.Get.CheckInternetConnection();
        // The check completes outside the stepped clock, so each frame also sleeps 10 ms of real
        // time, allowing about one second before the assertion.
        for (int frame = 0; frame < 100 && !output.ToString().Contains("Internet available"); frame++)
        {
            System.Threading.Thread.Sleep(10);
            Host.Step(Host.FrameTime);
        }
        Assert.Contains("Internet available", output.ToString());
    }

    [Fact]
    public void PushedMessagesArePostedAndHandedOn()
    {
        var login = Boot.Start();
        Host.Run(10f);
        Assert.Equal(200, GameManager.Get.globalSettings.match.matchMakingRange);

        var posted = new List<string>();
        var handed = new List<string>();
        // The posted argument is the message data serialized as JSON, while the handler delegate
        // gets the event id and the data object itself.
        Notification.AddListener("data_update_store", info => posted.Add(info.Get<string>(0)), login);
        GameSparksListener.Get.handlerDelegates += (eventId, data) => handed.Add(eventId + " " + data.GetString("shelf"));
        ScriptMessage.Listener(new ScriptMessage(new GSData(new Dictionary<string, object>
        {
            { "event", "data_update_store" },
            { "data", new Dictionary<string, object> { { "shelf", "gems" } } }
        })));
        Assert.Equal(new[] { "{\"shelf\":\"gems\"}" }, posted);
        Assert.Equal(new[] { "data_update_store gems" }, handed);
    }

    [Fact]
    public void ResponsesPostTheirVersionsAndCallBackByStatus()
    {
        Boot.Start(doc => doc["events"]["refused"] = new System.Text.Json.Nodes.JsonObject { ["meta_version"] = "3.2.0", ["client_version"] = "1.0.0" });
        Host.Run(10f);
        var calls = new List<string>();
        var versions = Boot.Record(GameManager.Get, "GAMESPARKS_VERSION_META", "GAMESPARKS_VERSION_CLIENT");

        // Only retrieve_meta_data counts as success; across the three calls two pairs of version
        // notifications are posted, meta before client each time.
        GSGANet.ResponseVersionHandler(Answer("retrieve_meta_data"), () => calls.Add("success"), () => calls.Add("fail"));
        GSGANet.ResponseVersionHandler(Answer("refused"), () => calls.Add("success"), () => calls.Add("fail"));
        GSGANet.ResponseVersionHandler(Answer("unknown_event"), () => calls.Add("success"), () => calls.Add("fail"));

        Assert.Equal(new[] { "success", "fail", "fail" }, calls);
        Assert.Equal(new[] { "GAMESPARKS_VERSION_META", "GAMESPARKS_VERSION_CLIENT", "GAMESPARKS_VERSION_META", "GAMESPARKS_VERSION_CLIENT" }, versions);

        var answers = new List<bool>();
        // After a document with no events is loaded, the second bundle call adds nothing within
        // its frame, leaving a single error-free answer.
        GSAccount.RetrieveMetaDataBundle(response => answers.Add(response.HasErrors));
        Host.Step(Host.FrameTime);
        GSServer.Load("{ \"available\": true, \"events\": { } }");
        GSAccount.RetrieveMetaDataBundle(response => answers.Add(response.HasErrors));
        Host.Step(Host.FrameTime);
        Assert.Equal(new[] { false }, answers);
    }
}
