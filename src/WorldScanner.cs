using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BigWalkTrainer;

/// <summary>
/// What is in the world: you, the other players, the gourds and big keys, and the props. Lists are
/// re-scanned about once a second, since finding objects is slow in IL2CPP.
/// </summary>
internal static class WorldScanner
{
    public class Target { public PlayerCharacter Player; public string Name; }

    public class Item
    {
        public Collectible Thing;
        /// <summary>Kind and place, so it is unique per item (the stats count gourds by it).</summary>
        public string Name;
        public Vector3 Position;
        public bool Collected => Thing == null || Thing.collected;
    }

    public static readonly List<Target> Players = new();
    public static readonly List<Item> Collectibles = new();
    public static readonly List<Prop> Props = new();
    private static float nextScan;

    public static PlayerCharacter Local() => WorldManager.localPlayerCharacter;

    public static T[] FindActive<T>() where T : Object => Object.FindObjectsOfType<T>();

    public static void Update()
    {
        if (Time.unscaledTime < nextScan) return;
        nextScan = Time.unscaledTime + 1f;

        var me = Local();
        Players.Clear();
        foreach (var pc in FindActive<PlayerCharacter>())
            if (me == null || pc.Pointer != me.Pointer) Players.Add(new Target { Player = pc, Name = pc.playerName });

        Collectibles.Clear();
        foreach (var c in FindActive<Collectible>())
        {
            var p = c.transform.position;
            var kind = c.GetComponent<Prop>()?.propName ?? c.name;
            Collectibles.Add(new Item { Thing = c, Position = p, Name = $"{kind} at {p.x:0}, {p.z:0}" });
        }

        Props.Clear();
        Props.AddRange(FindActive<Prop>());
    }
}
