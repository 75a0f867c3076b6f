// Stand-in for Unity's UnityEngine.Resources. The prefabs of the Resources folders are those the Host adds (Add, not a Unity
// member); any other asset asked by type is a blank placeholder of that type; other prefabs and untyped loads find nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Add(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path) => assets.GetValueOrDefault(path);
        public static T Load<T>(string path) where T : Object
        {
            if (assets.GetValueOrDefault(path) is T found) return found;
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T))) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Object[] found = Object.FindObjectsOfType<Object>(true).Where(type.IsInstanceOfType).ToArray();
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
    }
}
