using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirror;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BigWalkTrainer;

/// <summary>
/// Spawning the game's network prefabs where you look. As host they are spawned for everyone, up to
/// MaxSpawned alive at once; as a client a request goes to the host over chat (see ChatPatch).
/// </summary>
internal static class Spawner
{
    public static bool InGame => NetworkClient.active;

    private static string last;
    private static readonly List<GameObject> spawned = new();

    private static IEnumerable<string> Favorites() => Plugin.Favorites.Value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);

    public static bool IsFavorite(string name) => Favorites().Contains(name, StringComparer.OrdinalIgnoreCase);

    /// <summary>The spawnable prefabs by name, favourites first.</summary>
    public static List<string> Items() => (NetworkManager.singleton?.spawnPrefabs ?? new List<GameObject>())
        .Where(p => p != null).Select(p => p.name).Distinct().OrderBy(n => !IsFavorite(n)).ThenBy(n => n).ToList();

    public static void ToggleFavorite(string name)
    {
        var list = Favorites().ToList();
        if (list.RemoveAll(f => f.Equals(name, StringComparison.OrdinalIgnoreCase)) == 0) list.Add(name);
        Plugin.Favorites.Value = string.Join(",", list);
    }

    public static void Pick(string name)
    {
        last = name;
        Spawn(name);
    }

    public static void SpawnLast()
    {
        if (last == null) Hud.Toast("Pick an item on the Spawn page first");
        else Spawn(last);
    }

    /// <summary>At the point you look at, or a few metres ahead when nothing is in sight.</summary>
    private static void Spawn(string name)
    {
        var cam = Camera.main;
        if (cam == null) return;
        var at = Extras.Aim(out var hit) ? hit.point : cam.transform.position + cam.transform.forward * 3f;
        if (NetworkServer.active) { SpawnAt(name, at); return; }
        if (!HostDetect.Detected && !Plugin.HostHasTrainer.Value) { Hud.Toast("The host doesn't have the trainer"); return; }
        string F(float v) => v.ToString(CultureInfo.InvariantCulture);
        TextChat.instance?.Send($"{ChatPatch.Tag}spawn|{name}|{F(at.x)}|{F(at.y)}|{F(at.z)}");
        Hud.Toast($"Asked the host to spawn {name}");
    }

    /// <summary>As host: made from the prefab and spawned for everyone, unless MaxSpawned are alive.</summary>
    public static void SpawnAt(string name, Vector3 at)
    {
        spawned.RemoveAll(g => g == null);
        if (spawned.Count >= Plugin.MaxSpawned.Value) { Hud.Toast($"Limit of {Plugin.MaxSpawned.Value} spawned items reached"); return; }
        var prefab = NetworkManager.singleton?.spawnPrefabs.FirstOrDefault(p => p != null && p.name == name);
        if (prefab == null) { Hud.Toast($"No item called {name}"); return; }
        try
        {
            var go = Object.Instantiate(prefab, at, Quaternion.identity);
            NetworkServer.Spawn(go);
            spawned.Add(go);
            Hud.Toast("Spawned " + name);
        }
        catch (Exception e) { Plugin.L.LogWarning($"Couldn't spawn {name}: {e.Message}"); }
    }

    /// <summary>Only what the trainer spawned is deleted.</summary>
    public static void DeleteAimed()
    {
        var go = Extras.Aim(out var hit) ? hit.collider.gameObject : null;
        if (go == null || spawned.RemoveAll(g => g == go) == 0) { Hud.Toast("That isn't an item the trainer spawned"); return; }
        NetworkServer.Destroy(go);
        Hud.Toast("Deleted " + go.name);
    }
}
