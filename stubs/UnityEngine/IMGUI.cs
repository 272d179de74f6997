// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent): nothing is rendered;
// the text drawn in this frame's OnGUI is recorded in GUI.Drawn for the driver to print. GUILayout
// buttons are never clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public struct DrawnText
        {
            public Rect position; public string text; public float alpha;
            public override string ToString() => text;
        }

        // What this frame's OnGUI drew, in order
        public static readonly List<DrawnText> Drawn = new List<DrawnText>();
        internal static void BeginFrame() => Drawn.Clear();

        public static void Box(Rect position, string text) => Drawn.Add(new DrawnText { position = position, text = text, alpha = 1f });
        public static void Box(Rect position, GUIContent content, GUIStyle style) =>
            Drawn.Add(new DrawnText { position = position, text = content.text, alpha = style.normal.textColor.a });
    }

    public class GUIContent
    {
        public string text;
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUILayoutOption { }

    public class GUILayout
    {
        /// <summary>
        /// Gives back the position it was passed, since nothing scrolls here; Unity returns the
        /// position after any scrolling done in the view.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Drawn.Add(new GUI.DrawnText { text = text, alpha = 1f });
            return false;
        }
        /// <summary>
        /// The width and height are ignored and every option is the same empty object, unlike
        /// Unity, whose options carry their value to the layout.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public ImagePosition imagePosition { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool richText { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
}
