using System.Collections.Generic;
using System.Linq;
using BigWalkTrainer;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void EspLabelsPlayersWithinMaxDistanceOnly()
    {
        Game.Start();
        (Plugin.EspEnabled.Value, Plugin.EspMaxDistance.Value) = (true, 40f);
        Host.Frame();
        Assert.False(Game.Shows("Ann"));
        Plugin.EspMaxDistance.Value = 60f;
        Host.Frame();
        Assert.True(Game.Shows("Ann 50 m"));
    }

    [Fact]
    public void MarkerTypesFromAPresetIgnoreCaseAndSpaces()
    {
        Game.Start();
        World.Prop("Cowbell", new Vector3(0, 0, 10));
        Host.Frame(70);
        Assert.False(Game.Shows("Cowbell"));
        // The preset value has different case and surrounding spaces, yet it must still match the
        // prop named "Cowbell".
        Presets.Apply(new Presets.Preset { Values = new() { ["Vision.ItemMarkers"] = " cowbell " } });
        Host.Frame();
        Assert.True(Game.Shows("Cowbell 10 m"));
    }

    [Fact]
    public void CompassNamesTheNearestUncollectedItem()
    {
        Game.Start();
        Plugin.GourdCompass.Value = true;
        Host.Frame();
        // The nearest gourd is at (30, 10): √(30² + 10²) ≈ 31.6, shown rounded as 32 m.
        Assert.True(Game.Shows("→ Gourd at 30, 10 32 m"));
        WorldScanner.Collectibles[0].Thing.collected = true;
        Host.Frame();
        Assert.True(Game.Shows("Gourd at -40, 60"));
    }

    [Fact]
    public void FullBrightAndNoFogArePutBackWhenTurnedOff()
    {
        Game.Start();
        var (light, fog) = (RenderSettings.ambientLight, RenderSettings.fog);
        (Plugin.FullBright.Value, Plugin.NoFog.Value) = (true, true);
        Host.Frame();
        Assert.Equal((Color.white, false), (RenderSettings.ambientLight, RenderSettings.fog));
        (Plugin.FullBright.Value, Plugin.NoFog.Value) = (false, false);
        Host.Frame();
        // The values from before are restored, not fixed defaults.
        Assert.Equal((light, fog), (RenderSettings.ambientLight, RenderSettings.fog));
    }

    [Fact]
    public void MinimapShowsPlayersWithinRangeAndTheBigMapShowsAll()
    {
        Game.Start();
        // Bo at 200 m is out of minimap range, while Ann at 50 m is inside it.
        World.Player("Bo", new Vector3(0, 0, 200));
        Host.Frame(70);
        Game.Press(KeyCode.F9);
        Assert.Equal(new[] { "Ann" }, Host.Screen.Where(d => d.Text is "Ann" or "Bo").Select(d => d.Text));
        Game.Press(KeyCode.F11);
        // The first label is the minimap's Ann. The big map then adds both players.
        Assert.Equal(new[] { "Ann", "Bo" }, Host.Screen.Where(d => d.Text is "Ann" or "Bo").Select(d => d.Text).Skip(1));
        // Closes the big map again.
        Game.Press(KeyCode.F11);
    }

    [Fact]
    public void NothingIsDrawnWithTheHudHidden()
    {
        Game.Start();
        (Plugin.EspEnabled.Value, Plugin.GourdCompass.Value, Plugin.Crosshair.Value, Plugin.MinimapEnabled.Value) = (true, true, true, true);
        // Auto-walk is started here and stopped with S at the end, so the next test does not start
        // out walking.
        Game.Press(KeyCode.F8);
        Assert.NotEmpty(Host.Screen);
        Game.Press(KeyCode.F6);
        Assert.Empty(Host.Screen);
        // Shows the HUD again for later tests.
        Game.Press(KeyCode.F6);
        Game.Press(KeyCode.S);
    }
}
