using System.Globalization;
using HarmonyLib;
using Mirror;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Trainer messages travel as chat text that starts with Tag and are never shown as chat. The host
/// answers a hello with an echo and carries out spawn requests ("spawn|item|x|y|z").
/// </summary>
[HarmonyPatch(typeof(TextChat), nameof(TextChat.Receive))]
internal static class ChatPatch
{
    public const string Tag = "[trainer] ";

    private static bool Prefix(string sender, string text)
    {
        if (text == null || !text.StartsWith(Tag)) return true;
        if (!NetworkServer.active) return false;

        var parts = text.Substring(Tag.Length).Split('|');
        if (parts[0] == "hello") TextChat.instance?.Send(Tag + "echo");
        else if (parts[0] == "spawn" && parts.Length == 5)
        {
            if (!Plugin.AllowClientSpawns.Value) { Hud.Toast($"Refused {sender}'s spawn: client spawns are off"); return false; }
            float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
            try { Spawner.SpawnAt(parts[1], new Vector3(F(parts[2]), F(parts[3]), F(parts[4]))); }
            catch (System.FormatException) { }
        }
        return false;
    }
}
