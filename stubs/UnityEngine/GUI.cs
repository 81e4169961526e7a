// Part of the stand-in for the Unity engine: immediate mode GUI, recorded call by call instead of drawn.

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            hover = new GUIStyleState { background = other.hover.background, textColor = other.hover.textColor };
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
        }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle { name = "horizontalsliderthumb" };
    }

    public enum EventType { Repaint }

    // One OnGUI pass a frame, which handles the input and draws: a repaint.
    public class Event
    {
        public static Event current { get; } = new Event();

        public int button { get; set; }

        /// <summary>
        /// Always Repaint here, with OnGUI run once per frame; Unity calls OnGUI several times a
        /// frame, with Layout and input events as well as Repaint.
        /// </summary>
        public EventType type { get; } = EventType.Repaint;
    }

    // One GUI call of the last OnGUI pass (host API).
    public class GUICall
    {
        public string kind;
        public Rect rect;
        public string content;
        public Color color;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();

        // Text, or else the texture's name, or else the style's background name.
        static void Record(string kind, Rect rect, string text, Texture image, GUIStyle style)
        {
            string content = !string.IsNullOrEmpty(text) ? text
                : image != null ? image.name
                : style != null && style.normal.background != null ? style.normal.background.name
                : "";
            Engine.gui.Add(new GUICall { kind = kind, rect = rect, content = content, color = color });
        }

        static bool Click(string kind, Rect rect, string text, Texture image, GUIStyle style)
        {
            Record(kind, rect, text, image, style);
            // The click is taken in the frame the mouse button goes down, so a button fires on the
            // press; Unity's GUI.Button returns true only when the button is released over it.
            return Engine.TakeClick(rect);
        }

        public static bool Button(Rect position, string text) { return Click("Button", position, text, null, null); }
        public static bool Button(Rect position, Texture image) { return Click("Button", position, null, image, null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Click("Button", position, text, null, style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Click("Button", position, null, image, style); }

        public static void Label(Rect position, string text) { Record("Label", position, text, null, null); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }

        public static void Box(Rect position, string text) { Record("Box", position, text, null, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null, style); }

        public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, null, image, null); }
        /// <summary>
        /// The scale mode is dropped, so the recorded call does not show how Unity would fit the
        /// image into the rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("DrawTexture", position, null, image, null); }

        // Nothing drags the thumb here: the value comes back unchanged.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Record("HorizontalSlider", position, null, null, null);
            return value;
        }
    }
}
