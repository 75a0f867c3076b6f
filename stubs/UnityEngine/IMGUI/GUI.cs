// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility): nothing is drawn or laid out. A window runs its
// function; controls give back the value they were given, but for one OnGUI layout pass after the Host or a test calls
// Type (text fields get those characters) or Press (the buttons and toggles with that label are pressed); not Unity members.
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
        static string typed, pressed;
        public static void Type(string text) => typed += text;
        public static void Press(string label) => pressed = label;
        internal static void EndPass() => typed = pressed = null;

        public static bool Button(string text, params GUILayoutOption[] options) => text == pressed;
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => content.text == pressed;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            string value = text + typed;
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => content.text == pressed ? !value : value;
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }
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
