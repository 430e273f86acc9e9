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

    /// <summary>
    /// Starts the game at GameLoader on these saved values, as a player would, then loads scene.
    /// </summary>
    public static void Game(string scene, params (string key, int value)[] prefs)
    {
        Fresh();
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Scenes.Register();
        EngineHost.LoadScene("GameLoader");
        EngineHost.Run(0.2f);
        if (scene != "GameLoader" && scene != "MainMenu")
        {
            EngineHost.LoadScene(scene);
        }
    }

    /// <summary>Plays Scene n from the loader, past its opening fade, and returns the player.</summary>
    public static Transform Level(int n = 1, params (string key, int value)[] prefs)
    {
        Game("Scene" + n, prefs);
        EngineHost.Run(0.3f);
        return Commands.Find<Transform>("Player");
    }

    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Time.timeScale = 1f;
        // The options as a fresh install has them; the loader sets them anew from saved values.
        e_loadableData.sounds = e_loadableData.music = e_loadableData.record = true;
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
