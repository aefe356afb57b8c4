using System;
using System.Linq;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// On-screen marks drawn over the game: ESP, item markers, gourd compass, crosshair, inspector, the
/// trail in the world, the active list and toasts. Nothing of it is drawn while PhotoMode.HudHidden.
/// </summary>
internal static class Hud
{
    private static string toast;
    private static float toastUntil;

    /// <summary>The trainer's last message, shown at the bottom for a few seconds.</summary>
    public static void Toast(string text)
    {
        toast = text;
        toastUntil = Time.unscaledTime + 3f;
    }

    /// <summary>GUI position of a world point, only when it is in front of the camera.</summary>
    public static bool OnScreen(Camera cam, Vector3 world, out Vector2 gui)
    {
        var p = cam.WorldToScreenPoint(world);
        gui = new Vector2(p.x, Screen.height - p.y);
        return p.z > 0f;
    }

    /// <summary>A small tinted dot, the map and trail mark.</summary>
    public static void Dot(Vector2 at, float size, Color color)
    {
        var prev = GUI.color;
        GUI.color = color;
        GUI.DrawTexture(new Rect(at.x - size / 2, at.y - size / 2, size, size), Theme.KnobTex);
        GUI.color = prev;
    }

    private static void Mark(Camera cam, Vector3 pos, string name)
    {
        float d = Vector3.Distance(cam.transform.position, pos);
        if (d > Plugin.EspMaxDistance.Value || !OnScreen(cam, pos, out var at)) return;
        GUI.Label(new Rect(at.x - 80, at.y - 24, 220, 20), $"{name} {d:0} m", Theme.HudText);
        Dot(at, 6, Theme.Amber);
    }

    public static void Draw()
    {
        var cam = Camera.main;
        if (cam != null) World(cam);

        if (!Menu.Open && Plugin.ActiveList.Value) ActiveList();
        if (!Menu.Open && Plugin.Toasts.Value && toast != null && Time.unscaledTime < toastUntil)
        {
            float w = Theme.Toast.CalcSize(new GUIContent(toast)).x;
            GUI.Label(new Rect((Screen.width - w) / 2, Screen.height - 90, w, 36), toast, Theme.Toast);
        }
    }

    private static void World(Camera cam)
    {
        var eye = cam.transform.position;
        if (Plugin.EspEnabled.Value)
            foreach (var t in WorldScanner.Players)
            {
                if (t.Player == null) continue;
                var feet = t.Player.transform.position;
                float d = Vector3.Distance(eye, feet);
                if (d > Plugin.EspMaxDistance.Value || !OnScreen(cam, feet, out var low) || !OnScreen(cam, feet + Vector3.up * 1.9f, out var high)) continue;
                float h = Math.Max(low.y - high.y, 4f), w = h / 2;
                // See-through, so the player stays visible inside the box.
                var prev = GUI.color;
                GUI.color = new Color(1, 1, 1, 0.35f);
                GUI.Box(new Rect(low.x - w / 2, high.y, w, h), "", Theme.BadgeAccent);
                GUI.color = prev;
                GUI.Label(new Rect(low.x - w / 2, high.y - 22, 220, 20), $"{t.Name} {d:0} m", Theme.HudText);
            }
        if (Plugin.CollectibleEsp.Value)
            foreach (var c in WorldScanner.Collectibles.Where(c => !c.Collected)) Mark(cam, c.Position, c.Name);
        foreach (var p in WorldScanner.Props.Where(Extras.IsMarked)) Mark(cam, p.transform.position, p.propName);

        if (Plugin.TrailInWorld.Value)
            foreach (var p in Trail.Points)
                if (!Trail.IsBreak(p) && OnScreen(cam, p, out var at)) Dot(at, 4, Theme.Blue);

        if (Plugin.GourdCompass.Value)
        {
            var next = WorldScanner.Collectibles.Where(c => !c.Collected).OrderBy(c => Vector3.Distance(eye, c.Position)).FirstOrDefault();
            if (next != null)
            {
                // Heading to the item relative to where the camera looks, clockwise seen from above.
                var to = next.Position - eye;
                float rel = Mathf.Atan2(to.x, to.z) - Mathf.Atan2(cam.transform.forward.x, cam.transform.forward.z);
                int eighth = ((int)Math.Round(rel * Mathf.Rad2Deg / 45f) % 8 + 8) % 8;
                var r = new Rect(Screen.width / 2 - 160, 12, 320, 34);
                GUI.Box(r, "", Theme.HudPanel);
                GUI.Label(new Rect(r.x + 14, r.y, r.width - 28, r.height), $"{"↑↗→↘↓↙←↖"[eighth]} {next.Name} {to.magnitude:0} m", Theme.HudText);
            }
        }

        var centre = new Vector2(Screen.width / 2, Screen.height / 2);
        if (Plugin.Crosshair.Value) Dot(centre, 6, Theme.Accent);
        if (Plugin.Inspector.Value && Extras.Aim(out var hit))
        {
            var go = hit.collider.gameObject;
            var name = go.GetComponent<PlayerCharacter>()?.playerName ?? go.GetComponent<Prop>()?.propName ?? go.name;
            GUI.Label(new Rect(centre.x + 14, centre.y + 10, 300, 20), $"{name} {hit.distance:0} m", Theme.HudText);
        }
    }

    /// <summary>The modes that are on, then each preset setting that differs from its default.</summary>
    private static void ActiveList()
    {
        var lines = new[]
        {
            FreeCam.Flying ? "Fly" : FreeCam.Active ? "Free cam" : null,
            Extras.AutoWalk ? "Auto-walk" : null,
            Extras.PlayerFrozen ? "Anchor" : null,
            PhotoMode.TimeOverride ? "Time held at " + Menu.HourText(PhotoMode.Hours) : null,
        }.Where(s => s != null).Concat(Presets.Entries()
            .Where(e => !Equals(e.BoxedValue, e.DefaultValue))
            .Select(e => $"{Menu.Label(e.Definition.Key)}: {e.GetSerializedValue()}")).ToList();
        if (lines.Count == 0) return;
        var r = new Rect(12, 12, 260, 30 + lines.Count * 20);
        GUI.Box(r, "", Theme.HudPanel);
        GUI.Label(new Rect(r.x + 12, r.y + 6, 200, 16), "ACTIVE", Theme.HudHeader);
        for (int i = 0; i < lines.Count; i++) GUI.Label(new Rect(r.x + 12, r.y + 24 + i * 20, 236, 20), lines[i], Theme.HudText);
    }
}
