using HarmonyLib;
using Mirror;

namespace BigWalkTrainer;

/// <summary>
/// Finds out whether the host has the trainer: each time you join as a client a hello is sent, and the
/// host's echo proves it. Forgotten when you leave the game.
/// </summary>
internal static class HostDetect
{
    public static bool Detected;
    private static bool helloSent;

    public static void Update()
    {
        if (!Spawner.InGame) { Detected = helloSent = false; return; }
        if (helloSent || NetworkServer.active || TextChat.instance == null) return;
        TextChat.instance.Send(ChatPatch.Tag + "hello");
        helloSent = true;
    }

    /// <summary>Runs before ChatPatch, which hides the echo from the chat.</summary>
    [HarmonyPatch(typeof(TextChat), nameof(TextChat.Receive))]
    internal static class EchoPatch
    {
        [HarmonyPriority(Priority.First)]
        private static void Prefix(string text)
        {
            if (text == ChatPatch.Tag + "echo" && !NetworkServer.active) Detected = true;
        }
    }
}
