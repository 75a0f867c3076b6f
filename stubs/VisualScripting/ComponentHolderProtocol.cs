// Stand-in for Unity's visual scripting package: only its AddComponent extension on a component, which the game calls.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this Component component) where T : Component => component.gameObject.AddComponent<T>();
    }
}
