using System.IO;
using System.Linq;
using BepInEx;
using BigWalkTrainer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Leaves the last game, then starts the example's world with a fresh config as BepInEx does.</summary>
static class Game
{
    public static void Start()
    {
        if (Menu.Open) Press(KeyCode.Insert);
        Mirror.NetworkClient.active = false;
        Host.Frame();
        if (Directory.Exists(Paths.ConfigPath)) Directory.Delete(Paths.ConfigPath, true);
        // A new game process has no patches yet.
        new HarmonyLib.Harmony(Plugin.Guid).UnpatchAll(Plugin.Guid);
        World.Build();
        new Plugin().Load();
        Host.Frame(70);
    }

    public static void Press(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
    }

    public static void Open(string page)
    {
        Press(KeyCode.Insert);
        Click(page);
    }

    public static void Click(string text)
    {
        Assert.True(Host.Click(text), text);
        Host.Frame();
    }

    public static bool Shows(string text) => Host.Screen.Any(d => d.Text.Contains(text));

    public static Vector3 Me => World.You.transform.position;
}
