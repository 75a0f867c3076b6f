// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility): OnGUI is never called by the frame loop,
// so nothing is laid out; controls give back the value they were given (buttons are not pressed).
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);
        public static Color contentColor { get; set; } = Color.white;
        public static GUISkin skin { get; } = new GUISkin();
        public static void DragWindow(Rect position) { }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => screenRect;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
