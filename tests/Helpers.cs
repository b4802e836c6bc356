using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class T
{
    static readonly string file = Path.Combine(Path.GetTempPath(), "tests-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".prefs");

    /// <summary>
    /// The scene on saved data: key and int pairs, written to the prefs file before Awake reads it.
    /// </summary>
    public static ExampleScene Launch(RuntimePlatform platform, params object[] saved)
    {
        Host.Reset();
        File.Delete(file);
        PlayerPrefs.FilePath = file;
        for (int i = 0; i < saved.Length; i += 2)
        {
            KTPlayerPrefs.SetInt((string)saved[i], (int)saved[i + 1]);
        }
        return new ExampleScene(platform, file);
    }

    public static ExampleScene Scene(params object[] saved)
    {
        return Launch(RuntimePlatform.LinuxPlayer, saved);
    }

    /// <summary>A next start of the app, with what the last one saved.</summary>
    public static ExampleScene Reopen()
    {
        return new ExampleScene(RuntimePlatform.LinuxPlayer, file);
    }

    /// <summary>Started and the camera behind the player, so the joystick works.</summary>
    public static ExampleScene Started(params object[] saved)
    {
        var s = Scene(saved);
        s.Do("tap Start");
        s.Do("wait 1.1");
        return s;
    }

    /// <summary>Clears the one-time flags, as a fresh process of the app.</summary>
    public static void FirstLaunch()
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(GameController).GetField("hasInitControllers", flags).SetValue(null, false);
        typeof(FBTracker).GetField("hasInit", flags).SetValue(null, false);
    }

    /// <summary>Moves c there and runs a frame (triggers and collisions).</summary>
    public static void Put(Component c, float x, float y, float z)
    {
        c.transform.position = new Vector3(x, y, z);
        Host.Frame();
    }

    public static int Saved(string key)
    {
        return KTPlayerPrefs.GetInt(key);
    }

    public static bool Plays(Component player, string clip)
    {
        return player.GetComponents<AudioSource>().Any(a => a.isPlaying
            && ((a.clip != null && a.clip.name == clip) || (a.LastOneShot != null && a.LastOneShot.name == clip)));
    }

    public static TObj Find<TObj>() where TObj : Object
    {
        return Object.FindObjectOfType<TObj>();
    }

    public static int Count<TObj>() where TObj : Object
    {
        return Object.FindObjectsOfType<TObj>().Length;
    }

    public static string Anim(Component player)
    {
        return player.GetComponentInChildren<Animator>(true).CurrentClip;
    }
}
