using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Saved setups, applied with one click. Stored as text so they are still there after a
/// game update.
///
/// A preset only saves the settings of the sections below; keys, spawn and host options are
/// left as they are. They are picked out by config section instead of being listed one by one.
/// </summary>
internal static class Presets
{
    /// <summary>Settings these sections hold are saved with a preset.</summary>
    private static readonly string[] Sections = { "Player", "Vision", "ESP", "Minimap", "Hearing" };

    /// <summary>
    /// Values maps "Section.Key" to the entry's serialized text, for example
    /// "Player.SpeedMultiplier" to "2".
    /// </summary>
    public class Preset { public string Name; public Dictionary<string, string> Values = new(); }

    private static readonly string FilePath = Path.Combine(Paths.ConfigPath, "bigwalk.presets.txt");
    private static List<Preset> list;
    /// <summary>
    /// The file is read on first access.
    /// </summary>
    public static List<Preset> All { get { if (list == null) Load(); return list; } }

    /// <summary>
    /// Only entries in the listed sections. Keys, spawn, host and client settings are never read or
    /// written here.
    /// </summary>
    internal static IEnumerable<ConfigEntryBase> Entries() =>
        Plugin.Cfg.Keys.Where(d => Sections.Contains(d.Section)).Select(d => Plugin.Cfg[d]);

    private static string Id(ConfigEntryBase e) => e.Definition.Section + "." + e.Definition.Key;

    public static void SaveCurrent(string name)
    {
        // '|' and ';' are the file's separators, so they are replaced in names. A blank name
        // becomes "Preset N", where N is the count plus one.
        name = string.IsNullOrWhiteSpace(name) ? $"Preset {All.Count + 1}" : name.Replace('|', '/').Replace(';', ',').Trim();
        var p = new Preset { Name = name };
        foreach (var e in Entries()) p.Values[Id(e)] = e.GetSerializedValue();
        // A preset with the same name, ignoring case, is replaced.
        All.RemoveAll(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        All.Add(p);
        Save();
    }

    public static void Apply(Preset p)
    {
        foreach (var e in Entries())
            if (p.Values.TryGetValue(Id(e), out var v))
                try { e.SetSerializedValue(v); } catch (Exception) { }
        Extras.ReloadMarkers();
    }

    /// <summary>Back to each setting's default value.</summary>
    public static void ApplyDefaults()
    {
        foreach (var e in Entries()) e.BoxedValue = e.DefaultValue;   // a config value, fires its hook
        Extras.ReloadMarkers();
    }

    public static void Remove(Preset p) { All.Remove(p); Save(); }

    private static void Load()
    {
        list = new List<Preset>();
        if (!File.Exists(FilePath)) return;
        foreach (var line in File.ReadAllLines(FilePath))
        {
            int bar = line.IndexOf('|');
            // A line with no name before '|' is skipped. Example line:
            // "Fast|Player.SpeedMultiplier=2;Player.NoFall=true".
            if (bar <= 0) continue;
            var p = new Preset { Name = line.Substring(0, bar) };
            foreach (var pair in line.Substring(bar + 1).Split(';'))
            {
                int eq = pair.IndexOf('=');
                // Splits at the first '=', so a value may itself contain '='.
                if (eq > 0) p.Values[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            list.Add(p);
        }
    }

    private static void Save()
    {
        try
        {
            // Write failures are only logged; the in-memory list is kept either way.
            File.WriteAllLines(FilePath, All.Select(p => p.Name + "|" +
                string.Join(";", p.Values.Select(kv => kv.Key + "=" + kv.Value))));
        }
        catch (Exception e) { Plugin.L.LogWarning($"Couldn't save presets: {e.Message}"); }
    }
}
