using System;
using System.Collections.Generic;
using Enviro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BigWalkTrainer;

/// <summary>
/// Everything for photos.
///  - Hide HUD: turn the game's own UI canvases off, and hide the trainer's labels too.
///  - Time of day: Enviro's sun is stopped and held wherever you dial it.
///
/// Time of day uses the Enviro 3 sky manager the game ships with, so it checks that the
/// manager is there and does nothing if it can't be found.
/// </summary>
internal static class PhotoMode
{
    /// <summary>True while the trainer's own labels should stay hidden (read by TrainerBehaviour).</summary>
    public static bool HudHidden { get; private set; }

    /// <summary>Game UI canvases we turned off, so showing the HUD again only re-enables these.</summary>
    private static readonly List<Canvas> hiddenCanvases = new List<Canvas>();

    /// <summary>
    /// A repeat call with the same state returns here, so hiding twice never overwrites the list of
    /// canvases to re-enable.
    /// </summary>
    public static void SetHudHidden(bool hide)
    {
        if (hide == HudHidden) return;
        HudHidden = hide;

        if (hide)
        {
            // Cleared before scanning so only canvases this call turned off get turned back on;
            // canvases that were already off stay off.
            hiddenCanvases.Clear();
            foreach (var c in WorldScanner.FindActive<Canvas>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                // Only root canvases - the children follow along with them.
                if (!c.isRootCanvas) continue;
                // Overlay canvases are the HUD/menus; world-space ones are 3D signs and prompts.
                if (c.renderMode == RenderMode.WorldSpace) continue;

                c.enabled = false;
                hiddenCanvases.Add(c);
            }
        }
        else
        {
            // A canvas destroyed in the meantime compares equal to null in Unity and is skipped.
            foreach (var c in hiddenCanvases) if (c != null) c.enabled = true;
            hiddenCanvases.Clear();
        }
    }

    // ------------------------------------------------------------------ time of day

    public static float Hours = 12f;       // 0-24, only used while TimeOverride is on
    public static bool TimeOverride { get; private set; }
    private static bool savedSimulate = true;

    private static EnviroManager Env => EnviroManager.instance;
    public static bool HasEnviro => Env != null && Env.Time != null;

    /// <summary>The actual current time, so the menu can show it and start from it.</summary>
    public static float CurrentHours()
    {
        // The value off the game's sky.
        try { return HasEnviro ? Env.Time.GetTimeOfDay() : 12f; }
        catch (Exception) { return 12f; }
    }

    /// <summary>
    /// Does nothing without Enviro or when already in the requested state, so savedSimulate is
    /// captured once per override.
    /// </summary>
    public static void SetTimeOverride(bool on)
    {
        if (!HasEnviro || on == TimeOverride) return;

        var s = Env.Time.Settings;
        if (on)
        {
            // Start from the sky's current time so switching the override on doesn't make the sun
            // jump.
            Hours = CurrentHours();
            savedSimulate = s.simulate;
            s.simulate = false;       // or Enviro keeps moving the sun over our value
        }
        else
        {
            s.simulate = savedSimulate;
        }
        TimeOverride = on;
    }

    /// <summary>Called every frame while photo mode is on - keeps the sky where we set it.</summary>
    public static void Apply()
    {
        if (!TimeOverride) return;
        // If the sky manager goes away, the override switches itself off.
        if (!HasEnviro) { TimeOverride = false; return; }

        var t = Env.Time;
        // Set again every frame in case something else turns simulation back on.
        t.Settings.simulate = false;
        t.SetTimeOfDay(Hours);
    }
}
