using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh play session and PlayerPrefs file, with the log collected.</summary>
public abstract class GameTest : IDisposable {
    protected readonly string prefs = Path.GetTempFileName();
    protected readonly List<string> log = new List<string>();

    protected GameTest() {
        File.Delete(prefs);
        Config.LevelsCount = 50;
        Config.Debug = false;
        Config.DebugLevel = 0;
        Config.LogToConsole = true;
        Config.EditLevelMode = false;
        Player.Output = TextWriter.Null;
        Player.Reset(prefs);
        Listen();
    }

    void Listen() => Application.logMessageReceived += (message, stack, type) => log.Add(type + ": " + message);

    /// <summary>Boots the host's scenes and runs until the main menu is shown.</summary>
    protected void Boot(int editLevel = 0) {
        Host.Scenes.Boot(prefs, editLevel);
        Listen();
        Player.Run(3);
    }

    /// <summary>A canvas with a raycaster, as level parts sit under in the game.</summary>
    protected static Transform Canvas() {
        var go = new GameObject("Canvas", typeof(RectTransform));
        go.AddComponent<Canvas>();
        go.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        go.transform.localScale = Vector3.one * 0.01f;
        return go.transform;
    }

    protected static GameObject Find(string path) => Player.Find(path);

    /// <summary>An inactive canvas for level parts, as a prefab holds them; SetActive(true) wakes them.</summary>
    protected static Transform Root() { var c = Canvas(); c.gameObject.SetActive(false); return c; }

    protected static string Text(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;
    protected int Said(string what) => log.Count(l => l == "Log: " + what);
    protected void NoExceptions() => Assert.DoesNotContain(log, l => l.StartsWith("Exception"));

    protected static void Tap(string path, float wait = 0.02f) {
        Player.Tap(Find(path));
        Player.Run(wait);
    }

    public void Dispose() => File.Delete(prefs);
}
