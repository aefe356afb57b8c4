using System;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Hear walkie-talkie messages when you aren't holding or near one.
///
/// The audio controller of the walkie doing the talking is pointed at your camera for a while,
/// so the game's own distance check hears it as close as it can be, and put back afterwards.
/// </summary>
internal static class Radio
{
    public static string Status = "";

    /// <summary>
    /// In metres, like the positions it is compared against.
    /// </summary>
    private const float NearEnough = 3f;          // within this of the best walkie: leave the game alone, you hear it normally
    private static AudioSourceController hijacked;
    private static Transform savedFollow;
    private static float nextScan;
    private static RadioVoiceAssigner current;

    // The nearest walkie that is receiving, and how many active walkies there are in total.
    private static RadioVoiceAssigner Pick(Vector3 ear, out int total)
    {
        // total counts every active walkie, including ones that aren't receiving.
        total = 0;
        RadioVoiceAssigner best = null;
        float bestD = float.MaxValue;

        var radios = RadioVoiceAssigner.allRadios;
        if (radios == null) return null;

        var me = WorldScanner.Local();
        for (int k = 0; k < radios.Count; k++)
        {
            var r = radios[k];
            if (r == null || !r.gameObject.activeInHierarchy) continue;
            total++;

            // Only a walkie that is receiving and has a voice player can be picked.
            if (!r.isReceiveing || r.voicePlayer == null) continue;

            // Your own broadcast is left alone.
            var speaker = r.latestBroadcastPlayer;
            // Compared by native pointer, which identifies the underlying game object whichever
            // wrapper refers to it.
            if (speaker != null && me != null && speaker.Pointer == me.Pointer) continue;

            // Squared distance is enough to rank walkies by nearness.
            float d = (r.transform.position - ear).sqrMagnitude;
            if (d < bestD)
            {
                bestD = d;
                best = r;
            }
        }
        return best;
    }

    private static string Speaker(RadioVoiceAssigner r)
    {
        var pc = r.latestBroadcastPlayer;
        // No known broadcaster gives a generic label.
        if (pc == null) return "a walkie-talkie";

        foreach (var t in WorldScanner.Players)
            if (t.Player == pc) return t.Name;

        if (pc == WorldScanner.Local()) return "yourself";
        return "someone";
    }

    /// <summary>
    /// About twice a second, the nearest receiving walkie is pointed at your camera; anything else
    /// puts the last one back.
    /// </summary>
    public static void Update()
    {
        var cam = Camera.main;
        if (!Plugin.RadioAnywhere.Value || !Spawner.InGame || cam == null)
        {
            Restore();
            current = null;
            Status = Plugin.RadioAnywhere.Value ? "Not in a game." : "Off.";
            return;
        }
        if (Time.unscaledTime < nextScan) return;
        nextScan = Time.unscaledTime + 0.5f;

        var ear = cam.transform.position;
        var best = Pick(ear, out int total);
        if (best != current) Restore();
        current = best;
        if (best == null) { Status = total == 0 ? "No walkie-talkie in the world." : "No walkie-talkie is receiving."; return; }
        if ((best.transform.position - ear).magnitude <= NearEnough)
        {
            Restore();
            Status = $"Hearing {Speaker(best)} on a walkie-talkie next to you.";
            return;
        }
        try
        {
            var src = best.voicePlayer.SourceController;
            if (hijacked == null) { hijacked = src; savedFollow = src.FollowTransform; }
            src.FollowTransform = cam.transform;
            Status = $"Hearing {Speaker(best)} through a walkie-talkie.";
        }
        catch (Exception) { Status = "Couldn't reach that walkie-talkie."; }
    }

    private static void Restore()
    {
        // Nothing was retargeted, so there is nothing to put back.
        if (hijacked == null) return;
        try
        {
            var cam = Camera.main;
            var cur = hijacked.FollowTransform;
            // Only undone if nothing else has retargeted it since.
            if (cur == null || (cam != null && cur.Pointer == cam.transform.Pointer))
                hijacked.FollowTransform = savedFollow;
        }
        catch (Exception) { }
        // Cleared even if restoring threw, so the next retarget saves a fresh follow target.
        hijacked = null;
        savedFollow = null;
    }
}
