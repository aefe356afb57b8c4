using System;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx.Configuration;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// The menu window: a sidebar of pages, one per settings group, plus spawning, hearing, photo,
/// presets and stats. Every setting changed here is saved straight away.
/// </summary>
internal static class Menu
{
    public static bool Open;
    private static readonly string[] Pages = { "Player", "Vision", "Map", "Hearing", "Spawn", "Photo", "Presets", "Stats", "Host" };
    private static string page = Pages[0], presetName = "", search = "";
    private static Vector2 listScroll;

    /// <summary>"SpeedMultiplier" reads "Speed Multiplier".</summary>
    public static string Label(string key) => Regex.Replace(key, "(?<=[a-z])(?=[A-Z])", " ");

    /// <summary>
    /// 13.5 reads "13:30". Hours are truncated, so 24 reads "24:00".
    /// </summary>
    public static string HourText(float h) => $"{(int)h:00}:{(int)(h % 1f * 60f):00}";

    public static void Draw()
    {
        var win = new Rect((Screen.width - 780) / 2, (Screen.height - 820) / 2, 780, 820);
        GUI.Box(win, "", Theme.Window);
        var side = new Rect(win.x + 10, win.y + 10, 170, win.height - 20);
        GUI.Box(side, "", Theme.Sidebar);
        GUI.Label(new Rect(side.x + 16, side.y + 12, 150, 24), "Big Walk Trainer", Theme.TitleAccent);
        foreach (var (name, i) in Pages.Select((p, i) => (p, i)))
            if (GUI.Button(new Rect(side.x + 8, side.y + 50 + i * 40, side.width - 16, 34), name, name == page ? Theme.SideTabActive : Theme.SideTab))
                (page, listScroll) = (name, Vector2.zero);
        GUI.Label(new Rect(win.x + 200, win.y + 14, 400, 32), page, Theme.PageTitle);
        if (GUI.Button(new Rect(win.xMax - 46, win.y + 12, 34, 34), "×", Theme.Close)) Open = false;

        var ui = new Ui(win.x + 200, win.y + 56, win.width - 220);
        switch (page)
        {
            case "Player": Settings(ui, "Player"); break;
            case "Vision": Settings(ui, "ESP", "Vision"); break;
            case "Map": Settings(ui, "Minimap"); break;
            case "Hearing": Hearing(ui); break;
            case "Spawn": Spawn(ui); break;
            case "Photo": Photo(ui); break;
            case "Presets": PresetsPage(ui); break;
            case "Stats": StatsPage(ui); break;
            case "Host":
                Settings(ui, "Host", "Client");
                ui.Pair("Host has the trainer", Mirror.NetworkServer.active ? "you are the host" : HostDetect.Detected ? "detected" : "not detected");
                break;
        }
    }

    /// <summary>Each setting of these sections as a toggle, slider (0 to four times its default) or field.</summary>
    private static void Settings(Ui ui, params string[] sections)
    {
        string last = null;
        // A header is written whenever the section changes from the previous key, so interleaved
        // sections repeat their headers.
        foreach (var d in Plugin.Cfg.Keys.Where(d => sections.Contains(d.Section)).ToList())
        {
            if (d.Section != last) ui.Section(last = d.Section);
            var label = Label(d.Key);
            switch (Plugin.Cfg[d])
            {
                case ConfigEntry<bool> b:
                    b.Value = ui.Toggle(label, b.Value);
                    break;
                case ConfigEntry<float> f:
                    // A default of 1.5 gives a slider from 0 to 6.
                    f.Value = ui.Slider(label, f.Value, 0f, 4f * (float)f.DefaultValue, $"{f.Value:0.##}");
                    break;
                case ConfigEntry<int> n:
                    // AirJumps is capped at 10, which shows as "unlimited".
                    bool jumps = d.Key == "AirJumps";
                    n.Value = (int)Math.Round(ui.Slider(label, n.Value, 0, jumps ? 10 : 4 * (int)n.DefaultValue,
                        jumps && n.Value >= 10 ? "unlimited" : n.Value.ToString()));
                    break;
                case ConfigEntry<string> s:
                    ui.Text(label);
                    var text = ui.Field(s.Value, label);
                    // An unchanged text is not written back, so the entry isn't reassigned every
                    // frame.
                    if (text == s.Value) break;
                    s.Value = text;
                    // Markers are parsed again only when that setting changes.
                    if (s == Plugin.ItemMarkers) Extras.ReloadMarkers();
                    break;
            }
        }
    }

