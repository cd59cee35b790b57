using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the player does, with PlayerPrefs in a file of its own,
// and acts through the player's commands.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh prefs file for each test instance, so nothing one test saves is read by the next.
    /// </summary>
    readonly string _prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    /// <summary>
    /// PlayerPrefs.Path is set before Program.Start so the game starts from this test's empty prefs
    /// file. Time scale and tilt are reset because an earlier test may leave them changed.
    /// </summary>
    protected GameTest()
    {
        PlayerPrefs.Path = _prefs;
        Time.timeScale = 1f;
        Input.acceleration = Vector3.zero;
        // Cleared so assertions on Played see only this test's sounds.
        AudioSource.Played.Clear();
        Program.Start();
    }

    public void Dispose()
    {
        File.Delete(_prefs);
    }

    protected static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Commands.Execute));
    }

    protected static T Get<T>(string name)
    {
        GameObject go = GameObject.Find(name);
        // The message names the missing object, so a failure does not show up as a null reference
        // on the next line.
        Assert.True(go != null, name + " is not shown");
        return go.GetComponent<T>();
    }

    protected static string TextOf(string name) { return Get<Text>(name).text; }

    protected static bool Shown(string name) { return GameObject.Find(name) != null; }

    protected static Transform Ambulance { get { return GameObject.Find("Ambulance").transform; } }

    protected static GameObject[] Cars { get { return GameObject.FindGameObjectsWithTag("car"); } }

    protected static int Speed { get { return int.Parse(TextOf("Speed")); } }

    // Runs frames until the condition holds, a minute of game time at the most.
    protected static void Until(Func<bool> condition)
    {
        // 3000 frames make up the minute. The condition is checked once more after the loop so the
        // failure message is clear.
        for (int i = 0; i < 3000 && !condition(); i++) Engine.Frame();
        Assert.True(condition(), "not within a minute");
    }

    // Drives at full gas, steering into the nearest car ahead once faster than 85 km/h, until the game is over.
    protected static void DriveIntoCar()
    {
        Do("press UpArrow");
        // The same 3000-frame cap, so a run that never ends fails at the assert instead of looping
        // forever.
        for (int i = 0; i < 3000 && !Shown("GameOver"); i++)
        {
            float tilt = 0f;
            if (Shown("Speed") && Speed > 85)
            {
                GameObject car = GameObject.FindGameObjectsWithTag("car")
                    .Where(c => c.transform.position.z > Ambulance.position.z)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault();
                // The tilt is the sideways gap, clamped to -1..1. A car 3.6 to the right gives 1,
                // and one 0.4 to the right gives 0.4.
                if (car != null) tilt = Mathf.Clamp(car.transform.position.x - Ambulance.position.x, -1f, 1f);
            }
            Input.acceleration = new Vector3(tilt, 0f, 0f);
            Engine.Frame();
        }
        Do("release UpArrow");
        Assert.True(Shown("GameOver"), "the run did not end");
    }
}
