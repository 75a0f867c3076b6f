// Stand-in for Unity's UnityEngine.Resources. No assets ship: an asset asked by type is a blank placeholder of that
// type; prefabs (GameObject) and untyped loads find nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => null;
        public static T Load<T>(string path) where T : Object
        {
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
