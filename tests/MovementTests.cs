using BigWalkTrainer;
using UnityEngine;
using Xunit;

public class MovementTests
{
    /// <summary>
    /// Holds W for 60 frames and returns the straight-line distance, which is about 5 m at normal
    /// speed.
    /// </summary>
    static float Walk()
    {
        var from = Game.Me;
        Host.Hold(KeyCode.W);
        Host.Frame(60);
        Host.Release(KeyCode.W);
        return Vector3.Distance(from, Game.Me);
    }

    [Fact]
    public void SpeedTwiceCoversTwiceTheDistance()
    {
        Game.Start();
        float normal = Walk();
        Plugin.SpeedMult.Value = 2f;
        // Compared to two decimal places.
        Assert.Equal(2 * normal, Walk(), 2);
    }

    [Fact]
    public void OneAirJumpIsAllowedOnceOnly()
    {
        Game.Start();
        Plugin.AirJumps.Value = 1;
        Game.Press(KeyCode.Space);
        // After 20 frames you are in the air, so the next press is the one allowed air jump. The
        // press after that must not lift you again.
        Host.Frame(20);
        Game.Press(KeyCode.Space);
        Assert.True(World.You.rb.velocity.y > 4f);
        Host.Frame(20);
        Game.Press(KeyCode.Space);
        Assert.True(World.You.rb.velocity.y < 4f);
    }

    [Fact]
    public void NoFallKeepsATwentyMetreDropFromKnockingYouDown()
    {
        Game.Start();
        foreach (var noFall in new[] { true, false })
        {
            Plugin.NoFall.Value = noFall;
            // The same 20 m drop is run with and without NoFall, with 180 frames to land. Only the
            // run without NoFall may knock you down.
            World.You.transform.position = new Vector3(0, 20, 0);
            Host.Frame(180);
            Assert.Equal(!noFall, World.You.mover.knockedDown);
        }
    }

    [Fact]
    public void AnchoredYouDoNotMoveNorAddDistance()
    {
        Game.Start();
        Plugin.AnchorKey.Value = KeyCode.K;
        Game.Press(KeyCode.K);
        Assert.Equal(0f, Walk());
        // An anchored walk must not add to Stats.Distance either.
        Assert.Equal(0f, Stats.Distance);
        Game.Press(KeyCode.K);
        Assert.True(Walk() > 4f);
    }

    [Fact]
    public void AutoWalkWalksUntilS()
    {
        Game.Start();
        Game.Press(KeyCode.F8);
        Host.Frame(30);
        Assert.True(Game.Me.z > 2f);
        // S ends auto-walk, so your position must not change over the next 30 frames.
        Game.Press(KeyCode.S);
        var stopped = Game.Me;
        Host.Frame(30);
        Assert.Equal(stopped, Game.Me);
    }

    [Fact]
    public void FreeCamMovesTheCameraNotYouAndF4MovesYouThere()
    {
        Game.Start();
        Game.Press(KeyCode.F2);
        // With the free camera on, W carries the camera more than 9 m while you stay put.
        Assert.Equal(0f, Walk());
        var cam = Camera.main.transform.position;
        Assert.True(cam.z > 9f);
        Game.Press(KeyCode.F4);
        // F4 puts you at the camera and also turns the free camera off.
        Assert.Equal(cam.z, Game.Me.z);
        Assert.False(FreeCam.Active);
    }

    [Fact]
    public void FlyCarriesYouThroughTheWallAndF5SetsYouDown()
    {
        Game.Start();
        Game.Press(KeyCode.F5);
        Host.Hold(KeyCode.W);
        Host.Hold(KeyCode.Space);
        Host.Frame(150);
        // Space keeps you rising while W carries you past the wall. After fly is off, 240 frames
        // let you fall to the ground at y 0.
        Assert.True(Game.Me.z > 20f && Game.Me.y > 20f);
        Game.Press(KeyCode.F5);
        Host.Frame(240);
        Assert.Equal(0f, Game.Me.y);
    }

    [Fact]
    public void AimTeleportThenBackThenSafeGround()
    {
        Game.Start();
        // Looking 30 up hits nothing. The next look of 60 down leaves you 30 down, and the ray
        // meets the ground 2.7 to 2.8 m ahead.
        Host.Look(0, 30);
        Game.Press(KeyCode.Mouse2);
        Assert.True(Game.Shows("Nothing in sight"));
        Host.Look(0, -60);
        Game.Press(KeyCode.Mouse2);
        Assert.Equal(1, Stats.Teleports);
        Assert.InRange(Game.Me.z, 2.7f, 2.8f);
        // F10 first returns you to the origin. From 30 m up, it then sets you on the ground at the
        // origin.
        Game.Press(KeyCode.F10);
        Assert.Equal(Vector3.zero, Game.Me);
        World.You.transform.position = new Vector3(0, 30, 0);
        Game.Press(KeyCode.F10);
        Assert.Equal(Vector3.zero, Game.Me);
    }

    [Fact]
    public void NextGourdSkipsCollectedOnes()
    {
        Game.Start();
        Plugin.NextGourdKey.Value = KeyCode.N;
        Game.Press(KeyCode.N);
        Assert.Equal(new Vector3(30, 0, 10), Game.Me);
        // The gourd at x 80 would come next. Marking it collected makes N skip to (-40, 0, 60).
        WorldScanner.Collectibles.Find(c => c.Position.x == 80).Thing.collected = true;
        Game.Press(KeyCode.N);
        Assert.Equal(new Vector3(-40, 0, 60), Game.Me);
    }

    [Fact]
    public void ZoomDividesTheFieldOfViewWhileHeld()
    {
        Game.Start();
        Host.Hold(KeyCode.LeftAlt);
        Host.Frame();
        // Holding LeftAlt divides the 60 degree field of view by 4, giving 15.
        Assert.Equal(15f, Camera.main.fieldOfView);
        Host.Release(KeyCode.LeftAlt);
        Host.Frame();
        Assert.Equal(60f, Camera.main.fieldOfView);
    }
}
