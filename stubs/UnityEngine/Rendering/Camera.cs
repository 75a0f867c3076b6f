// Stand-in for Unity's UnityEngine.Camera: holds its values and draws nothing; projects points and rays through a
// perspective view of Screen's size.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        /// <summary>
        /// Always null here. Unity sets it to the camera being rendered while rendering callbacks
        /// run.
        /// </summary>
        public static Camera current => null;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool useOcclusionCulling { get; set; } = true;

        float TanHalf => System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 d = transform.rotation * new Vector3((2f * pos.x / Screen.width - 1f) * TanHalf * Aspect, (2f * pos.y / Screen.height - 1f) * TanHalf, 1f);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width, (p.y / (p.z * TanHalf) + 1f) * 0.5f * Screen.height, p.z);
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
}
