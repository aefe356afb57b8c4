// Stand-in for UnityEngine's core (objects, maths, camera, physics, input, time): only what the plug-in calls.
// Kept from Unity: a destroyed Object equals null, Pointer identifies it, FindObjectsOfType finds active ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal static readonly List<Object> Live = new();
    static long next;
    internal bool destroyed;
    public IntPtr Pointer { get; private set; } = new IntPtr(++next);
    public virtual string name { get; set; }

    public Object() => Live.Add(this);

    static bool Dead(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && a.Pointer == b.Pointer;
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Destroys at once and removes the object from Live, whereas Unity destroys objects at the end
    /// of the frame.
    /// </summary>
    public static void Destroy(Object o)
    {
        if (Dead(o)) return;
        o.destroyed = true;
        Live.Remove(o);
        if (o is GameObject g) foreach (var c in g.components) Destroy(c);
    }

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Live.OfType<T>().Where(o => o is GameObject g ? g.activeSelf : o is Component c && c.gameObject.activeSelf).ToArray();

    /// <summary>
    /// Fields are shallow-copied, so a copied component still refers to the original's other
    /// components, and the clone starts active. Unity remaps references inside the cloned object
    /// and keeps the original's active state.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name + "(Clone)");
        foreach (var c in original.components.Where(c => c is not Transform))
        {
            var copy = (Component)c.MemberwiseClone();
            copy.Pointer = new IntPtr(++next);
            Live.Add(copy);
            copy.gameObject = g;
            g.components.Add(copy);
        }
        g.transform.position = position;
        g.transform.rotation = rotation;
        return g;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && !destroyed;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component
    {
        var t = typeof(T);
        var c = (T)(t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : Activator.CreateInstance(t, IntPtr.Zero));
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => !c.destroyed);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    public MonoBehaviour() { }
    public MonoBehaviour(IntPtr pointer) { }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
}

public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }

public class Collider : Component { }

/// <summary>An axis-aligned box around the object's position, which Physics.Raycast tests against.</summary>
public class BoxCollider : Collider { public Vector3 center, size = new(1, 1, 1); }

public struct RaycastHit { public Vector3 point; public float distance; public Collider collider; }

public static class Physics
{
    // The nearest box the ray enters within maxDistance (slab test).
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        hit.distance = float.MaxValue;
        var d = direction.normalized;
        // Each box is tested as axis-aligned whatever its rotation, and a box that contains the
        // origin is hit at distance 0, whereas Unity's Raycast ignores colliders the ray starts
        // inside. Other collider types are never hit.
        foreach (var b in Object.FindObjectsOfType<BoxCollider>())
        {
            var min = b.transform.position + b.center - b.size * 0.5f;
            var max = min + b.size;
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3 && near <= far; i++)
            {
                if (Math.Abs(d[i]) < 1e-6f) { if (origin[i] < min[i] || origin[i] > max[i]) far = -1; continue; }
                float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= far && near < hit.distance) { hit.distance = near; hit.point = origin + d * near; hit.collider = b; }
        }
        return hit.collider != null;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    /// <summary>
    /// Any enabled camera counts here, whereas Unity's Camera.main is the first enabled camera
    /// tagged MainCamera.
    /// </summary>
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

    // Pixels from the bottom-left; z is the depth in front of the camera.
    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        var d = p - transform.position;
        float x = Vector3.Dot(d, transform.right), y = Vector3.Dot(d, transform.up), z = Vector3.Dot(d, transform.forward);
        float f = Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        return new Vector3(Screen.width / 2f + x * f / z, Screen.height / 2f + y * f / z, z);
    }
}

public enum RenderMode { ScreenSpaceOverlay, WorldSpace = 2 }

public class Canvas : Behaviour { public bool isRootCanvas = true; public RenderMode renderMode; }

public static class RenderSettings { public static Color ambientLight = new(0.2f, 0.2f, 0.25f); public static bool fog = true; }

/// <summary>
/// Fixed at 1920 x 1080 here, whereas Unity reports the current window size.
/// </summary>
public static class Screen { public static int width = 1920, height = 1080; }

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float unscaledDeltaTime => deltaTime;
    public static float unscaledTime => time;
}

public enum KeyCode
{
    None, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
    Insert = 277, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, LeftShift = 304, LeftControl = 306, LeftAlt = 308, Mouse2 = 325,
}

public static class Input
{
    public static bool GetKeyDown(KeyCode k) => Host.pressed.Contains(k);
    public static bool GetKey(KeyCode k) => Host.held.Contains(k) || Host.pressed.Contains(k);
    // "Mouse X" / "Mouse Y": this frame's mouse movement, in degrees of turn.
    public static float GetAxis(string axis) => axis == "Mouse X" ? Host.mouse.x : axis == "Mouse Y" ? Host.mouse.y : 0f;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator /(Vector3 a, float f) => new(a.x / f, a.y / f, a.z / f);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Angle(Vector3 a, Vector3 b) =>
        MathF.Acos(Math.Clamp(Dot(a.normalized, b.normalized), -1f, 1f)) * Mathf.Rad2Deg;
    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

/// <summary>Euler angles in degrees; rotates a vector about Z, then X, then Y, as Unity does.</summary>
public struct Quaternion
{
    /// <summary>
    /// The angles are kept as given, so eulerAngles can return -30 where Unity's would give 330.
    /// </summary>
    public Vector3 eulerAngles;
    public static Quaternion identity => default;
    public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new Vector3(x, y, z) };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float Rad(float a) => a * Mathf.Deg2Rad;
        float cz = MathF.Cos(Rad(q.eulerAngles.z)), sz = MathF.Sin(Rad(q.eulerAngles.z));
        v = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
        float cx = MathF.Cos(Rad(q.eulerAngles.x)), sx = MathF.Sin(Rad(q.eulerAngles.x));
        v = new Vector3(v.x, v.y * cx - v.z * sx, v.y * sx + v.z * cx);
        float cy = MathF.Cos(Rad(q.eulerAngles.y)), sy = MathF.Sin(Rad(q.eulerAngles.y));
        return new Vector3(v.x * cy + v.z * sy, v.y, -v.x * sy + v.z * cy);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1, 1, 1);
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f, Rad2Deg = 180f / MathF.PI;
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Abs(float a) => Math.Abs(a);
    public static float Sqrt(float a) => MathF.Sqrt(a);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    public static float Clamp01(float v) => Math.Clamp(v, 0f, 1f);
}
