// Stand-in for Unity's IMGUI (GUI, GUIStyle, GUIContent, Texture2D): styles keep the values they are given,
// what is drawn is recorded by Host as the frame's screen, and clicks, typing and sliders come from Host.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum FontStyle { Normal, Bold }
public enum TextAnchor { MiddleLeft = 3, MiddleCenter, MiddleRight }
public enum TextClipping { Overflow, Clip }
public enum TextureFormat { RGBA32 = 4 }
public enum FilterMode { Point, Bilinear }
public enum TextureWrapMode { Repeat, Clamp }
[Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMax => x + width;
    public Vector2 center => new(x + width / 2, y + height / 2);
    public bool Contains(Vector2 p) => p.x >= x && p.x <= xMax && p.y >= y && p.y <= y + height;
    public override string ToString() => $"({x:0}, {y:0} {width:0}x{height:0})";
}

public class RectOffset
{
    public int left, right, top, bottom;
    public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
}

public class Texture : Object { }

public class Texture2D : Texture
{
    readonly Color[] pixels;
    public readonly int width, height;
    public FilterMode filterMode;
    public TextureWrapMode wrapMode;
    public HideFlags hideFlags;
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; pixels = new Color[width * height]; }
    public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
    public void Apply() { }
}

public class GUIContent
{
    public string text;
    public GUIContent(string text = "") => this.text = text;
    public static GUIContent none => new();
}

public class GUIStyleState
{
    public Texture2D background;
    public Color textColor;
}

public class GUIStyle
{
    public GUIStyleState normal = new(), hover = new(), active = new(), focused = new(), onNormal = new();
    public RectOffset border = new(0, 0, 0, 0), padding = new(0, 0, 0, 0), margin = new(0, 0, 0, 0);
    public int fontSize = 13;
    public FontStyle fontStyle;
    public TextAnchor alignment;
    public bool wordWrap;
    public TextClipping clipping;
    public float fixedWidth, fixedHeight;

    public GUIStyle() { }
    public GUIStyle(GUIStyle other)
    {
        foreach (var f in typeof(GUIStyle).GetFields())
            f.SetValue(this, f.GetValue(other) is GUIStyleState s ? new GUIStyleState { background = s.background, textColor = s.textColor } : f.GetValue(other));
    }

    public static GUIStyle none => new();

    // About half the font size a character, plus the padding.
    public Vector2 CalcSize(GUIContent content) =>
        new(content.text.Length * fontSize * 0.55f + padding.left + padding.right, fontSize * 1.3f + padding.top + padding.bottom);
}

public class GUISkin { public GUIStyle label = new(), button = new(), verticalScrollbar = new(); }

public static class GUI
{
    public static Color color = Color.white;
    public static GUISkin skin = new();
    static readonly Stack<Vector2> origins = new();

    static Rect Place(Rect r)
    {
        foreach (var o in origins) { r.x += o.x; r.y += o.y; }
        return r;
    }

    public static void Label(Rect position, string text, GUIStyle style) => Host.Draw("label", text, Place(position));
    public static void Box(Rect position, string text, GUIStyle style) => Host.Draw("box", text, Place(position));
    public static void DrawTexture(Rect position, Texture image) => Host.Draw("texture", "", Place(position));
    public static bool Button(Rect position, GUIContent content, GUIStyle style) => Button(position, content.text, style);

    /// <summary>
    /// Returns true in the same frame that Host's click lands inside it and ignores the style,
    /// whereas Unity's GUI.Button reports a click when the mouse is released over it.
    /// </summary>
    public static bool Button(Rect position, string text, GUIStyle style)
    {
        var r = Place(position);
        Host.Draw("button", text, r);
        return Host.TakeClick(r);
    }

    public static string TextField(Rect position, string text, GUIStyle style)
    {
        text = Host.TakeTyped() ?? text;
        Host.Draw("field", text, Place(position));
        return text;
    }

    /// <summary>
    /// Draws nothing and ignores the position and styles; the value comes from Host and is then
    /// clamped. Unity draws a slider that the mouse drags.
    /// </summary>
    public static float HorizontalSlider(Rect position, float value, float min, float max, GUIStyle slider, GUIStyle thumb) =>
        Math.Clamp(Host.TakeSlide() ?? value, min, max);

    /// <summary>
    /// Only shifts later controls by the view's origin minus the scroll. Unlike Unity, it neither
    /// clips them to the position nor draws scrollbars.
    /// </summary>
    public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool h, bool v, GUIStyle hs, GUIStyle vs)
    {
        origins.Push(new Vector2(position.x - scroll.x, position.y - scroll.y));
        return scroll;
    }

    public static void EndScrollView() => origins.Pop();
}