    private static void Hearing(Ui ui)
    {
        Settings(ui, "Hearing");
        ui.Hint(Radio.Status);
        Voices.Everyone = ui.Toggle("Everyone", Voices.Everyone);
        var me = WorldScanner.Local();
        var players = WorldScanner.Players.Where(t => t.Player != null).ToList();
        ui.ActionList(220, ref listScroll, players.Count, i => players[i].Name,
            i => me == null ? "" : $"{Vector3.Distance(me.transform.position, players[i].Player.transform.position):0} m",
            i => "Listen", i => Voices.IsListening(players[i].Player), out int hit, "No other players.");
        // hit is -1 when no Listen button was pressed.
        if (hit >= 0) Voices.Toggle(players[hit].Player);
    }

    private static void Spawn(Ui ui)
    {
        search = ui.Field(search, "Search items");
        // The match ignores case, and an empty search lists every item.
        var items = Spawner.Items().Where(n => n.Contains(search, StringComparison.OrdinalIgnoreCase)).ToList();
        int row = ui.ActionList(420, ref listScroll, items.Count, i => items[i], i => "",
            i => Spawner.IsFavorite(items[i]) ? "★" : "☆", i => Spawner.IsFavorite(items[i]), out int star, "No spawnable items.");
        if (row >= 0) Spawner.Pick(items[row]);
        if (star >= 0) Spawner.ToggleFavorite(items[star]);
        ui.Hint($"{Plugin.SpawnLastKey.Value} spawns the last pick again, {Plugin.DeleteKey.Value} deletes the spawned item you look at.");
    }

    private static void Photo(Ui ui)
    {
        PhotoMode.SetHudHidden(ui.Toggle("Hide HUD", PhotoMode.HudHidden, Plugin.HideHudKey.Value.ToString()));
        if (!PhotoMode.HasEnviro) { ui.Hint("No sky manager found, so the time of day can't be held."); return; }
        PhotoMode.SetTimeOverride(ui.Toggle("Hold time of day", PhotoMode.TimeOverride));
        if (PhotoMode.TimeOverride) PhotoMode.Hours = ui.Slider("Hour", PhotoMode.Hours, 0f, 24f, HourText(PhotoMode.Hours));
        else ui.Pair("Time of day", HourText(PhotoMode.CurrentHours()));
    }

    private static void PresetsPage(Ui ui)
    {
        if (ui.FieldWithButton(ref presetName, "Preset name", "Save"))
        {
            Presets.SaveCurrent(presetName);
            Hud.Toast("Preset saved");
            presetName = "";
        }
        var all = Presets.All;
        int row = ui.ActionList(300, ref listScroll, all.Count, i => all[i].Name, i => $"{all[i].Values.Count} settings",
            i => "✕", null, out int del, "No presets saved yet.");
        // Applying is checked before deleting, so at most one of them happens per frame.
        if (row >= 0) { Presets.Apply(all[row]); Hud.Toast($"Preset {all[row].Name} applied"); }
        else if (del >= 0) Presets.Remove(all[del]);
        if (ui.Button("Defaults")) { Presets.ApplyDefaults(); Hud.Toast("Defaults applied"); }
    }

    private static void StatsPage(Ui ui)
    {
        ui.Pair("Time", Stats.Clock(Stats.Seconds));
        ui.Pair("Distance", Stats.Metres(Stats.Distance));
        ui.Pair("Top speed", $"{Stats.TopSpeed:0.0} m/s");
        // float.MinValue means no height has been recorded yet.
        ui.Pair("Highest point", Stats.Highest > float.MinValue ? Stats.Metres(Stats.Highest) : "-");
        ui.Pair("Falls", Stats.Falls.ToString());
        ui.Pair("Biggest fall", Stats.Metres(Stats.BiggestFall));
        ui.Pair("Teleports", Stats.Teleports.ToString());
        ui.Pair("Gourds found", Stats.GourdsFound.ToString());
    }
}
