// Plays the game as a user does, through the start's scenes and commands, and keeps what it prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Session
{
    public readonly List<string> Lines = new List<string>();

    public Session()
    {
        if (Directory.Exists("Score")) Directory.Delete("Score", true);
        Engine.Output = Lines.Add;
        Game.Start();
    }

    public Session Do(params string[] commands)
    {
        foreach (var command in commands) Game.Run(command);
        return this;
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameDataManager Data => GameDataManager.Instance;

    public static T Find<T>(string name = null) where T : Component =>
        Engine.SceneObjects.Where(o => name == null || o.name == name).Select(o => o.GetComponent<T>()).First(c => c != null);

    /// <summary>Loads a scene directly, as a stage or the title would.</summary>
    public Session Load(string scene)
    {
        SceneManager.LoadScene(scene);
        return Do("wait 1");
    }
}
