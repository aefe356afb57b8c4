// The host's part: builds a small world, loads the plug-in as BepInEx does, then runs one command a line
// from standard input (press, hold, release, frames, click, type, slide, look, chat, client, screen, where).
using System;
using System.Globalization;
using System.Linq;
using Enviro;
using Mirror;
using UnityEngine;

// The world has to exist before the plug-in loads, and one frame runs before the first command is
// read.
World.Build();
new BigWalkTrainer.Plugin().Load();
Host.Frame();
for (string line; (line = Console.ReadLine()) != null;)
{
    // Split in two at most, so the rest keeps its spaces for type, chat and slide.
    var words = line.Trim().Split(' ', 2);
    var (command, rest) = (words[0], words.Length > 1 ? words[1] : "");
    // Invariant culture, so "1.5" parses the same whatever the machine's locale.
    float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    // Key names ignore case, so "space" and "Space" are the same key.
    KeyCode Key() => Enum.Parse<KeyCode>(rest, true);
    // A missing or malformed argument throws, is reported, and the loop goes on to the next line.
    try
    {
        switch (command)
        {
            // Hold and release run no frame, so a "frames" command has to follow them.
            case "press": Host.Press(Key()); Host.Frame(); break;
            case "hold": Host.Hold(Key()); break;
            case "release": Host.Release(Key()); break;
            // The count is truncated, so "frames 2.9" runs 2 frames.
            case "frames": Host.Frame((int)Number(rest)); break;
            case "click":
                if (Host.Click(rest)) Host.Frame();
                else Console.WriteLine($"nothing on screen reads \"{rest}\"");
                break;
            case "type": Host.Type(rest); Host.Frame(); break;
            // The last word is the value and everything before it the label: "slide Speed
            // Multiplier 2" sets "Speed Multiplier" to 2.
            case "slide": Host.Slide(rest[..rest.LastIndexOf(' ')], Number(rest[(rest.LastIndexOf(' ') + 1)..])); Host.Frame(); break;
            case "look": Host.Look(Number(rest.Split(' ')[0]), Number(rest.Split(' ')[1])); Host.Frame(); break;
            // The first word is the sender and the rest the text. With no space, both are the
            // whole rest.
            case "chat": TextChat.instance.Receive(rest.Split(' ')[0], rest[(rest.IndexOf(' ') + 1)..]); Host.Frame(); break;
            // You leave your own game and join Ann's as a client.
            case "client": NetworkServer.active = false; Host.Frame(); break;
            case "screen":
                // Boxes and textures without text are only counted, on the next line.
                foreach (var d in Host.Screen.Where(d => d.Text != "")) Console.WriteLine($"{d.Kind,-7} {d.Rect,-22} {d.Text}");
                Console.WriteLine($"({Host.Screen.Count(d => d.Text == "")} boxes and textures without text)");
                foreach (var l in TextChat.instance.lines) Console.WriteLine("chat    " + l);
                foreach (var l in TextChat.instance.sent) Console.WriteLine("sent    " + l);
                break;
            case "where":
                var cam = Camera.main.transform;
                Console.WriteLine($"you {World.You.transform.position}  camera {cam.position} turned {cam.eulerAngles} fov {Camera.main.fieldOfView:0.#}");
                break;
            // A blank line does nothing.
            case "": break;
            default: Console.WriteLine($"unknown command: {command}"); break;
        }
    }
    catch (Exception e) { Console.WriteLine($"can't run \"{line}\": {e.Message}"); }
}

/// <summary>The small world: you, Ann 50 m away talking on a walkie-talkie, gourds and a big key, the sky,
/// a HUD canvas and a world-space sign, ground and a wall, spawnable prefabs, and you hosting.</summary>
public static class World
{
    public static PlayerCharacter You, Ann;
    public static RadioVoiceAssigner Walkie;

    public static void Build()
    {
        Host.Reset();
        // The box stands on its point, so this ground spans y -2 to 0 and its top is at y 0.
        Box("Ground", new Vector3(0, -2, 0), new Vector3(2000, 2, 2000));
        Box("Wall", new Vector3(0, 0, 20), new Vector3(10, 3, 1));
        WorldManager.localPlayerCharacter = You = Player("You", Vector3.zero);
        Ann = Player("Ann", new Vector3(0, 0, 50));
        var cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<PlayerCamera>();

        foreach (var (name, x, z) in new[] { ("Gourd", 30, 10), ("Gourd", -40, 60), ("Gourd", 80, -20), ("Big Key", -10, 120) })
            Prop(name, new Vector3(x, 0, z)).gameObject.AddComponent<Collectible>();

        var walkie = new GameObject("Walkie-talkie");
        walkie.transform.position = new Vector3(1, 1, 50);
        var voice = walkie.AddComponent<VoicePlayer>();
        voice.SourceController = walkie.AddComponent<AudioSourceController>();
        voice.SourceController.FollowTransform = walkie.transform;
        Walkie = walkie.AddComponent<RadioVoiceAssigner>();
        (Walkie.isReceiveing, Walkie.voicePlayer, Walkie.latestBroadcastPlayer) = (true, voice, Ann);
        RadioVoiceAssigner.allRadios = new() { Walkie };

        EnviroManager.instance = new GameObject("Sky").AddComponent<EnviroManager>();
        new GameObject("HUD").AddComponent<Canvas>();
        new GameObject("Sign").AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        TextChat.instance = new GameObject("Chat").AddComponent<TextChat>();

        NetworkManager.singleton = new NetworkManager();
        foreach (var name in new[] { "Cowbell", "Lantern", "Crate", "Rubber Duck" })
        {
            var prefab = Prop(name, Vector3.zero).gameObject;
            // Prefabs stay inactive, so they never appear in the world themselves.
            prefab.SetActive(false);
            NetworkManager.singleton.spawnPrefabs.Add(prefab);
        }
        // You start as both server and client. The "client" command turns the server off.
        NetworkServer.active = NetworkClient.active = true;
    }

    /// <summary>A box standing on the point.</summary>
    static GameObject Box(string name, Vector3 at, Vector3 size)
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        (box.transform.position, box.size, box.center) = (at, size, new Vector3(0, size.y / 2, 0));
        return box.gameObject;
    }

    public static Prop Prop(string name, Vector3 at)
    {
        var prop = Box(name, at, new Vector3(1, 1, 1)).AddComponent<Prop>();
        prop.propName = name;
        return prop;
    }

    public static PlayerCharacter Player(string name, Vector3 at)
    {
        var g = new GameObject(name);
        g.transform.position = at;
        var pc = g.AddComponent<PlayerCharacter>();
        (pc.playerName, pc.rb, pc.ground) = (name, g.AddComponent<Rigidbody>(), g.AddComponent<PlayerGround>());
        (pc.mover, pc.hands) = (g.AddComponent<PlayerMover>(), g.AddComponent<PlayerHands>());
        // You get no collider, so the camera's ray from inside you never hits your own body.
        if (name == "You") return pc;
        // Others can be hit by the camera's ray and heard by their voice.
        var box = g.AddComponent<BoxCollider>();
        (box.center, box.size) = (new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
        var voice = g.AddComponent<PlayerVoicePlaybackControl>();
        (voice.player, voice.SourceController) = (pc, g.AddComponent<AudioSourceController>());
        voice.SourceController.FollowTransform = g.transform;
        return pc;
    }
}
