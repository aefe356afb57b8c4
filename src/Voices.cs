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
