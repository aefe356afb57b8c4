using System;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>Compact auto-layout cursor for the IMGUI surfaces, so call sites read as a list of items instead of pixel math.</summary>
internal sealed class Ui
{
    public float X, Y, W;

    public Ui(float x, float y, float w) { X = x; Y = y; W = w; }

    /// <summary>Reserve the next slot and advance the cursor.</summary>
    Rect Take(float h, float gap = 8f)
    {
        var r = new Rect(X, Y, W, h);
        Y += h + gap;
        return r;
    }

    public void Space(float h = 6f) => Y += h;

    public void Section(string title)
    {
        Y += 4f;
        // Adds 4px above the title, on top of the previous item's gap.
        GUI.Label(Take(16f, 6f), title.ToUpperInvariant(), Theme.Section);
    }

    public void Text(string text) => GUI.Label(Take(20f, 6f), text, Theme.Label);

    public void Pair(string label, string value)
    {
        var r = Take(24f, 2f);
        GUI.Label(r, label, Theme.Label);
        GUI.Label(r, value, Theme.ValueText);
    }

    public Rect Next(float h, float gap = 8f) => Take(h, gap);

    public void Hint(string text, int lines = 1) => GUI.Label(Take(17 * lines, 8f), text, Theme.Hint);

    public bool Button(string text, bool accent = false) => GUI.Button(Take(32f), text, accent ? Theme.ButtonAccent : Theme.Button);

    /// <summary>Row of buttons sharing the line width; returns the index clicked (or -1).</summary>
    public int Buttons(params string[] labels)
    {
        var r = Take(32f);
        // Equal buttons with 8px gaps: width 300 with three labels gives (300 - 16) / 3, about
        // 94.7 each. An empty array draws nothing and returns -1.
        float bw = (r.width - (8 * (labels.Length - 1))) / labels.Length;
        int hit = -1;
        for (int i = 0; i < labels.Length; i++)
        {
            var b = new Rect(r.x + i * (bw + 8), r.y, bw, r.height);
            if (GUI.Button(b, labels[i], Theme.Button)) hit = i;
        }
        return hit;
    }

    /// <summary>A switch row: the whole panel row toggles; the value reads as a mint pill.</summary>
    public bool Toggle(string label, bool value, string key = null)
    {
        var r = Take(36f, 8f);
        // The row button is drawn first so the label, chip and switch render on top of it, while a
        // click anywhere on the row still counts.
        bool clicked = GUI.Button(r, GUIContent.none, Theme.Row);
        GUI.Label(new Rect(r.x + 12, r.y, r.width - 120, r.height), label, Theme.Label);
        // A null key or "—" draws no chip.
        if (key != null && key != "—")
        {
            // key chip, just left of the toggle track
            var ks = Theme.Badge.CalcSize(new GUIContent(key));
            float kw = Math.Max(36f, ks.x + 12);
            GUI.Label(new Rect(r.xMax - 64 - kw, r.y + 9, kw, 18), key, Theme.Badge);
        }
        var prev = GUI.color;
        // rounded switch: pill track, sliding knob
        var track = new Rect(r.xMax - 54, r.y + 9, 42, 18);
        GUI.color = value ? Theme.Accent : Theme.Hover;
        GUI.DrawTexture(track, Theme.PillTex);
        GUI.color = value ? Theme.OnAccent : Theme.Muted;
        GUI.DrawTexture(new Rect(value ? track.xMax - 16 : track.x + 2, track.y + 2, 14, 14), Theme.KnobTex);
        GUI.color = prev;
        // Returns the flipped value on a click; the caller must store it, because nothing is kept
        // here.
        return clicked ? !value : value;
    }

    /// <summary>Labeled slider. Returns the new value.</summary>
    public float Slider(string label, float value, float min, float max, string valueText)
    {
        var head = Take(18f, 4f);
        GUI.Label(head, label, Theme.Label);
        GUI.Label(head, valueText, Theme.ValueText);
        var r = Take(18f, 10f);
        // track slightly inset and vertically centred in its row
        return GUI.HorizontalSlider(new Rect(r.x + 2, r.y + 6, r.width - 4, 6), value, min, max, Theme.SliderTrack, Theme.SliderThumb);
    }

    /// <summary>Single-line field with a real placeholder; returns the new text.</summary>
    public string Field(string value, string placeholder)
    {
        var r = Take(32f);
        // A null value is shown as an empty field.
        value = GUI.TextField(r, value ?? "", Theme.Field);
        // The placeholder is drawn after the field so it sits over it, and only while the text is
        // empty.
        if (string.IsNullOrEmpty(value)) GUI.Label(r, placeholder, Theme.Placeholder);
        return value;
    }

    /// <summary>Scrollable list of fixed-height rows. Returns index clicked or -1. Only the visible rows are drawn
    /// inside the scroll view.</summary>
    public int List(float height, ref Vector2 scroll, int count, Func<int, string> left, Func<int, string> right)
        => ActionList(height, ref scroll, count, left, right, null, null, out _);

    public int ActionList(float height, ref Vector2 scroll, int count, Func<int, string> left, Func<int, string> right,
        Func<int, string> action, Func<int, bool> actionOn, out int actionHit, string empty = "Nothing here yet.")
    {
        var r = Take(height);
        // 14px is left for the vertical scrollbar. The content is never shorter than the view, so
        // an empty or short list does not scroll.
        var view = new Rect(0, 0, r.width - 14, Math.Max(count * 32f, r.height));
        scroll = GUI.BeginScrollView(r, scroll, view, false, false, GUIStyle.none, GUI.skin.verticalScrollbar);
        // Rows sit on a 32px pitch, and only rows that can be on screen are drawn, plus two for
        // partly visible ones. With a 200px view scrolled to 100, rows 3 to 10 are drawn.
        int first = Math.Max(0, (int)(scroll.y / 32f));
        int last = Math.Min(count, first + (int)(r.height / 32f) + 2);
        int hit = -1;
        actionHit = -1;
        for (int i = first; i < last; i++)
        {
            // Rows are 28px tall on the 32px pitch, leaving a 4px gap between them.
            var row = new Rect(0, i * 32f, view.width, 28f);
            // With an action, the body gives up 46px for the button plus a 6px gap.
            var body = action == null ? row : new Rect(row.x, row.y, row.width - 46 - 6, row.height);
            if (GUI.Button(body, left(i), Theme.Row)) hit = i;
            GUI.Label(new Rect(body.xMax - 90, row.y, 80, row.height), right(i), Theme.RowRight);
            if (action != null && GUI.Button(new Rect(row.xMax - 46, row.y, 46, row.height), action(i),
                actionOn != null && actionOn(i) ? Theme.ButtonAccent : Theme.Button)) actionHit = i;
        }
        if (count == 0) GUI.Label(new Rect(12, 8, view.width - 24, 20), empty, Theme.Hint);
        GUI.EndScrollView();
        return hit;
    }

    /// <summary>Single-line field + trailing button on one row (e.g. a URL box + Fetch).</summary>
    public bool FieldWithButton(ref string value, string placeholder, string button)
    {
        var r = Take(32f);
        var field = new Rect(r.x, r.y, r.width - 110 - 8, r.height);
        var btn = new Rect(r.xMax - 110, r.y, 110, r.height);
        value = GUI.TextField(field, value ?? "", Theme.Field);
        if (string.IsNullOrEmpty(value)) GUI.Label(field, placeholder, Theme.Placeholder);
        return GUI.Button(btn, button, Theme.ButtonAccent);
    }
}
