using BigWalkTrainer;
using UnityEngine;
using Xunit;

public class HearingTests
{
    static PlayerVoicePlaybackControl AnnsVoice => World.Ann.GetComponent<PlayerVoicePlaybackControl>();
    /// <summary>
    /// A voice counts as at your ear when its source follows the main camera.
    /// </summary>
    static bool AtYourEar(AudioSourceController s) => s.FollowTransform == Camera.main.transform;

    [Fact]
    public void AFarReceivingWalkieIsBroughtToYourEarButNotYourOwnBroadcast()
    {
        Game.Start();
        var walkie = World.Walkie.voicePlayer.SourceController;
        Plugin.RadioAnywhere.Value = true;
        Host.Frame(40);
        Assert.True(AtYourEar(walkie));
        Plugin.RadioAnywhere.Value = false;
        Host.Frame();
        Assert.Equal(World.Walkie.transform, walkie.FollowTransform);
        (World.Walkie.latestBroadcastPlayer, Plugin.RadioAnywhere.Value) = (World.You, true);
        Host.Frame(40);
        Assert.False(AtYourEar(walkie));
    }

    [Fact]
    public void AListenedPlayerIsHeardIn2DUntilUnlistened()
    {
        Game.Start();
        // Turning away from Ann first means only Listen, and not looking at her, can put her voice
        // in 2D.
        Host.Look(90, 0);
        Game.Open("Hearing");
        Game.Click("Listen");
        Host.Frame();
        Assert.True(AnnsVoice.TwoDMode && AtYourEar(AnnsVoice.SourceController));
        Game.Click("Listen");
        Host.Frame();
        Assert.False(AnnsVoice.TwoDMode || AtYourEar(AnnsVoice.SourceController));
    }

    [Fact]
    public void LookingAtAPlayerHearsThemAndLookingAwayPutsItBack()
    {
        Game.Start();
        // Start leaves you facing Ann, so she is already heard in 2D with no setting changed.
        Assert.True(AnnsVoice.TwoDMode && AtYourEar(AnnsVoice.SourceController));
        Host.Look(30, 0);
        Host.Frame();
        Assert.False(AnnsVoice.TwoDMode || AtYourEar(AnnsVoice.SourceController));
    }
}
