using System.Collections.Generic;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// A per-run tally you can watch grow as you play.
///
/// "Run" = your time in the current game. Coming back into a game starts the tally over.
/// Yours only; nothing about it leaves your screen.
/// </summary>
internal static class Stats
{
    public static float Distance;          // metres walked by this character
    public static float Seconds;           // how long this character has lived
    public static float TopSpeed;          // best horizontal speed, m/s
    public static float BiggestFall;       // metres dropped in one fall
    public static int Teleports;
    public static int Falls;

    /// <summary>Gourds collected since this character spawned in.</summary>
    public static int GourdsFound
    {
        get
        {
            // Stays 0 until the collectibles have been seen once and the baseline has been taken.
            if (collectedAtStart == null) return 0;
            int n = 0;
            foreach (var t in WorldScanner.Collectibles)
                if (t.Collected && !collectedAtStart.Contains(t.Name)) n++;
            return n;
        }
    }

    private static HashSet<string> collectedAtStart;
    private static bool wasInGame;
    private static bool airborne;
    private static float peakY;
    private static Vector3 lastPos;
    private static bool havePos;

    public static void Reset()
    {
        Distance = Seconds = TopSpeed = BiggestFall = 0f;
        Highest = float.MinValue;
        Teleports = Falls = 0;
        havePos = airborne = false;
        collectedAtStart = null;

        Trail.Clear();
    }

    public static void Update()
    {
        var pc = WorldScanner.Local();
        // Leaving the game clears wasInGame, so the next entry into a game resets the tally.
        if (!Spawner.InGame || pc == null)
        {
            wasInGame = false;
            return;
        }
        if (!wasInGame)
        {
            wasInGame = true;
            Reset();
        }

        // The baseline is taken on the first frame that has collectibles listed, which can be
        // later than the spawn.
        if (collectedAtStart == null && WorldScanner.Collectibles.Count > 0)
        {
            collectedAtStart = new HashSet<string>();
            foreach (var t in WorldScanner.Collectibles)
                if (t.Collected) collectedAtStart.Add(t.Name);
        }

        // Unscaled, so the clock keeps running when the game's timeScale changes.
        float dt = Time.unscaledDeltaTime;
        Seconds += dt;

        var pos = pc.transform.position;

        Trail.Update(pos);

        // Highest starts at float.MinValue, so the first position always sets it.
        if (pos.y > Highest) Highest = pos.y;

        // Distance and speed only count while you aren't frozen in place.
        if (havePos && !Extras.PlayerFrozen)
        {
            float step = Vector3.Distance(lastPos, pos);
            if (step < 10f) Distance += step;     // longer jumps are teleports, not walking
        }
        // Updated even while frozen, so movement during a freeze is never counted afterwards.
        lastPos = pos;
        havePos = true;

        if (pc.rb != null && !pc.rb.isKinematic && !Extras.PlayerFrozen)
        {
            var v = pc.rb.velocity;
            float flat = new Vector2(v.x, v.z).magnitude;
            if (flat > TopSpeed && flat < 200f) TopSpeed = flat;     // over 200 is a warp, not a run
        }

        // Falls: leaving the ground and landing again more than 3 metres lower
        var ground = pc.ground;
        // Being frozen or having no ground component cancels any fall in progress.
        if (ground == null || Extras.PlayerFrozen) { airborne = false; return; }

        // Swimming counts as landed.
        bool inAir = !ground.isGrounded && !ground.isSwimming;
        if (inAir && !airborne)
        {
            airborne = true;
            peakY = pos.y;
        }
        else if (inAir)
        {
            peakY = Mathf.Max(peakY, pos.y);
        }
        else if (airborne)
        {
            airborne = false;
            // Measured from the highest point in the air. For example, jumping from 100 up to 101
            // and landing at 96 gives a 5 m drop, which counts as a fall.
            float drop = peakY - pos.y;
            if (drop > 3f)
            {
                Falls++;
                if (drop > BiggestFall) BiggestFall = drop;
            }
        }
    }

    public static float Highest = float.MinValue;

    // ------------------------------------------------------------------ formatting

    public static string Clock(float seconds)
    {
        int s = (int)seconds;
        // Examples: 125 s gives "2m 05s", and 3725 s gives "1h 02m".
        return s < 3600 ? $"{s / 60}m {s % 60:00}s" : $"{s / 3600}h {(s / 60) % 60:00}m";
    }

    /// <summary>
    /// Examples: 950 gives "950 m", and 1234 gives "1.23 km".
    /// </summary>
    public static string Metres(float m) => m < 1000f ? $"{m:0} m" : $"{m / 1000f:0.00} km";
}
