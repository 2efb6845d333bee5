// Stand-in for the Unity engine: the immediate-mode GUI, written from the game's calls. Not the
// engine: nothing is drawn; what a frame draws is kept in EngineHost.Drawn, and a button reports the
// click that the host made.
using System;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize = 12;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            fontSize = other.fontSize;
        }

        /// <summary>
        /// A plain metric: every character is one font size wide.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(content.text.Length * fontSize, fontSize);
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>
    /// Stand-in only: one thing a frame drew, in screen pixels (y down), for a host to read.
    /// </summary>
    public sealed class GUIDrawn
    {
        public Rect Rect;
        public string Text;
        public Rect TexCoords;
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin = new GUISkin();

        private static Rect ToScreen(Rect rect)
        {
            var a = matrix.MultiplyPoint3x4(new Vector3(rect.x, rect.y));
            var b = matrix.MultiplyPoint3x4(new Vector3(rect.x + rect.width, rect.y + rect.height));
            return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        }

        private static Rect Draw(Rect rect, string text, Rect texCoords = new Rect())
        {
            var onScreen = ToScreen(rect);
            EngineHost.Drawn.Add(new GUIDrawn { Rect = onScreen, Text = text, TexCoords = texCoords });
            return onScreen;
        }

        public static void Label(Rect position, string text, GUIStyle style) { Draw(position, text); }

        public static bool Button(Rect position, string text)
        {
            var onScreen = Draw(position, text);
            return EngineHost.ClickPoint.HasValue && onScreen.Contains(EngineHost.ClickPoint.Value);
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            Draw(position, null, texCoords);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) { EngineHost.Drawn.Add(new GUIDrawn { Text = text }); }

        public static bool Button(string text)
        {
            Label(text);
            return EngineHost.ClickCaption == text;
        }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }
    }
}
