using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene (saved values kept in game.prefs in the working folder), then reads
/// one touch, pause, resume or wait per line and prints what the screen shows after it. An optional
/// argument names the platform, e.g. IPhonePlayer.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.LinuxPlayer;
        var scene = new ExampleScene(platform, "game.prefs");
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line + " " + scene.Do(line));
            Console.WriteLine(scene.Screen());
        }
    }
}
