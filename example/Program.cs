// The start: plays the host's part, as Unity would. It loads the server document named on the
// command line into the server stand-in, creates the boot scene's objects and runs frames until
// the login ends. Every Debug.Log line is printed.
using System;
using System.Collections.Generic;
using System.IO;
using DoozyUI;
using GA;
using GA.Analytic;
using GA.UI;
using GameSparks.Core;
using Prirofen.Social.Platform;
using UnityEngine;

public static class Program
{
    // The windows and notifications the login may show.
    public static readonly string[] Windows =
    {
        "PopupDisconnectTryAgain", "NotificationDisconnectTryAgain", "PopupUpdateClient", "PopupRestartClient", "PopupWait"
    };

    public static int Main(string[] args)
    {
        GSServer.Load(File.ReadAllText(args.Length > 0 ? args[0] : "example/server.json"));
        var login = BootScene();

        bool succeeded = false;
        Notification.AddListener("CONNECT_LOGINSUCCESS", info => succeeded = true, login);
        for (float time = 0; time < 60f && !succeeded && GameManager.Get.tryAgainCallback == null; time += Host.FrameTime)
        {
            Host.Step(Host.FrameTime);
        }

        Debug.Log("Login " + (succeeded ? "succeeded" : "failed") + " as '" + PlayerPrefs.GetString("gs_account_type")
            + "'; player " + PlayerCloud.GetPlayerID() + " (" + GSAccount.GetDisplayName() + "), meta data " + GameManager.Get.metaVersion
            + ", " + PlayerCloud.mdo.Count + " mount level data");
        return succeeded ? 0 : 1;
    }

    // The boot scene's objects, as the scene holds them. Returns the login process.
    public static LoginProcess BootScene()
    {
        new GameObject("UIManager").AddComponent<UIManager>();
        foreach (var name in Windows)
        {
            var window = new GameObject(name);
            window.SetActive(false);
            window.AddComponent<UIElement>().elementName = name;
        }
        new GameObject("UIDoozyBlockerController").AddComponent<UIDoozyBlockerController>();

        var game = new GameObject("GameManager");
        var manager = game.AddComponent<GameManager>();
        manager.analyticManager = game.AddComponent<AnalyticManager>();
        manager.analyticManager.analyticSystems = new List<AnalatyicSystem> { game.AddComponent<AnalatyicSystem>() };
        game.AddComponent<AnalyicEventTrigger>();
        game.AddComponent<UnityAnalyticsManager>();
        game.AddComponent<UnityAnalyticsJsonParser>();

        var net = new GameObject("GameSparks");
        net.AddComponent<GSAccount>();
        net.AddComponent<GSGANet>();
        net.AddComponent<GameSparksListener>();
        net.AddComponent<GameSparksMonitor>();
        new GameObject("SocialManager").AddComponent<SocialManager>();
        return new GameObject("LoginProcess").AddComponent<LoginProcess>();
    }
}
