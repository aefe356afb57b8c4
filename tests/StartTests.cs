using System.IO;
using BepInEx;
using BigWalkTrainer;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadWritesEveryDefaultRunsEachFrameAndReadsSavedValuesBack()
    {
        Game.Start();
        var cfg = File.ReadAllText(Path.Combine(Paths.ConfigPath, "bigwalk.trainer.cfg"));
        foreach (var section in new[] { "Keys", "ESP", "Player", "Vision", "Minimap", "Spawn", "Hearing", "Host", "Client" })
            Assert.Contains($"[{section}]", cfg);
        Assert.Contains("Menu = Insert", cfg);
        Assert.Contains("MaxDistance = 1000", cfg);

        // Seconds only grows if the plugin runs each frame, and Start ran 70 frames.
        Assert.True(Stats.Seconds > 1f);

        Plugin.SpeedMult.Value = 2.5f;
        // Loading again must read 2.5 back from the saved config instead of restoring the default.
        new Plugin().Load();
        Assert.Equal(2.5f, Plugin.SpeedMult.Value);
    }
}
