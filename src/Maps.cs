using System;
using System.Linq;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// The minimap (a corner map centred on you, Range metres each way) and the big map (full screen,
/// everything known). North is up: x to the right, z up the screen.
/// </summary>
internal static class Maps
{
    public static bool BigOpen;

    public static void Draw()
    {
        var me = WorldScanner.Local();
        if (me == null) return;
        var here = me.transform.position;
        if (Plugin.MinimapEnabled.Value)
        {
            // The range is floored at 1 m. 110 px half-width over 100 m gives 1.1 px per metre.
            float range = Mathf.Max(Plugin.MinimapRange.Value, 1f);
            var area = new Rect(Screen.width - 240, 20, 220, 220);
            Draw(area, here, area.width / 2 / range, range);
        }
        if (!BigOpen) return;

        var known = WorldScanner.Players.Where(t => t.Player != null).Select(t => t.Player.transform.position)
            .Concat(WorldScanner.Collectibles.Select(c => c.Position)).Append(here).ToList();
        float minX = known.Min(p => p.x), maxX = known.Max(p => p.x), minZ = known.Min(p => p.z), maxZ = known.Max(p => p.z);
        var big = new Rect(40, 40, Screen.width - 80, Screen.height - 80);
        // The 40 m margin also keeps the divisor above zero when everything is at one spot.
        float scale = Math.Min(big.width / (maxX - minX + 40), big.height / (maxZ - minZ + 40));
        // With no range limit, only the rectangle clips.
        Draw(big, new Vector3((minX + maxX) / 2, 0, (minZ + maxZ) / 2), scale, float.MaxValue);
    }

    private static void Draw(Rect area, Vector3 centre, float scale, float range)
    {
        GUI.Box(area, "", Theme.HudPanel);
        bool Place(Vector3 p, out Vector2 at)
        {
            // z is subtracted because GUI y runs down, which puts north at the top.
            at = new Vector2(area.center.x + (p.x - centre.x) * scale, area.center.y - (p.z - centre.z) * scale);
            return new Vector2(p.x - centre.x, p.z - centre.z).magnitude <= range && area.Contains(at);
        }

        if (Plugin.TrailOnMap.Value)
            foreach (var p in Trail.Points)
                if (!Trail.IsBreak(p) && Place(p, out var at)) Hud.Dot(at, 3, Theme.Blue);
        foreach (var c in WorldScanner.Collectibles)
            if (!c.Collected && Place(c.Position, out var at)) Hud.Dot(at, 6, Theme.Amber);
        foreach (var p in WorldScanner.Props.Where(Extras.IsMarked))
            if (Place(p.transform.position, out var at)) Hud.Dot(at, 6, Theme.Soft);
        foreach (var t in WorldScanner.Players)
            if (t.Player != null && Place(t.Player.transform.position, out var at))
            {
                Hud.Dot(at, 7, Theme.TextColor);
                GUI.Label(new Rect(at.x + 6, at.y - 9, 120, 18), t.Name, Theme.Small);
            }
        // You are drawn last, so your dot sits on top of the others.
        if (Place(WorldScanner.Local().transform.position, out var me)) Hud.Dot(me, 9, Theme.Accent);
    }
}
