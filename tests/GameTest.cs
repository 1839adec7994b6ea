using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game scene on a fresh save and drives it with the example's commands.
/// </summary>
public abstract class GameTest
{
    static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "shooter-tests-prefs-" + Environment.ProcessId + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        TJCfg.adOpen = true;
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Start();
    }

    /// <summary>
    /// Loads the scene as the app's start does; after EngineHost.Reset it is a restart.
    /// </summary>
    protected static void Start()
    {
        GameScene.Build();
        EngineHost.Run(1);
    }

    protected static MrSave Save => MrGameController.mrSave;

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
    }

    protected static GameObject Find(string name) => Builder.Find(name);

    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    protected static bool Shown(string name) => Find(name) != null;

    protected static GameObject Level => MrGameController.Instance.currentLevelObj;

    /// <summary>
    /// Opens the normal list and starts level id from it, waiting out the chapter intro.
    /// </summary>
    protected static void PlayNormal(int id)
    {
        Do("click norListBtn", "wait 0.5", "click Level" + id + "/levelBtn", "wait 2.5");
    }

    /// <summary>
    /// Presses and releases the pointer at world point (x, y), then lets the shot fly.
    /// </summary>
    protected static void Shoot(float x, float y, float seconds = 2)
    {
        Do($"mouse {x} {y} down", $"mouse {x} {y} up", $"wait {seconds}");
    }

    /// <summary>
    /// Runs the commands, or the action, and returns what they logged.
    /// </summary>
    protected static string Output(params string[] commands) => Output(() => Do(commands));

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
