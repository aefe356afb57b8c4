using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// Free cam: the camera leaves your character and flies on its own (W/A/S/D, Space / LeftControl up
/// and down, LeftShift faster, mouse to look). Fly is a free cam that carries your character along,
/// kinematic so it passes through walls.
/// </summary>
internal static class FreeCam
{
    public static bool Active { get; private set; }
    public static bool Flying { get; private set; }

    private const float Speed = 10f, Eyes = 1.6f;
    private static float yaw, pitch;
    private static bool wasKinematic;

    private static PlayerCamera GameCamera(Camera cam) => cam.GetComponent<PlayerCamera>();

    public static void Toggle()
    {
        if (Active) Stop("Free cam off");
        else Start(false);
    }

    public static void ToggleFly()
    {
        if (Flying) { Stop("Landed"); return; }
        if (Active) Stop(null);
        Start(true);
    }

    /// <summary>While in free cam: your character is moved to the camera and free cam ends.</summary>
    public static void MoveCharacterToCam()
    {
        var cam = Camera.main;
        if (!Active || cam == null) return;
        var to = cam.transform.position - Vector3.up * Eyes;
        Stop(null);
        Extras.Teleport(to, "the free cam");
    }

    private static void Start(bool fly)
    {
        var cam = Camera.main;
        if (cam == null || WorldScanner.Local() == null) return;
        var e = cam.transform.eulerAngles;
        (yaw, pitch) = (e.y, e.x > 180f ? e.x - 360f : e.x);
        var game = GameCamera(cam);
        if (game != null) game.enabled = false;
        Active = true;
        Flying = fly;
        if (fly) Carry(true);
        Hud.Toast(fly ? "Flying" : "Free cam on");
    }

    private static void Stop(string toast)
    {
        if (Flying) Carry(false);
        Active = Flying = false;
        var cam = Camera.main;
        var game = cam != null ? GameCamera(cam) : null;
        if (game != null) game.enabled = true;
        if (toast != null) Hud.Toast(toast);
    }

    /// <summary>Kinematic while carried, so the game's physics leaves it where the camera puts it.</summary>
    private static void Carry(bool on)
    {
        var rb = WorldScanner.Local()?.rb;
        if (rb == null) return;
        if (on) wasKinematic = rb.isKinematic;
        rb.isKinematic = on || wasKinematic;
        rb.velocity = Vector3.zero;
    }

    public static void Update()
    {
        var cam = Camera.main;
        if (!Active || cam == null) return;
        yaw += Input.GetAxis("Mouse X");
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y"), -89f, 89f);
        var t = cam.transform;
        t.rotation = Quaternion.Euler(pitch, yaw, 0);

        float Axis(KeyCode plus, KeyCode minus) => (Input.GetKey(plus) ? 1 : 0) - (Input.GetKey(minus) ? 1 : 0);
        var move = t.forward * Axis(KeyCode.W, KeyCode.S) + t.right * Axis(KeyCode.D, KeyCode.A)
            + Vector3.up * Axis(KeyCode.Space, KeyCode.LeftControl);
        float speed = Speed * (Input.GetKey(KeyCode.LeftShift) ? 4f : 1f);
        t.position = t.position + move * speed * Time.unscaledDeltaTime;

        var me = WorldScanner.Local();
        if (Flying && me != null) me.transform.position = t.position - Vector3.up * Eyes;
    }
}
