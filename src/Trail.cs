using System.Collections.Generic;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// The path you've walked, as points a few metres apart. A jump too long to be walked
/// (a teleport) starts a new line; the break is stored as a NaN point.
/// </summary>
internal static class Trail
{
    public const int MaxPoints = 4000;
    private const float Step = 2f;            // metres between points
    private const float TeleportJump = 15f;    // farther than this in one go starts a new line

    public static readonly List<Vector3> Points = new List<Vector3>();

    public static bool IsBreak(Vector3 p) => float.IsNaN(p.x);

    public static void Update(Vector3 pos)
    {
        if (Points.Count > 0)
        {
            var last = Points[Points.Count - 1];
            // The first point after a break is always added, whatever its distance.
            if (!IsBreak(last))
            {
                float d = Vector3.Distance(last, pos);
                // Closer than 2 m to the last point adds nothing. For example, moving 1.5 m leaves
                // the trail unchanged.
                if (d < Step) return;
                // A jump of more than 15 m adds a NaN break first, so no line is drawn across a
                // teleport.
                if (d > TeleportJump) Points.Add(new Vector3(float.NaN, 0f, 0f));
            }
        }

        Points.Add(pos);
        // The oldest points are dropped to keep at most 4000.
        if (Points.Count > MaxPoints) Points.RemoveRange(0, Points.Count - MaxPoints);
    }

    public static void Clear() => Points.Clear();
}
