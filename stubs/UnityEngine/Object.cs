// Stand-in for Unity's UnityEngine.Object: name, Destroy (== null afterwards), Instantiate (copies), finding live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName ?? ""; set => objectName = value; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), bb = Alive(b);
            return aa == bb && (!aa || ReferenceEquals(a, b));
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) obj.DestroyNow(); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.SetScene(SceneManagement.Scene.DontDestroy);
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, position, rotation);

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy, so arrays, lists and other reference fields stay shared with the
                // original, whereas Unity's Instantiate copies serialized data into the clone.
                Object copy = (Object)original.MemberwiseCloneObject();
                copy.Renew(original.name + "(Clone)");
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CopyHierarchy(map, null);
            clone.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone.Activate();
            return original is GameObject ? clone : map[original];
        }

        internal object MemberwiseCloneObject() => MemberwiseClone();
        internal void Renew(string newName) { id = ++nextId; destroyed = false; objectName = newName; }

        // Fields that point into the copied hierarchy are pointed at the copies, as the engine does.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every instance field is remapped here, private and non-serialized ones included,
            // whereas Unity remaps only serialized fields. Objects nested inside other classes or
            // structs are not reached.
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array n = (Array)a.Clone();
                        for (int i = 0; i < n.Length; i++) if (n.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) n.SetValue(me, i);
                        f.SetValue(c, n);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        IList n = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) n.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                        f.SetValue(c, n);
                    }
                }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)Live(typeof(T), false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Live(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        /// <summary>
        /// sortMode is ignored and objects come in EngineLoop order. Unity sorts the result by
        /// instance ID when InstanceID is asked for.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();

        static IEnumerable<Object> Live(Type type, bool includeInactive)
        {
            foreach (GameObject go in EngineLoop.Objects.ToList())
            {
                if (go.destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.Components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }
    }

    public enum FindObjectsSortMode { None, InstanceID }
}
