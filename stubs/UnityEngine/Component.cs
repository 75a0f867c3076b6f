// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: lookups, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name ?? ""; set { if (gameObject != null) gameObject.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal bool awoken, started;
        internal virtual void CopiedFrom(Component original) { awoken = started = false; }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!destroyed && awoken && gameObject.activeInHierarchy) EngineLoop.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method throws a NullReferenceException here, where Unity
            // logs an error and starts nothing.
            var m = EngineLoop.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.Root == routine);
        /// <summary>
        /// Matches the iterator's generated type name, so it also stops coroutines started from an
        /// IEnumerator; Unity stops only those started by this name.
        /// </summary>
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.MethodName == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
