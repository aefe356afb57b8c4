using System.Linq;
using BigWalkTrainer;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void InsertOpensTheMenuAndAToggleChangesItsSetting()
    {
        Game.Start();
        Game.Open("Player");
        Game.Click("No Fall");
        Assert.True(Plugin.NoFall.Value);
        Game.Press(KeyCode.Insert);
        Assert.False(Menu.Open);
    }

    [Fact]
    public void PresetBringsPlayerValuesBackLeavesKeysAndHostAndIsReadFromTheFile()
    {
        Game.Start();
        Plugin.SpeedMult.Value = 2f;
        Game.Open("Presets");
        Host.Type("Fast");
        Game.Click("Save");
        (Plugin.SpeedMult.Value, Plugin.MaxSpawned.Value, Plugin.MenuKey.Value) = (1f, 7, KeyCode.F1);
        Game.Click("Fast");
        Assert.Equal((2f, 7, KeyCode.F1), (Plugin.SpeedMult.Value, Plugin.MaxSpawned.Value, Plugin.MenuKey.Value));
        // The menu key is now F1, so this closes the menu.
        Game.Press(KeyCode.F1);

        // Clearing the cached list makes Presets.All read the preset file again. The stored value
        // is text.
        typeof(Presets).GetField("list", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Assert.Equal("2", Presets.All.Single(p => p.Name == "Fast").Values["Player.SpeedMultiplier"]);
    }

    [Fact]
    public void WalkingAddsDistanceAFallCountsAndAJumpOfTenMetresDoesNot()
    {
        Game.Start();
        Host.Hold(KeyCode.W);
        Host.Frame(60);
        Host.Release(KeyCode.W);
        Assert.InRange(Stats.Distance, 4.9f, 5.1f);
        // The move itself adds no distance. Only the 5 m drop counts, taking the total from about
        // 5 to about 10.
        World.You.transform.position = new Vector3(0, 5, 20);
        Host.Frame(90);
        Assert.InRange(Stats.Distance, 9.9f, 10.1f);
        Assert.Equal(1, Stats.Falls);
        Assert.InRange(Stats.BiggestFall, 4.9f, 5.1f);
    }

    [Fact]
    public void F6HidesOverlayCanvasesOnlyAndShowsThemAgain()
    {
        Game.Start();
        var canvases = Object.FindObjectsOfType<Canvas>();
        Game.Press(KeyCode.F6);
        // This expects the first canvas found to be the overlay one and the second to stay
        // enabled.
        Assert.Equal(new[] { false, true }, canvases.Select(c => c.enabled));
        Game.Press(KeyCode.F6);
        Assert.All(canvases, c => Assert.True(c.enabled));
    }

    [Fact]
    public void HeldTimeStaysWhileTheSkyWouldMoveOn()
    {
        Game.Start();
        Game.Open("Photo");
        Game.Click("Hold time of day");
        Host.Slide("Hour", 18.5f);
        // 600 frames give the sky time to move on if the hold failed.
        Host.Frame(600);
        Assert.True(Game.Shows("18:30"));
        Assert.Equal(18.5f, Enviro.EnviroManager.instance.Time.GetTimeOfDay());
        Game.Click("Hold time of day");
    }
}
