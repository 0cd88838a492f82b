/*
 * Helpers that reset the engine and boot with an optionally edited server document, then observe
 * the game by recording notification names in post order, listing open windows and capturing
 * console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GA.UI;
using GameSparks.Core;
using UnityEngine;

// Starts the boot scene of example/ on a fresh engine, with the example's server document,
// changed as a test needs.
public static class Boot
{
    /// <summary>
    /// Parses server.json from the test output folder anew on each call, so one test's edits to the
    /// document do not reach the next.
    /// </summary>
    public static JsonNode Document()
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server.json")));
    }

    /// <summary>
    /// Host.Reset runs first, change edits the parsed document before GSServer loads it, and prefs
    /// runs after loading but before the boot scene starts.
    /// </summary>
    public static LoginProcess Start(Action<JsonNode> change = null, Action prefs = null)
    {
        Host.Reset();
        var document = Document();
        if (change != null) change(document);
        GSServer.Load(document.ToJsonString());
        if (prefs != null) prefs();
        return Program.BootScene();
    }

    /// <summary>
    /// Each listener appends its own name, so the returned list grows in post order as events
    /// arrive after this call.
    /// </summary>
    public static List<string> Record(UnityEngine.Object owner, params string[] names)
    {
        var posted = new List<string>();
        foreach (var name in names)
        {
            Notification.AddListener(name, info => posted.Add(name), owner);
        }
        return posted;
    }

    public static string[] Open()
    {
        // Names of the windows the blocker controller lists as opened, which the tests check with
        // Contains.
        return UIDoozyBlockerController.Get.openedList.Select(window => window.name).ToArray();
    }

    public static StringWriter Output()
    {
        var output = new StringWriter();
        // Console writes after this call go into the returned writer, which tests search for
        // expected lines.
        Console.SetOut(output);
        return output;
    }
}
