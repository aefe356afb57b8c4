/*
 * Builds the trainer's shared IMGUI look: colour constants, static GUIStyle fields and a few white
 * shape textures that drawing code tints through GUI.color. Every style field is null until Ensure
 * runs, so UI code calls Ensure before reading any style. Ensure must run where GUI.skin is
 * readable, such as an OnGUI call, because most styles copy the built-in label or button skin.
 * Each background is painted pixel by pixel by Rounded, PillShape or Arrow. Each one is sized so
 * GUIStyle nine-slice borders can stretch it without distorting the corners.
 */
using System;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>Shared visual language for every Big Walk trainer surface (menu panel, HUD cards,
/// toasts, section chrome). One central place so all of our IMGUI UI reads as a single cohesive, native-feeling application.</summary>
internal static class Theme
{
    // ---- colour tokens (near-black, low-chroma mint accent) ----
    public static readonly Color Bg = Rgb(21, 23, 28, 0.97f);        // base surface
    public static readonly Color Panel = Rgb(31, 34, 42);          // raised surface / card
    public static readonly Color Element = Rgb(42, 46, 56);        // controls / hover base
    public static readonly Color Hover = Rgb(53, 58, 71);
    public static readonly Color Pressed = Rgb(65, 71, 86);
    public static readonly Color Accent = Rgb(94, 224, 181);       // mint highlight
    public static readonly Color AccentHover = Rgb(125, 235, 198);
    public static readonly Color TextColor = Rgb(232, 234, 238);
    public static readonly Color Muted = Rgb(150, 157, 171);
    public static readonly Color Soft = Rgb(184, 191, 204);        // soft text / inactive tabs
    public static readonly Color Side = Rgb(27, 29, 35);         // sidebar strip
    public static readonly Color OnAccent = Rgb(16, 34, 27);       // text drawn ON the mint accent (WCAG-safe dark teal)
    public static readonly Color Amber = Rgb(240, 198, 116);
    public static readonly Color Blue = Rgb(138, 180, 248);

    /// <summary>
    /// These stay null until the first Ensure call; after that they are shared by every surface
    /// that draws with them.
    /// </summary>
    public static GUIStyle Window, Title, Small, Section, Label, Hint, ValueText, Button, ButtonAccent,
        CardButton, CardButtonAccent, Tab, TabActive, Row, RowRight, Field, Placeholder,
        SliderTrack, SliderThumb, Pill, Badge, BadgeAccent, Close, Link,
        Sidebar, SideTab, SideTabActive, PageTitle, TitleAccent,
        HudPanel, HudText, HudHeader, Toast;

    /// <summary>
    /// Pure white masks for the switch track, the knob and the card glyph; callers set GUI.color to
    /// tint them.
    /// </summary>
    public static Texture2D PillTex, KnobTex, RoundTex, ArrowTex;

    /// <summary>
    /// Holds the window background texture. Unity's overloaded null check treats a destroyed
    /// texture as null, so a lost texture forces every style to be rebuilt.
    /// </summary>
    static Texture2D anyTex;

    public static void Ensure()
    {
        // Rebuilds only when the styles were never made or the window texture is gone; otherwise
        // repeated calls cost a single check.
        if (Window != null && anyTex != null) return;

        // ---- box / surface styles ----
        Window = Box(anyTex = Rounded(Bg, 12), 12);
        Title = Text(17, TextColor, FontStyle.Bold);
        Small = Text(12, Soft, FontStyle.Normal);
        Section = Text(12, Accent, FontStyle.Bold);
        Label = Text(15, TextColor);
        Hint = Text(12, Soft);
        Hint.wordWrap = true;
        ValueText = Text(13, Accent, FontStyle.Bold);
        ValueText.alignment = TextAnchor.MiddleRight;

        // ---- buttons: pure fill (no border) ----
        Button = Clickable(Element, Hover, Pressed, TextColor, 14);
        ButtonAccent = Clickable(Accent, AccentHover, Accent, OnAccent, 14, FontStyle.Bold);
        // Copies Button, including its rounded state textures, then overrides only the font size
        // and the padding for narrow card buttons.
        CardButton = new GUIStyle(Button) { fontSize = 13, padding = new RectOffset(2, 2, 0, 0) };
        CardButtonAccent = new GUIStyle(ButtonAccent) { fontSize = 13, padding = new RectOffset(2, 2, 0, 0) };
        // A fully transparent idle fill makes an inactive tab show only its text until the pointer
        // hovers over it.
        Tab = Clickable(new Color(0, 0, 0, 0), Element, Hover, Muted, 13);
        TabActive = Clickable(Element, Element, Element, TextColor, 13, FontStyle.Bold);
        Tab.padding = TabActive.padding = new RectOffset(2, 2, 0, 0);

        // ---- section rows (settings entries / controls rows / content items) ----
        Row = Clickable(Panel, Hover, Pressed, TextColor, 13);
        Row.alignment = TextAnchor.MiddleLeft;
        // The 70 px right padding keeps a long label clear of the right-hand content in a row,
        // such as the switch track drawn in the last 54 px by Ui.Toggle.
        Row.padding = new RectOffset(12, 70, 0, 0);
        Row.clipping = TextClipping.Clip;   // long labels never spill over the right column
        RowRight = Text(12, Muted, FontStyle.Normal);
        RowRight.alignment = TextAnchor.MiddleRight;

        // ---- inputs ----
        Field = Clickable(Panel, Panel, Panel, TextColor, 14);
        Field.alignment = TextAnchor.MiddleLeft;
        Field.padding = new RectOffset(12, 12, 0, 0);
        // Swapping to the lighter Element fill while the field has keyboard focus marks the field
        // being edited.
        Field.focused.background = Rounded(Element, 7);
        Field.focused.textColor = TextColor;
        Placeholder = Text(14, Muted);
        Placeholder.padding = new RectOffset(12, 12, 0, 0);

        // ---- slider: rounded track + round mint knob ----
        SliderTrack = Box(Rounded(Element, 3), 3);
        SliderTrack.fixedHeight = 6;
        SliderTrack.margin = new RectOffset(0, 0, 0, 0);
        // The border is zero, so the 32 px circle is scaled down as a whole to the fixed 16x16
        // thumb.
        SliderThumb = Box(Circle(Accent, 32), 0);
        SliderThumb.fixedWidth = 16;
        SliderThumb.fixedHeight = 16;
        SliderThumb.hover.background = Circle(AccentHover, 32);
        SliderThumb.active.background = SliderThumb.hover.background;

        // ---- toast pill and key badges ----
        Pill = Box(Rounded(new Color(Bg.r, Bg.g, Bg.b, 0.88f), 14), 14);
        Pill.normal.textColor = TextColor;
        Pill.alignment = TextAnchor.MiddleCenter;
        Pill.fontSize = 13;
        Pill.padding = new RectOffset(16, 16, 0, 0);
        Badge = Box(Rounded(Element, 6), 6);
        Badge.normal.textColor = Muted;
        Badge.alignment = TextAnchor.MiddleCenter;
        Badge.fontSize = 11;
        Badge.fontStyle = FontStyle.Bold;
        // The copy is taken before Badge's text colour changes below, so BadgeAccent keeps
        // OnAccent text and Badge ends with Soft, replacing the Muted set earlier.
        BadgeAccent = new GUIStyle(Badge);
        BadgeAccent.normal.background = Rounded(Accent, 6);
        BadgeAccent.normal.textColor = OnAccent;
        Badge.normal.textColor = Soft;

        // ---- menu sidebar chrome + page title ----
        Sidebar = Box(Rounded(Side, 10), 10);
        SideTab = Clickable(new Color(0, 0, 0, 0), Element, Hover, Soft, 15);
        SideTabActive = Clickable(Element, Element, Element, Color.white, 15, FontStyle.Bold);
        SideTab.alignment = SideTabActive.alignment = TextAnchor.MiddleLeft;
        SideTab.padding = SideTabActive.padding = new RectOffset(16, 8, 0, 0);
        PageTitle = Text(21, Color.white, FontStyle.Bold);
        TitleAccent = Text(17, Accent, FontStyle.Bold);

        // ---- on-screen cards (feature flashes) ----
        HudPanel = Box(Rounded(new Color(Bg.r, Bg.g, Bg.b, 0.85f), 10), 10);
        HudText = Text(14, TextColor);
        HudHeader = Text(11, Accent, FontStyle.Bold);
        // Copies Pill's alignment and text colour, then swaps in a radius-18 background with a
        // matching 18 px border.
        Toast = new GUIStyle(Pill) { fontSize = 15 };   // pill style, larger text
        Toast.padding = new RectOffset(34, 18, 0, 0);
        Toast.normal.background = Rounded(new Color(Bg.r, Bg.g, Bg.b, 0.92f), 18);
        Toast.border = new RectOffset(18, 18, 18, 18);

        Close = Clickable(new Color(0, 0, 0, 0), Element, Hover, Muted, 18);
        Link = Clickable(new Color(0, 0, 0, 0), Element, Hover, Accent, 12, FontStyle.Bold);

        // white shapes, tinted via GUI.color when drawn
        PillTex = PillShape(Color.white, 80, 32);
        KnobTex = Circle(Color.white, 32);
        RoundTex = Rounded(Color.white, 18, 64);
        ArrowTex = Arrow(48);
    }

    /// <summary>
    /// A borderless label with zero padding, no wrapping and middle-left alignment; callers adjust
    /// alignment or wrapping afterwards when needed.
    /// </summary>
    static GUIStyle Text(int size, Color color, FontStyle style = FontStyle.Normal) => new(GUI.skin.label)
    {
        fontSize = size, fontStyle = style, alignment = TextAnchor.MiddleLeft,
        wordWrap = false,
        normal = { textColor = color }, padding = new RectOffset(0, 0, 0, 0)
    };

    /// <summary>
    /// The border equals the texture's corner radius, so nine-slice stretching fills only the
    /// straight middle and leaves the corner arcs untouched.
    /// </summary>
    static GUIStyle Box(Texture2D tex, int radius) => new()
    {
        normal = { background = tex },
        border = new RectOffset(radius, radius, radius, radius),
    };

    /// <summary>A flat clickable control with consistent rounded states.</summary>
    static GUIStyle Clickable(Color normal, Color hover, Color active, Color text, int size, FontStyle style = FontStyle.Normal)
    {
        var s = new GUIStyle(GUI.skin.button) { fontSize = size, fontStyle = style, alignment = TextAnchor.MiddleCenter };
        s.normal.background = Rounded(normal, 7); s.hover.background = Rounded(hover, 7);
        // Focused reuses the idle texture, so keyboard focus never changes how the control looks.
        s.active.background = Rounded(active, 7); s.focused.background = s.normal.background;
        // onNormal also shows the idle fill, so a control in its on state looks like an idle one.
        s.onNormal.background = s.normal.background;
        s.active.textColor = s.focused.textColor = s.hover.textColor = s.normal.textColor = text;
        s.border = new RectOffset(7, 7, 7, 7);
        s.padding = new RectOffset(10, 10, 0, 0);
        s.margin = new RectOffset(0, 0, 0, 0);
        return s;
    }

    // ---------------- shapes ----------------

    static Color Rgb(int r, int g, int b, float a = 1f) => new(r / 255f, g / 255f, b / 255f, a);

    /// <summary>
    /// No mipmaps, clamped edges so bilinear filtering does not sample the opposite side, and
    /// HideAndDontSave so the texture outlives scene loads and is never saved.
    /// </summary>
    static Texture2D NewTex(int w, int h) { var t = new Texture2D(w, h, TextureFormat.RGBA32, false); t.filterMode = FilterMode.Bilinear; t.wrapMode = TextureWrapMode.Clamp; t.hideFlags = HideFlags.HideAndDontSave; return t; }

    /// <summary>Rounded square with a soft 1px-feathered edge (fill panels and buttons, nine-slice friendly).</summary>
    static Texture2D Rounded(Color c, int radius, int size = 0)
    {
        // The default size fits two corner arcs plus a 2 px stretchable centre; radius 7 gives 16
        // px.
        if (size <= 0) size = radius * 2 + 2;
        var t = NewTex(size, size);
        for (int y = 0; y < size; y++) for (int x = 0; x < size; x++)
        {
            // Horizontal distance past the corner-arc centre, zero inside the straight span. With
            // radius 7 and size 16, x=0 and x=15 both give 6.5, and x=8 gives 0.
            float cx = Math.Max(Math.Max(radius - x - 0.5f, (x + 0.5f) - (size - radius)), 0f);
            float cy = Math.Max(Math.Max(radius - y - 0.5f, (y + 0.5f) - (size - radius)), 0f);
            // This gives a 1 px feather: pixels closer than radius-0.5 to the arc centre are
            // opaque and those beyond radius+0.5 are clear. The corner pixel at cx=cy=6.5 is about
            // 9.19 away, so it gets coverage 0.
            float cov = Mathf.Clamp01(radius - Mathf.Sqrt(cx * cx + cy * cy) + 0.5f);
            // Coverage multiplies the colour's own alpha, so translucent colours such as Bg keep
            // their transparency inside the shape.
            t.SetPixel(x, y, new Color(c.r, c.g, c.b, c.a * cov));
        }
        t.Apply();
        return t;
    }

    /// <summary>
    /// A pill whose width equals its height has no straight span, so it comes out as a circle.
    /// </summary>
    static Texture2D Circle(Color c, int size) => PillShape(c, size, size);

    /// <summary>Filled white triangle, wide at the base and tapering to a tip (card toggle glyph).</summary>
    static Texture2D Arrow(int size)
    {
        var t = NewTex(size, size);
        for (int y = 0; y < size; y++) for (int x = 0; x < size; x++)
        {
            // half-width at this row: full at the base, tapering to zero at the tip
            float v = (y + 0.5f) / size;                 // 0 bottom .. 1 top
            float half = (1f - v) * 0.5f;               // triangle spans the full height
            float dy = Mathf.Abs((x + 0.5f) / size - 0.5f);
            // (half - dy) is measured in texture fractions, and multiplying by size turns it into
            // pixels for the feather. With size 48, pixel (0,0) has half 0.4948 and dy 0.4896,
            // which gives coverage 0.75.
            float cov = Mathf.Clamp01((half - dy) * size + 0.5f);
            t.SetPixel(x, y, new Color(1, 1, 1, cov));
        }
        t.Apply();
        return t;
    }

    static Texture2D PillShape(Color c, int w, int h)
    {
        var t = NewTex(w, h);
        // The end caps are half-circles with radius half the height; for 80x32 that is 16.
        float r = h / 2f;
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++)
        {
            // Clamping to the straight segment [r, w-r] makes middle pixels measure only vertical
            // distance, while cap pixels measure to the cap centre. For 80x32, x=40 gives dx 0 and
            // x=0 gives dx -15.5.
            float cx = Mathf.Clamp(x + 0.5f, r, w - r);
            float dx = x + 0.5f - cx;
            float dy = y + 0.5f - r;
            float cov = Mathf.Clamp01(r - Mathf.Sqrt(dx * dx + dy * dy) + 0.5f);
            t.SetPixel(x, y, new Color(c.r, c.g, c.b, c.a * cov));
        }
        // Apply uploads the pixels written by SetPixel; without it the texture would not show
        // them.
        t.Apply();
        return t;
    }
}
