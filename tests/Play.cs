using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds and loads a scene with the engine's host calls, with a MessengerCleaner as every game
/// scene has, on a PlayerPrefs file of the test's own.
/// </summary>
static class Play
{
    public static void Load(Action build)
    {
        Fresh();
        EngineHost.RegisterScene("Test", () =>
        {
            Add<MessengerCleaner>();
            build();
        });
        EngineHost.LoadScene("Test");
    }

    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Time.timeScale = 1f;
        Application.platform = RuntimePlatform.LinuxPlayer;
    }

    public static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>What the game printed while run ran: sounds, logs, scene loads.</summary>
    public static string Output(Action run)
    {
        TextWriter old = Console.Out;
        StringWriter into = new StringWriter();
        Console.SetOut(into);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(old);
        }
        return into.ToString();
    }
}
