// Stand-in for Unity's player loop, keyboard, mouse and screen. Frame() advances Time by 1/60 s, calls Start
// (once), Update, then OnGUI on enabled behaviours of active objects in the order added, and keeps the drawing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public record Drawn(string Kind, string Text, Rect Rect);

    /// <summary>What the last frame drew: labels, buttons, fields, boxes and textures.</summary>
    public static List<Drawn> Screen { get; private set; } = new();
    static List<Drawn> drawing = new();
    internal static readonly HashSet<KeyCode> pressed = new(), held = new();
    internal static Vector2 mouse;
    static Vector2? click;
    static string typed, slideLabel;
    static float? slide;
    static bool slideArmed;
    static readonly HashSet<Object> started = new();

    /// <summary>Keys, mouse (degrees), typing into the next field, the next slider after a label: next frame only.</summary>
    public static void Press(KeyCode k) => pressed.Add(k);
    public static void Hold(KeyCode k) => held.Add(k);
    public static void Release(KeyCode k) => held.Remove(k);
    public static void Look(float yaw, float pitch) => mouse = new Vector2(yaw, pitch);
    public static void Type(string text) => typed = text;
    public static void Slide(string label, float value) => (slideLabel, slide) = (label, value);

    /// <summary>Clicks, during the next frame, the middle of what the last frame drew with this text (buttons first).</summary>
    public static bool Click(string text)
    {
        var d = Screen.FirstOrDefault(x => x.Kind == "button" && x.Text == text) ?? Screen.FirstOrDefault(x => x.Text == text);
        click = d?.Rect.center;
        return d != null;
    }

    public static void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Time.deltaTime = 1f / 60f;
            Time.time += Time.deltaTime;
            var all = Object.Live.OfType<MonoBehaviour>().ToList();
            foreach (var b in all.Where(Runs))
            {
                if (started.Add(b)) Call(b, "Start");
                if (Runs(b)) Call(b, "Update");
            }
            drawing = new();
            foreach (var b in all.Where(Runs)) Call(b, "OnGUI");
            Screen = drawing;
            pressed.Clear();
            (mouse, click, typed, slide, slideLabel, slideArmed) = (default, null, null, null, null, false);
        }
    }

    public static void Reset()
    {
        foreach (var o in Object.Live.ToList()) Object.Destroy(o);
        started.Clear();
        held.Clear();
        Screen = new();
    }

    static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy && !b.destroyed;

    static void Call(object o, string method) => o.GetType()
        .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
        ?.Invoke(o, BindingFlags.DoNotWrapExceptions, null, null, null);

    internal static void Draw(string kind, string text, Rect r)
    {
        drawing.Add(new Drawn(kind, text, r));
        if (kind == "label" && text == slideLabel) slideArmed = true;
    }

    internal static bool TakeClick(Rect r)
    {
        if (click is not { } p || !r.Contains(p)) return false;
        click = null;
        return true;
    }

    internal static string TakeTyped() { var t = typed; typed = null; return t; }

    internal static float? TakeSlide()
    {
        if (!slideArmed) return null;
        var v = slide;
        (slide, slideLabel, slideArmed) = (null, null, false);
        return v;
    }
}
