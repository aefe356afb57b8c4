using System.Linq;
using BigWalkTrainer;
using Mirror;
using UnityEngine;
using Xunit;

public class SpawnTests
{
    /// <summary>
    /// Spawned items are instantiated copies named with "(Clone)". Props placed by World.Prop are
    /// not, so they never match.
    /// </summary>
    static Prop[] Spawned(string name) => Object.FindObjectsOfType<Prop>().Where(p => p.name == name + "(Clone)").ToArray();

    static void SpawnPage()
    {
        // Looking 30 down puts the aim point on the ground about 2.7 m ahead.
        Host.Look(0, -30);
        Game.Open("Spawn");
    }

    [Fact]
    public void PickedItemSpawnsAtTheAimPointF3RepeatsAndTheLimitStopsMore()
    {
        Game.Start();
        Plugin.MaxSpawned.Value = 2;
        SpawnPage();
        Game.Click("Cowbell");
        Assert.InRange(Spawned("Cowbell").Single().transform.position.z, 2.7f, 2.8f);
        // The click spawned one and the first F3 a second. The next F3 hits the limit of 2.
        Game.Press(KeyCode.F3);
        Game.Press(KeyCode.F3);
        Assert.Equal(2, Spawned("Cowbell").Length);
        Game.Press(KeyCode.Insert);
        Assert.True(Game.Shows("Limit of 2"));
    }

    [Fact]
    public void AStarSavesTheFavouriteAndPutsItFirst()
    {
        Game.Start();
        SpawnPage();
        // Typing "duck" filters the list, so the star belongs to Rubber Duck.
        Host.Type("duck");
        Host.Frame();
        Game.Click("☆");
        Assert.Equal("Rubber Duck", Plugin.Favorites.Value);
        Assert.Equal("Rubber Duck", Spawner.Items()[0]);
        // Clears the search for later tests.
        Host.Type("");
        Host.Frame();
    }

    [Fact]
    public void DeleteRemovesASpawnedItemButNoOtherProp()
    {
        Game.Start();
        SpawnPage();
        Game.Click("Crate");
        Game.Press(KeyCode.Insert);
        Game.Press(KeyCode.Delete);
        Assert.Empty(Spawned("Crate"));
        // A plain prop at the same aim point was not spawned by the trainer, so Delete must keep
        // it and say so.
        World.Prop("Crate", new Vector3(0, 0, 2.7f));
        Game.Press(KeyCode.Delete);
        Assert.Single(Object.FindObjectsOfType<Prop>(), p => p.name == "Crate");
        Assert.True(Game.Shows("isn't an item the trainer spawned"));
    }

    [Fact]
    public void AClientRequestInChatSpawnsUnlessRefusedAHelloIsEchoedAndNeitherIsShown()
    {
        Game.Start();
        // The request format is spawn|name|x|y|z, here placing the item at (5, 0, 5).
        TextChat.instance.Receive("Ann", "[trainer] spawn|Lantern|5|0|5");
        Assert.Equal(new Vector3(5, 0, 5), Spawned("Lantern").Single().transform.position);
        Plugin.AllowClientSpawns.Value = false;
        TextChat.instance.Receive("Ann", "[trainer] spawn|Lantern|9|0|9");
        Assert.Single(Spawned("Lantern"));
        TextChat.instance.Receive("Bo", "[trainer] hello");
        Assert.Equal(new[] { "[trainer] echo" }, TextChat.instance.sent);
        // Trainer messages never reach the visible chat lines.
        Assert.Empty(TextChat.instance.lines);
    }

    [Fact]
    public void AClientSendsItsRequestOnlyOnceTheHostEchoes()
    {
        Game.Start();
        // With the server off, this game acts as a client, and opening the Spawn page sends the
        // hello.
        NetworkServer.active = false;
        SpawnPage();
        Assert.Equal(new[] { "[trainer] hello" }, TextChat.instance.sent);
        Game.Click("Lantern");
        // Before any echo, clicking an item sends nothing.
        Assert.Single(TextChat.instance.sent);
        TextChat.instance.Receive("Ann", "[trainer] echo");
        Game.Click("Lantern");
        // After the echo, the click sends the aim point as the spawn position.
        Assert.StartsWith("[trainer] spawn|Lantern|0|0|2.7", TextChat.instance.sent.Last());
        Assert.Empty(TextChat.instance.lines);
    }
}
