using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Movement and travel for your own character (anchor, auto-walk, teleports and back, next gourd),
/// the game's mover patched by the Player settings, and the view tweaks (zoom, full bright, no fog,
/// item markers).
/// </summary>
internal static class Extras
{
    /// <summary>True while anchored: Stats counts no distance, speed or falls.</summary>
    public static bool PlayerFrozen { get; private set; }
    public static bool AutoWalk;

    private static Vector3 anchorAt;
    private static bool anchorWasKinematic;
    private static readonly Stack<Vector3> back = new();
    private static Vector3? safeGround;
    private static readonly List<WorldScanner.Item> route = new();
    private static int airJumps;
    private static bool zoomed, bright, fogOff;
    private static float savedFov;
    private static Color savedAmbient;
    private static bool savedFog;

    /// <summary>Normalized item types to mark (lower case, no spaces).</summary>
    public static HashSet<string> MarkerTypes = new();

    private static string Normalize(string s) => s.Replace(" ", "").ToLowerInvariant();

    public static void ReloadMarkers() =>
        MarkerTypes = Plugin.ItemMarkers.Value.Split(',').Select(Normalize).Where(s => s.Length > 0).ToHashSet();

    public static bool IsMarked(Prop p) => p != null && MarkerTypes.Contains(Normalize(p.propName ?? ""));

