// Stand-in for the game Big Walk (global namespace), its Enviro sky manager and its Mirror networking:
// plain classes with the members the plug-in calls. The player mover walks the local player on flat ground
// at y = 0.
using System.Collections.Generic;
using UnityEngine;

public class WorldManager { public static PlayerCharacter localPlayerCharacter; }

public class PlayerCharacter : MonoBehaviour
{
    public string playerName;
    public Rigidbody rb;
    public PlayerGround ground;
    public PlayerMover mover;
    public PlayerHands hands;
}

public class PlayerGround : MonoBehaviour { public bool isGrounded = true, isSwimming; }

public class PlayerMover : MonoBehaviour
{
    public bool knockedDown;
    float peakY;

    public Vector2 GetMoveInput() => new((Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0),
        (Input.GetKey(KeyCode.W) ? 1 : 0) - (Input.GetKey(KeyCode.S) ? 1 : 0));
    public float GetMoveSpeed() => 5f;
    public float GetJumpForce() => 5f;
    public bool CanJump() => GetComponent<PlayerGround>().isGrounded;
    public float GetGravity() => 9.81f;
    /// <summary>A drop of more than 8 m knocks you down.</summary>
    public void OnLanded(float drop) { if (drop > 8f) knockedDown = true; }

    void Update()
    {
        var pc = GetComponent<PlayerCharacter>();
        if (pc != WorldManager.localPlayerCharacter || pc.rb.isKinematic) return;
        var input = GetMoveInput();
        var move = (transform.right * input.x + transform.forward * input.y) * GetMoveSpeed();
        float vy = pc.rb.velocity.y;
        if (Input.GetKeyDown(KeyCode.Space) && CanJump()) vy = GetJumpForce();
        else if (!pc.ground.isGrounded) vy -= GetGravity() * Time.deltaTime;
        pc.rb.velocity = new Vector3(move.x, vy, move.z);
        var p = transform.position + pc.rb.velocity * Time.deltaTime;
        if (pc.ground.isGrounded && vy <= 0) peakY = p.y;
        peakY = Mathf.Max(peakY, p.y);
        pc.ground.isGrounded = p.y <= 0f;
        if (pc.ground.isGrounded)
        {
            if (vy < 0) OnLanded(peakY);
            p.y = 0f;
            pc.rb.velocity = new Vector3(move.x, 0, move.z);
        }
        transform.position = p;
    }
}

public class PlayerHands : MonoBehaviour { public float GetThrowPower() => 10f; }

/// <summary>On the main camera: turns you and the camera with the mouse and keeps the camera at your eyes.</summary>
public class PlayerCamera : MonoBehaviour
{
    float yaw, pitch;

    void Update()
    {
        var pc = WorldManager.localPlayerCharacter;
        if (pc == null) return;
        yaw += Input.GetAxis("Mouse X");
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y"), -89f, 89f);
        pc.transform.rotation = Quaternion.Euler(0, yaw, 0);
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        transform.position = pc.transform.position + Vector3.up * 1.6f;
    }
}

public class Prop : MonoBehaviour { public string propName; }
public class Collectible : MonoBehaviour { public bool collected; }

public class RadioVoiceAssigner : MonoBehaviour
{
    public static List<RadioVoiceAssigner> allRadios = new();
    public bool isReceiveing;
    public VoicePlayer voicePlayer;
    public PlayerCharacter latestBroadcastPlayer;
}

public class VoicePlayer : MonoBehaviour { public AudioSourceController SourceController; }
public class AudioSourceController : MonoBehaviour { public Transform FollowTransform { get; set; } }

public class PlayerVoicePlaybackControl : MonoBehaviour
{
    public PlayerCharacter player;
    public bool TwoDMode;
    public AudioSourceController SourceController;
}

public class TextChat : MonoBehaviour
{
    public static TextChat instance;
    /// <summary>Sent to the host; and the chat lines that players see.</summary>
    public readonly List<string> sent = new(), lines = new();
    public void Send(string text) => sent.Add(text);
    public void Receive(string sender, string text) => lines.Add($"{sender}: {text}");
}

namespace Enviro
{
    public class EnviroTimeSettings { public bool simulate = true; }

    public class EnviroTimeModule
    {
        public EnviroTimeSettings Settings = new();
        float hours = 12f;
        public float GetTimeOfDay() => hours;
        public void SetTimeOfDay(float h) => hours = (h % 24f + 24f) % 24f;
        /// <summary>One game hour every 10 real seconds.</summary>
        internal void Tick() { if (Settings.simulate) SetTimeOfDay(hours + Time.deltaTime / 10f); }
    }

    public class EnviroManager : MonoBehaviour
    {
        public static EnviroManager instance;
        public EnviroTimeModule Time = new();
        void Update() => Time.Tick();
    }
}

namespace Mirror
{
    public static class NetworkServer
    {
        /// <summary>
        /// A settable field here, whereas Mirror exposes a read-only property that is true only
        /// while the server runs.
        /// </summary>
        public static bool active;
        /// <summary>
        /// Only activates the object here. Mirror's NetworkServer.Spawn also registers the object
        /// with the server, creates it on every connected client, and needs a NetworkIdentity on
        /// it.
        /// </summary>
        public static void Spawn(GameObject obj) => obj.SetActive(true);
        /// <summary>
        /// Only destroys the local object here, whereas Mirror's NetworkServer.Destroy also removes
        /// it from every client.
        /// </summary>
        public static void Destroy(GameObject obj) => Object.Destroy(obj);
    }

    public static class NetworkClient { public static bool active; }

    public class NetworkManager { public static NetworkManager singleton; public List<GameObject> spawnPrefabs = new(); }
}

namespace HarmonyLib
{
    /// <summary>Stand-in for HarmonyX's PatchAll(Type), handed on to Harmony's class processor.</summary>
    public static class HarmonyXExtensions
    {
        public static void PatchAll(this Harmony harmony, System.Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}
