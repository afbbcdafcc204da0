/*
 * Gives each test fixture a freshly built game and the means to drive it: the constructor clears
 * shared statics and saved values, seeds randomness and redirects the console before building, and
 * Dispose puts the console back. Helpers run host commands or single frames, read and write
 * private fields by reflection, and count printed lines. Because statics and the console are
 * shared by all tests, the assembly attribute runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Lays out the example's scene afresh for each test, with static state and saved values cleared,
// and drives it as the host does.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The real console is kept so Dispose can restore it; whatever is printed in between goes to
    /// output.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly GameControllerScript game;

    protected GameTest()
    {
        Host.Clear();
        // DeleteAll also rewrites the prefs file empty, so values saved by an earlier test do not
        // carry over.
        PlayerPrefs.DeleteAll();
        GameControllerScript.instance = null;
        GameControllerScript.dataOfPlayer = null;
        GameControllerScript.isDead = false;
        GameControllerScript.textToShow = string.Empty;
        EnemyController.instance = null;
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        game = SceneLayout.Build();
    }

    public void Dispose() { Console.SetOut(console); }

    protected static PlayerData Data { get { return GameControllerScript.dataOfPlayer; } }
    protected static EnemyController Enemies { get { return EnemyController.instance; } }
    protected string Output() { return output.ToString(); }
    /// <summary>
    /// Lines are compared whole after trimming trailing space, so a '\r' from Windows line ends
    /// still matches: output "a\r\nb\na\n" gives 2 for "a".
    /// </summary>
    protected int Said(string line) { return Output().Split('\n').Count(l => l.TrimEnd() == line); }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    // Loading wakes the controller at 3 s; the run has started by 4 s.
    protected static void Begin() { Run("wait 4"); }

    // Stops the waves, so that a test's own enemies are alone.
    protected static void Quiet() { Set(Enemies, "isNeedCreateTurn", false); }

    /// <summary>
    /// The condition is checked after each frame, for at most seconds * 60 frames (1.5 s is 90), so
    /// it returns at the first frame the condition holds.
    /// </summary>
    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame();
            if (done()) return true;
        }
        return false;
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected List<BulletScript> Shots()
    {
        return Get<List<BulletScript>>(game, "bullets").Where(b => b.gameObject.activeSelf).ToList();
    }

    protected static List<EnemyScript> EnemyPool() { return Get<List<EnemyScript>>(Enemies, "enemys"); }

    protected static string SpriteOf(Component c) { return c.GetComponent<UnityEngine.UI.Image>().sprite.name; }

    protected static void AssertAt(float x, float y, Transform t)
    {
        Assert.Equal(x, t.localPosition.x, 0.5f);
        Assert.Equal(y, t.localPosition.y, 0.5f);
    }
}