    /// <summary>What the camera's centre ray hits.</summary>
    public static bool Aim(out RaycastHit hit)
    {
        hit = default;
        var cam = Camera.main;
        return cam != null && Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 1000f);
    }

    public static void Update()
    {
        var me = WorldScanner.Local();
        if (me != null)
        {
            if (PlayerFrozen) { me.transform.position = anchorAt; if (me.rb != null) me.rb.velocity = Vector3.zero; }
            else if (me.ground != null && me.ground.isGrounded && !me.ground.isSwimming && !FreeCam.Flying) safeGround = me.transform.position;
        }
        if (AutoWalk && Input.GetKeyDown(KeyCode.S)) { AutoWalk = false; Hud.Toast("Auto-walk off"); }

        // Your screen only: put back exactly what was there when switched off.
        if (Plugin.FullBright.Value) { if (!bright) savedAmbient = RenderSettings.ambientLight; bright = true; RenderSettings.ambientLight = Color.white; }
        else if (bright) { bright = false; RenderSettings.ambientLight = savedAmbient; }
        if (Plugin.NoFog.Value) { if (!fogOff) savedFog = RenderSettings.fog; fogOff = true; RenderSettings.fog = false; }
        else if (fogOff) { fogOff = false; RenderSettings.fog = savedFog; }
    }

    /// <summary>While held, the field of view is divided by ZoomFactor; put back when let go.</summary>
    public static void Zoom(bool held)
    {
        var cam = Camera.main;
        if (cam == null || held == zoomed) return;
        if (held) { savedFov = cam.fieldOfView; cam.fieldOfView = savedFov / Mathf.Max(Plugin.ZoomFactor.Value, 0.01f); }
        else cam.fieldOfView = savedFov;
        zoomed = held;
    }

    public static void ToggleAnchor()
    {
        var me = WorldScanner.Local();
        if (me == null) return;
        PlayerFrozen = !PlayerFrozen;
        if (PlayerFrozen) { anchorAt = me.transform.position; anchorWasKinematic = me.rb != null && me.rb.isKinematic; }
        if (me.rb != null) me.rb.isKinematic = PlayerFrozen || anchorWasKinematic;
        Hud.Toast(PlayerFrozen ? "Anchored" : "Anchor released");
    }

    public static void ToggleAutoWalk()
    {
        AutoWalk = !AutoWalk;
        Hud.Toast(AutoWalk ? "Auto-walk on (S stops)" : "Auto-walk off");
    }

    /// <summary>Moves you, remembering where you were for GetBack and counting it in the stats.</summary>
    public static void Teleport(Vector3 to, string where)
    {
        var me = WorldScanner.Local();
        if (me == null) return;
        back.Push(me.transform.position);
        Place(me, to);
        Stats.Teleports++;
        Hud.Toast("Teleported to " + where);
    }

    private static void Place(PlayerCharacter me, Vector3 to)
    {
        me.transform.position = to;
        if (me.rb != null) me.rb.velocity = Vector3.zero;
        if (PlayerFrozen) anchorAt = to;
    }

    public static void TeleportToAim()
    {
        if (Aim(out var hit)) Teleport(hit.point, $"{hit.distance:0} m ahead");
        else Hud.Toast("Nothing in sight to teleport to");
    }

    /// <summary>Undoes the last teleport, or with none left goes back to the last safe ground.</summary>
    public static void Back()
    {
        var me = WorldScanner.Local();
        if (me == null) return;
        if (back.Count > 0) { Place(me, back.Pop()); Hud.Toast("Back where you were"); }
        else if (safeGround is { } safe) { Place(me, safe); Hud.Toast("Back on safe ground"); }
        else Hud.Toast("Nowhere to go back to");
    }

    /// <summary>
    /// The route visits the uncollected gourds and keys, each next one the nearest to the last; it is
    /// planned again when used up.
    /// </summary>
    public static void NextGourd()
    {
        var me = WorldScanner.Local();
        if (me == null) return;
        while (route.Count > 0 && route[0].Collected) route.RemoveAt(0);
        if (route.Count == 0)
        {
            var left = WorldScanner.Collectibles.Where(c => !c.Collected).ToList();
            var from = me.transform.position;
            while (left.Count > 0)
            {
                var next = left.OrderBy(c => Vector3.Distance(from, c.Position)).First();
                route.Add(next);
                left.Remove(next);
                from = next.Position;
            }
        }
        if (route.Count == 0) { Hud.Toast("No gourds or keys left"); return; }
        Teleport(route[0].Position, route[0].Name);
        route.RemoveAt(0);
    }

    /// <summary>Only your own character's mover and hands are changed.</summary>
    [HarmonyPatch]
    internal static class MoverPatch
    {
        private static bool Mine(Component c) => WorldScanner.Local() is { } me && c.gameObject == me.gameObject;

        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.GetMoveSpeed)), HarmonyPostfix]
        private static void Speed(PlayerMover __instance, ref float __result) { if (Mine(__instance)) __result *= Plugin.SpeedMult.Value; }

        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.GetJumpForce)), HarmonyPostfix]
        private static void Jump(PlayerMover __instance, ref float __result) { if (Mine(__instance)) __result *= Plugin.JumpMult.Value; }

        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.GetGravity)), HarmonyPostfix]
        private static void Gravity(PlayerMover __instance, ref float __result) { if (Mine(__instance)) __result *= Plugin.GravityScale.Value; }

        [HarmonyPatch(typeof(PlayerHands), nameof(PlayerHands.GetThrowPower)), HarmonyPostfix]
        private static void Throw(PlayerHands __instance, ref float __result) { if (Mine(__instance)) __result *= Plugin.ThrowMult.Value; }

        /// <summary>Free cam keeps your character still; auto-walk walks it straight forward.</summary>
        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.GetMoveInput)), HarmonyPostfix]
        private static void Input(PlayerMover __instance, ref Vector2 __result)
        {
            if (!Mine(__instance)) return;
            if (FreeCam.Active) __result = Vector2.zero;
            else if (AutoWalk) __result = new Vector2(0, 1);
        }

        /// <summary>Mid-air, AirJumps more jumps are allowed until you land (10 = unlimited).</summary>
        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.CanJump)), HarmonyPostfix]
        private static void CanJump(PlayerMover __instance, ref bool __result)
        {
            if (!Mine(__instance)) return;
            if (FreeCam.Active) __result = false;
            else if (!__result && (Plugin.AirJumps.Value >= 10 || airJumps < Plugin.AirJumps.Value)) { airJumps++; __result = true; }
        }

        [HarmonyPatch(typeof(PlayerMover), nameof(PlayerMover.OnLanded)), HarmonyPrefix]
        private static void Landed(PlayerMover __instance, ref float drop)
        {
            if (!Mine(__instance)) return;
            airJumps = 0;
            if (Plugin.NoFall.Value) drop = 0f;
        }
    }
}
