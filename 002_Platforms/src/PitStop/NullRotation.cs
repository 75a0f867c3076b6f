using UnityEngine;

namespace PitStop
{
    public class NullRotation : MonoCache
    {
        public NullRotationManager Manager;
    }
}
