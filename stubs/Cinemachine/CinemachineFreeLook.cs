// Stand-in for the Cinemachine camera package: a free-look rig holds its targets and its X axis; the brain is a
// switch on the main camera. Nothing is drawn.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineFreeLook : MonoBehaviour
    {
        public struct AxisState { public float Value; }

        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
        public AxisState m_XAxis;
    }

    public class CinemachineBrain : MonoBehaviour { }
}
