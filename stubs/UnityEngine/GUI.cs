// Stand-in for the game engine's immediate-mode GUI (UnityEngine), with only what the game's
// scripts call. Nothing is drawn: each call records what it would draw, in screen pixels, and each
// control answers the event of the pass that Engine.RunFrame is running.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>What one GUI call drew: its kind (a trailing * marks a selected, checked or
    /// focused control), its rectangle on the screen, its text or value, its font and colour.</summary>
    public sealed record GuiRecord(string Kind, Rect Rect, string Text, string Font, Color Color);

    public static class GUI
    {
        internal static int fieldCount, focusedField = -1;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static void Box(Rect position, GUIContent content) => Record("box", position, "", null);

        public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text, FontOf(style));

        public static bool Button(Rect position, string text) => Button(position, text, skin.button);

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record("button", position, text, FontOf(style));
            return Clicked(position);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Record(value ? "toggle*" : "toggle", position, text, FontOf(skin.toggle));
            return Clicked(position) ? !value : value;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int rows = (texts.Length + xCount - 1) / xCount, chosen = selected;
            float width = position.width / xCount, height = position.height / rows;
            for (int index = 0; index < texts.Length; index++)
            {
                var cell = new Rect(position.x + index % xCount * width, position.y + index / xCount * height, width, height);
                Record(index == selected ? "grid*" : "grid", cell, texts[index], FontOf(skin.button));
                if (Clicked(cell)) chosen = index;
            }
            return chosen;
        }

        /// <summary>A click focuses the field; typed characters go into the focused one.</summary>
        public static string TextField(Rect position, string text)
        {
            int id = fieldCount++;
            Event current = Event.current;
            if (Clicked(position)) focusedField = id;
            else if (id == focusedField && current.type == EventType.KeyDown &&
                     (current.keyCode == KeyCode.Backspace || current.character >= ' '))
            {
                // No caret is kept, so Backspace always drops the last character and a typed
                // character is always appended at the end, whereas Unity edits at the caret and
                // can select text.
                text = current.keyCode == KeyCode.Backspace ? text.Substring(0, Math.Max(0, text.Length - 1)) : text + current.character;
                current.Use();
            }
            Record(id == focusedField ? "field*" : "field", position, text, FontOf(skin.textField));
            return text;
        }

        /// <summary>A click on the track sets the value from the click's x.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue,
            GUIStyle slider, GUIStyle thumb)
        {
            Rect area = ToScreen(position);
            // Only the mouse-down itself sets the value from its x, so the thumb never follows a
            // drag as it does in Unity, and the slider and thumb styles are ignored.
            if (Clicked(position))
                value = leftValue + Mathf.Clamp01((Event.current.point.x - area.x) / area.width) * (rightValue - leftValue);
            Record("slider", position, value.ToString("0.###", CultureInfo.InvariantCulture), null);
            return value;
        }

        public static void DrawTexture(Rect position, Texture image) => Record("texture", position, image.name, null);

        static Rect ToScreen(Rect position)
        {
            Vector3 from = matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0f));
            Vector3 to = matrix.MultiplyPoint3x4(new Vector3(position.x + position.width, position.y + position.height, 0f));
            return new Rect(from.x, from.y, to.x - from.x, to.y - from.y);
        }

        /// <summary>
        /// A control counts as clicked on the mouse-down event inside its on-screen rectangle, and
        /// that event is used at once; Unity's buttons, toggles and grids report a click only on
        /// the matching mouse-up.
        /// </summary>
        static bool Clicked(Rect position)
        {
            Event current = Event.current;
            if (current.type != EventType.MouseDown || !ToScreen(position).Contains(current.point)) return false;
            current.Use();
            return true;
        }

        static Font FontOf(GUIStyle style) => style.font ?? skin.font;

        static void Record(string kind, Rect position, string text, Font font) =>
            Engine.drawing.Add(new GuiRecord(kind, ToScreen(position), text, font?.name, color));
    }

    public sealed class GUISkin : Object
    {
        public Font font { get; set; }
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();

        internal override Object Clone() => new GUISkin
        {
            name = name, font = font, button = new GUIStyle(button), toggle = new GUIStyle(toggle),
            label = new GUIStyle(label), textField = new GUIStyle(textField)
        };
    }

    public enum TextAnchor { UpperLeft, MiddleCenter = 4 }

    public enum FontStyle { Normal, Bold }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;

        internal GUIStyleState Copy() => new GUIStyleState { background = background, textColor = textColor };
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
            alignment = other.alignment;
            font = other.font;
            fontStyle = other.fontStyle;
            border = other.border;
            padding = other.padding;
            margin = other.margin;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            normal = other.normal.Copy();
            onNormal = other.onNormal.Copy();
            hover = other.hover.Copy();
            onHover = other.onHover.Copy();
            active = other.active.Copy();
            onActive = other.onActive.Copy();
            focused = other.focused.Copy();
            onFocused = other.onFocused.Copy();
        }

        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public RectOffset border { get; set; }
        public RectOffset padding { get; set; }
        public RectOffset margin { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyleState onNormal { get; } = new GUIStyleState();
        public GUIStyleState hover { get; } = new GUIStyleState();
        public GUIStyleState onHover { get; } = new GUIStyleState();
        public GUIStyleState active { get; } = new GUIStyleState();
        public GUIStyleState onActive { get; } = new GUIStyleState();
        public GUIStyleState focused { get; } = new GUIStyleState();
        public GUIStyleState onFocused { get; } = new GUIStyleState();
    }

    public sealed class GUIContent
    {
        public static GUIContent none { get; } = new GUIContent();
    }

    public enum EventType { MouseDown = 0, KeyDown = 4, Repaint = 7, Used = 12 }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, KeypadEnter = 271 }

    public sealed class Event
    {
        internal Event(EventType type, KeyCode keyCode, char character, Vector2 point)
        {
            this.type = type;
            this.keyCode = keyCode;
            this.character = character;
            this.point = point;
        }

        public static Event current { get; internal set; }
        public EventType type { get; private set; }
        public KeyCode keyCode { get; }
        public char character { get; }
        /// <summary>The click in screen pixels.</summary>
        internal Vector2 point { get; }

        public void Use() => type = EventType.Used;
    }
}
