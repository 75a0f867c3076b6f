// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer and SpriteRenderer: hold their values and draw nothing.
// A renderer with no material has a blank one; isVisible is true while its position is in an enabled camera's view.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public bool enabled { get; set; } = true;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public Material sharedMaterial { get => shared ??= new Material(); set { shared = value; instanced = false; } }
        public Material material
        {
            get { if (!instanced) { shared = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; instanced = true; } return shared; }
            set => sharedMaterial = value;
        }

        public bool isVisible => enabled && gameObject.activeInHierarchy && FindObjectsOfType<Camera>().Any(c =>
        {
            Vector3 p = c.WorldToScreenPoint(transform.position);
            return p.z > c.nearClipPlane && p.z < c.farClipPlane && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        });

        internal override void CopiedFrom(Component original) { base.CopiedFrom(original); instanced = false; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
}
