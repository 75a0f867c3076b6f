// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, the base of the UI components. A copy made by
// Instantiate gets fresh events (listeners added in code stay with the original, as in Unity) and its own lists.
using System.Collections;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        internal override void CopiedFrom(Component original)
        {
            base.CopiedFrom(original);
            for (System.Type t = GetType(); t != typeof(UIBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is UnityEventBase) f.SetValue(this, System.Activator.CreateInstance(v.GetType(), true));
                    else if (v is IList l && v.GetType().IsGenericType) f.SetValue(this, System.Activator.CreateInstance(v.GetType(), l));
                }
        }
    }
}
