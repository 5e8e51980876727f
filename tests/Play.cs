using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test from scene 0 with nothing saved, and drives the example as a player would.</summary>
public abstract class Play
{
    protected Play()
    {
        PlayerPrefs.DeleteAll();
        LevelInfo.currentlevel = LevelInfo.envType = LevelInfo.levelType = LevelInfo.distanceToTravel = 0;
        LevelInfo.driftCount = LevelInfo.airTime = LevelInfo.speedTime = LevelInfo.distriction = 0;
        LevelInfo.levelTime = 0;
        Time.timeScale = 1;
        Input.acceleration = Vector3.zero;
        Application.internetReachability = NetworkReachability.NotReachable;
    }

    protected static string Scene { get { return Engine.SceneName; } }

    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Game.Do(command);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected static string Printed(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static MainMenu Menu(int level = 0)
    {
        if (level > 0)
            PlayerPrefs.SetInt("Level", level);
        Game.Start(false);
        Game.Run(1);
        return Find<MainMenu>();
    }

    /// <summary>From the splash to the race of that level button, as a player gets there.</summary>
    protected static SUVStatePattern Race(int button, int mode = 0, int level = 0)
    {
        Menu(level);
        Do("MainMenu.LetsStart", "wait 2.1", "MainMenu.SelectMode " + mode, "MainMenu.SelectLevel " + button, "MainMenu.Play", "wait 0.1");
        return Find<SUVStatePattern>();
    }

    /// <summary>Wins the destruction race of level 5 with that level saved, and waits for the results.</summary>
    protected static GameOver Results(int level)
    {
        Race(4, 0, level);
        Do("hit", "hit", "hit", "hit", "wait 3");
        return Find<GameOver>();
    }
}
