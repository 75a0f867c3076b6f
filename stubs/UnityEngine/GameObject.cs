// Stand-in for Unity's UnityEngine.GameObject: components, SetActive, tag, layer, scene, Find among live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool active = true;
        Scene ownScene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            ownScene = SceneManager.GetActiveScene();
            EngineLoop.Objects.Add(this);
            Add(typeof(Transform), false);
        }
        GameObject(bool bare) { }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here; Unity throws a UnityException when a tag not defined in the
        /// project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => transform.root.gameObject.ownScene;
        internal void SetScene(Scene s) => ownScene = s;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            if (!value && parentActive) EngineLoop.Deactivate(this);
            active = value;
            if (value && parentActive) Activate();
        }

        internal void Activate() { if (activeInHierarchy) EngineLoop.Activate(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Add(type, true);
        Component Add(Type type, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(type) && Components.Count > 0)
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.gameObject = this;
                transform.MoveTo(t);
                Components[0] = t;
                return t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Components.Add(c);
            if (wake && activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.Children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
        public T GetComponentInParent<T>() { T c = GetComponent<T>(); return c != null || transform.parent == null ? c : transform.parent.gameObject.GetComponentInParent<T>(); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                GameObject root = EngineLoop.Objects.FirstOrDefault(g => !g.destroyed && g.transform.parent == null && g.name == parts[0]);
                Transform t = root?.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return EngineLoop.Objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineLoop.Objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);

        internal GameObject CopyHierarchy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(true) { name = name, tag = tag, layer = layer, active = active, ownScene = SceneManager.GetActiveScene() };
            map[this] = copy;
            foreach (Component c in Components)
            {
                var cc = (Component)c.MemberwiseCloneObject();
                cc.Renew(null);
                cc.gameObject = copy;
                cc.CopiedFrom(c);
                copy.Components.Add(cc);
                map[c] = cc;
            }
            EngineLoop.Objects.Add(copy);
            copy.transform.AttachCopy(parent);
            foreach (Transform child in transform.Children.ToList()) child.gameObject.CopyHierarchy(map, copy.transform);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) EngineLoop.Deactivate(this);
            foreach (Transform child in transform.Children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in Components.ToList()) EngineLoop.Finish(c);
            transform.SetParent(null, false);
            destroyed = true;
            EngineLoop.Objects.Remove(this);
        }
    }
}
