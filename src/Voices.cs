using System;
using System.Collections.Generic;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Hear a player's proximity voice as if you were standing next to them.
///
/// You can listen to single players or to everyone. Every voice we change has its 2D mode and
/// follow target saved first, so RestoreAll can put it back and normal play isn't affected.
/// </summary>
internal static class Voices
{
    /// <summary>Everyone, regardless of where you're looking.</summary>
    public static bool Everyone;
    /// <summary>Who you're looking at right now (null = nobody).</summary>
    public static PlayerCharacter Watching;

    /// <summary>
    /// Everyone overrides the per-player set.
    /// </summary>
    public static bool IsListening(PlayerCharacter pc) =>
        pc != null && (Everyone || Listening.Contains(pc.Pointer));

    public static void Toggle(PlayerCharacter pc)
    {
        if (pc == null) return;
        // Remove returns false when the player isn't in the set, so one call toggles membership.
        if (!Listening.Remove(pc.Pointer)) Listening.Add(pc.Pointer);
    }

    private static void Restore(Saved s)
    {
        try
        {
            if (s.Control == null) return;
            s.Control.TwoDMode = s.TwoD;
            var src = s.Control.SourceController;
            // The follow target is only put back when one was saved. A null saved target leaves
            // the current one in place.
            if (src != null && s.Follow != null) src.FollowTransform = s.Follow;
        }
        catch (Exception) { }
    }

    public static void RestoreAll()
    {
        // Keyed by native pointer, so each voice's original state is saved once.
        if (changed.Count == 0) return;
        foreach (var s in changed.Values) Restore(s);
        // Cleared after restoring so a later change saves fresh originals.
        changed.Clear();
    }

    /// <summary>
    /// Finds who you are looking at, then switches each listened player's voice to 2D at your camera
    /// and puts back the ones no longer listened to.
    /// </summary>
    public static void Update()
    {
        var cam = Camera.main;
        if (!Spawner.InGame || cam == null) { Watching = null; RestoreAll(); return; }

        var eye = cam.transform;
        Watching = null;
        float best = 5f;   // degrees from the centre of the view
        foreach (var t in WorldScanner.Players)
        {
            if (t.Player == null) continue;
            float a = Vector3.Angle(eye.forward, t.Player.transform.position + Vector3.up - eye.position);
            if (a < best) { best = a; Watching = t.Player; }
        }

        if (Time.unscaledTime >= nextScan)
        {
            nextScan = Time.unscaledTime + 1f;
            controls = new List<PlayerVoicePlaybackControl>(WorldScanner.FindActive<PlayerVoicePlaybackControl>());
        }
        foreach (var c in controls)
        {
            if (c == null) continue;
            bool on = IsListening(c.player) || (Plugin.ListenWhileWatching.Value && Watching != null && c.player == Watching);
            try
            {
                if (on)
                {
                    if (!changed.ContainsKey(c.Pointer))
                        changed[c.Pointer] = new Saved { Control = c, TwoD = c.TwoDMode, Follow = c.SourceController?.FollowTransform };
                    c.TwoDMode = true;
                    if (c.SourceController != null) c.SourceController.FollowTransform = eye;
                }
                else if (changed.Remove(c.Pointer, out var s)) Restore(s);
            }
            catch (Exception) { }
        }
    }

    public static readonly HashSet<nint> Listening = new();
    private static readonly Dictionary<nint, Saved> changed = new();
    private static List<PlayerVoicePlaybackControl> controls = new();
    private static float nextScan;

    private class Saved
    {
        public PlayerVoicePlaybackControl Control;
        public bool TwoD;
        public Transform Follow;
    }
}
