using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the launcher's scenes and plays it through the stand-in's input.</summary>
public static class Game
{
    public static readonly List<(string text, LogType type)> Logs = new List<(string, LogType)>();
    private static readonly Dictionary<string, string[]> Shipped = new StreamReader(typeof(QuestionImporter).Assembly
        .GetManifestResourceStream("questions.csv")).ReadToEnd().Split('\n').Skip(1).Where(l => l != "")
        .Select(l => l.Split(';')).ToDictionary(f => f[1]);

    static Game() => Application.logMessageReceived += (text, _, type) => { lock (Logs) Logs.Add((text, type)); };

    /// <summary>A start on a new PlayerPrefs file, or a later start on the one given.</summary>
    public static string Start(string prefs = null)
    {
        Engine.Quit();
        lock (Logs) Logs.Clear();
        PlayerPrefs.path = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Launcher.Start();
        Engine.Step();
        return PlayerPrefs.path;
    }

    public static void StartBattle()
    {
        Start();
        Do("click Play");
        Until(() => Find("Question") != null);
    }

    public static void Do(string command)
    {
        Engine.Command(command);
        Engine.Step();
        Engine.Step();
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    public static bool Logged(string text) { lock (Logs) return Logs.Any(l => l.text.Contains(text)); }
    public static CharacterBase Fighter(string slot) => Find(slot).transform.GetChild(Find(slot).transform.childCount - 1).GetComponent<CharacterBase>();

    /// <summary>Steps frames until the condition holds; over the network the frames keep to real time.</summary>
    public static void Until(Func<bool> condition, bool network = false)
    {
        for (var end = DateTime.Now.AddSeconds(20); !condition(); Engine.Step())
        {
            Assert.True(DateTime.Now < end, "timed out\n" + string.Join("\n", Logs.Skip(Logs.Count - 25).Select(l => l.text)));
            if (network) Thread.Sleep(5);
        }
    }

    /// <summary>The shipped CSV's row for the question on screen.</summary>
    public static string[] Row() => Shipped[Text("Question")];

    /// <summary>Clicks the right or a wrong answer, then plays the turn out until the next question or the game over.</summary>
    public static void Answer(bool right)
    {
        var correct = Row()[2].Split('/')[int.Parse(Row()[3])];
        Do("click " + Enumerable.Range(1, 3).Select(i => $"Answer{i}").First(a => Text(a) == correct == right));
        Until(() => Find("Question") != null || Find("GameOver") != null);
    }

    public static void LogIn(string username, string password)
    {
        Do("click Login");
        Do($"type Username {username}");
        Do($"type Password {password}");
        Do("click Submit");
    }
}
