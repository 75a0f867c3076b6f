// Stand-in for Unity's UnityEngine.Animator: holds its parameters and speed; no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// The trigger is never reset here, as no transition consumes it; in Unity a used trigger
        /// goes back to false.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;

        internal override void CopiedFrom(Component original)
        {
            base.CopiedFrom(original);
            parameters = new Dictionary<string, object>(((Animator)original).parameters);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    // No state carries a tag, as no controller's states are known.
    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag) => false;
    }
}
