using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One player's run of the game through the example's session, on the test's own PlayerPrefs file
/// (empty, or holding what earlier runs saved), with the log and the screen captured.
/// </summary>
public sealed class Play : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    readonly string[] args;
    public readonly StringWriter Screen = new StringWriter();
    Session session;

    public readonly StringWriter Log = new StringWriter();

    public Play(params string[] args) : this(new (string, int)[0], args) { }

    public Play((string key, int value)[] saved, params string[] args)
    {
        this.args = args;
        PlayerPrefs.Open(prefs);
        foreach (var value in saved) PlayerPrefs.SetInt(value.key, value.value);
        Restart();
    }

    /// <summary>The app is closed and started again.</summary>
    public Play Restart()
    {
        if (session != null) session.Quit();
        Console.SetError(Log);
        session = new Session(Options.Parse(args.Concat(new[] { "--prefs", prefs, "--seed", "7" }).ToArray()), Screen);
        return this;
    }

    public Play Run(params string[] commands)
    {
        foreach (var command in commands) session.Run(command);
        return this;
    }

    public string Show()
    {
        int start = Screen.ToString().Length;
        session.Run("show");
        return Screen.ToString().Substring(start);
    }

    public int Count(string logged)
    {
        return Regex.Matches(Log.ToString(), Regex.Escape(logged)).Count;
    }

    /// <summary>Starts the first category's level in English.</summary>
    public Play StartLevel(string category = "Category1")
    {
        return Run("click ENG", "click PlayLevels", "click " + category, "wait 0.2");
    }

    public static GameObject Find(string path)
    {
        return Session.Find(path);
    }

    public static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static bool Active(string path)
    {
        return Find(path).activeInHierarchy;
    }

    public static bool Tappable(string path)
    {
        return Active(path) && Get<Button>(path).interactable;
    }

    public static int Saved(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static object Field(object target, string name, object value = null)
    {
        var field = Scene.Field(target, name);
        if (value != null) field.SetValue(target, value);
        return field.GetValue(target);
    }

    /// <summary>The words of the list, in order.</summary>
    public static string[] Words
    {
        get { return Enumerable.Range(1, 10).Select(i => Text("Words/Word" + i)).Where(w => w.Length > 0).ToArray(); }
    }

    /// <summary>The letters of the shown grid, [x, y].</summary>
    public static string[,] Grid()
    {
        var rows = Session.ShownGrid().transform;
        var letters = new string[rows.childCount, rows.childCount];
        for (int y = 0; y < rows.childCount; y++)
            for (int x = 0; x < rows.childCount; x++)
                letters[x, y] = rows.GetChild(y).GetChild(x).GetComponent<Text>().text;
        return letters;
    }

    /// <summary>Every place the word can be read in the grid: its first cell and its direction.</summary>
    public static IEnumerable<(int x, int y, int dx, int dy)> Places(string word, string[,] grid)
    {
        int size = grid.GetLength(0);
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                        if ((dx != 0 || dy != 0) && Enumerable.Range(0, word.Length).All(i =>
                            x + dx * i >= 0 && x + dx * i < size && y + dy * i >= 0 && y + dy * i < size && grid[x + dx * i, y + dy * i] == word[i].ToString()))
                            yield return (x, y, dx, dy);
    }

    /// <summary>The drag from the word's first letter to its last.</summary>
    public static string DragFor(string word)
    {
        var (x, y, dx, dy) = Places(word, Grid()).First();
        return "drag " + x + " " + y + " " + (x + dx * (word.Length - 1)) + " " + (y + dy * (word.Length - 1));
    }

    /// <summary>Finds every word of the list.</summary>
    public Play Solve()
    {
        foreach (var word in Words) Run(DragFor(word));
        return this;
    }

    public void Dispose()
    {
        if (session != null) session.Quit();
        File.Delete(prefs);
    }
}
