// Stand-in for Unity's UnityEngine.JsonUtility, handed on to Newtonsoft.Json: public and [SerializeField] fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization s)
            {
                JsonProperty p = base.CreateProperty(m, s);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// Newtonsoft is used here. It also reads and writes dictionaries and top-level arrays,
        /// which Unity's JsonUtility cannot.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields() };

        public static T FromJson<T>(string json)
        {
            try { return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
    }
}
