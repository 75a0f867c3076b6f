using Platforms.Internal;

using System.Collections.Generic;

using UnityEngine;

namespace Platforms {
    /// <summary>
    /// This is a mobile input axis system for Platforms.
    /// This is different from the Unity's
    /// input system in many ways but similar too.
    /// </summary>
    public class GetAxisScript : MonoBehaviour {
        private static PlatformAxisInput input;

        private void Awake() {
            input = GetComponent<PlatformAxisInput>();
        }

        /// <summary>
        /// Find's the specified axis by name and returns that axis.
        /// </summary>
        public static PlatformAxises FindAxis(string name) {
            foreach (PlatformAxises c in cache) {
                if (c.AxisName == name) {
                    return c;
                }
            }

            PlatformAxises[] axis = input.FindAxisName(name);
            if (axis == null || axis.Length == 0) {
                return null;
            }

            cache.Add(axis[0]);
            return axis[0];
        }

        private static List<PlatformAxises> cache = new List<PlatformAxises>();
    }
}
