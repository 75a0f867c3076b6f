using System.Collections.Generic;

namespace Platforms.Internal
{
    /// <summary>
    /// Static key/value store shared by every caller in the process; Set adds a key or overwrites
    /// it, and Get returns the caller's default when the key is absent.
    /// </summary>
    internal class ValueStorer
    {
        public static Dictionary<string, object> ValuePairs { get; private set; } = new Dictionary<string, object>();

        public static void Set(string key, object value)
        {
            if(ValuePairs.ContainsKey(key))
            {
                ValuePairs[key] = value;
                return;
            }

            ValuePairs.Add(key, value);
        }

        public static object Get(string key, object def = null)
        {
            if (!ValuePairs.ContainsKey(key))
                return def;

            return ValuePairs[key];
        }

        public static T Get<T>(string key, T def)
        {
            if (!ValuePairs.ContainsKey(key))
                return def;

            // The cast throws when the stored value is not a T.
            return (T)ValuePairs[key];
        }
    }
}
