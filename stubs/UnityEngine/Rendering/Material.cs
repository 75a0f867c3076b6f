// Stand-in for Unity's UnityEngine.Material: holds its shader and property values and draws nothing. A property
// exists once it is set; color is "_Color" (white until set).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        Material valuesOwner;

        internal Material() { valuesOwner = this; }
        internal Material(Material source) : this() { values = new Dictionary<string, object>(source.values); shader = source.shader; mainTextureOffset = source.mainTextureOffset; name = source.name; }

        // A copy made by Instantiate gets its own values at first use.
        Dictionary<string, object> Values => valuesOwner == this ? values : (values = new Dictionary<string, object>(values), valuesOwner = this).Item1;

        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Color color { get => Values.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => SetColor("_Color", value); }

        public bool HasProperty(string name) => Values.ContainsKey(name);
        public void SetColor(string name, Color value) => Values[name] = value;
        public void SetFloat(string name, float value) => Values[name] = value;
        public float GetFloat(string name) => Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
    }
}
