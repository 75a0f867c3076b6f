// Stand-in for Unity's UnityEngine.Events.UnityEvent family: listeners added in code, called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only listeners added in code; Unity's events also call persistent listeners set in the
        /// Inspector.
        /// </summary>
        [NonSerialized] readonly List<Delegate> calls = new List<Delegate>();
        internal void Add(Delegate call) { if (call != null) calls.Add(call); }
        internal void Remove(Delegate call) => calls.Remove(call);
        internal Delegate[] Calls => calls.ToArray();
        public void RemoveAllListeners() => calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
}
