// The Host's engine part: scene objects, blank placeholders for unset serialized references, data files, and the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Platforms;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    public class Engine
    {
        static readonly Assembly[] Assemblies = { Assembly.Load("Assembly-CSharp"), typeof(PlatTools).Assembly, typeof(GameObject).Assembly };
        public const string BootScript = "LoadingAccessories";
        readonly TextWriter output;

        public Engine(TextWriter output) { this.output = output; }

        /// <summary>What every run has: the game's site (unless GAME_SITE_URL names one), then what each scene gets as it loads.</summary>
        public void Start()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SITE_URL")))
            {
                string site = WebSite.Site.Start();
                Environment.SetEnvironmentVariable("GAME_SITE_URL", site);
                output.WriteLine("[Site] " + site);
            }
            string first = SceneManager.GetActiveScene().name;
            SceneManager.activeSceneChanged += (from, to) => SceneLoaded(to.name == first);
            Resources.Add("Error Message", Prefab(Path.Combine(AppContext.BaseDirectory, "Error Message.json")));
            SceneLoaded(true);
        }

        /// <summary>What a scene holds as it loads: the objects every scene has; the first scene (each time it loads) the input manager
        /// with the game's axes, the account manager (it keeps itself across scenes and removes a duplicate) and the boot script with its
        /// data; a later scene the game's service object, kept across scenes, unless one is live (it wakes after the boot's link check,
        /// as in the game's scenes).</summary>
        void SceneLoaded(bool first)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            if (!first)
            {
                if (!Object.FindObjectOfType<InputManager>()) Add(nameof(InputManager), c => GiveAssets((InputManager)c));
                return;
            }
            // The manager first: its Start takes the scene's bindings as the defaults before saved binds are applied.
            var input = new GameObject("InputManager");
            input.SetActive(false);
            input.AddComponent<InputPlatformManager>().dontDestroyOnLoad = true;
            Load(input.AddComponent<PlatformAxisInput>(), Path.Combine(AppContext.BaseDirectory, "InputAxes.json"));
            input.AddComponent<GetAxisScript>();
            input.SetActive(true);
            Add(nameof(AccountManager));
            if (FindType(BootScript) != null) Load(Add(BootScript), Path.Combine(AppContext.BaseDirectory, BootScript + ".json"));
        }

        // What the scene and the build give the service object (its pop-up prefabs and mixer), before it wakes.
        static void GiveAssets(InputManager service)
        {
            service.errorScreenObject = Prefab(Path.Combine(AppContext.BaseDirectory, "ErrorScreen.json"));
            service.eventScreenObject = Prefab(Path.Combine(AppContext.BaseDirectory, "EventScreen.json"));
            service.MainAudioMan = new UnityEngine.Audio.AudioMixer { name = "Main" };
        }

        /// <summary>Builds a prefab from a data file: an object tree of "name", "active" (default true), "components" by type with
        /// their serialized fields (a reference is the path of an object under the prefab's root) and "children".</summary>
        static GameObject Prefab(string file)
        {
            var fills = new List<(Component, JToken)>();
            GameObject root = Build(JObject.Parse(File.ReadAllText(file)), null, fills);
            foreach ((Component c, JToken fields) in fills) Populate(c, fields.ToString(), root.transform);
            EngineLoop.MakeAsset(root);
            return root;
        }

        static GameObject Build(JToken data, Transform parent, List<(Component, JToken)> fills)
        {
            var go = new GameObject((string)data["name"]);
            go.SetActive(parent != null && (bool?)data["active"] != false);
            go.transform.SetParent(parent, false);
            foreach (JProperty c in data["components"]?.Children<JProperty>() ?? Enumerable.Empty<JProperty>())
                fills.Add((go.AddComponent(FindType(c.Name) ?? throw new ArgumentException("No such type: " + c.Name)), c.Value));
            foreach (JToken child in data["children"] ?? new JArray()) Build(child, go.transform, fills);
            return go;
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "add": Add(arg); break;
                    case "call": Call(words[1], words.Length > 2 ? words[2] : ""); break;
                    case "pointer": Call(words[1], words.Length > 2 ? words[2] : "{}", UnityEngine.EventSystems.EventSystem.Send); break;
                    case "set": Set(words[1], words.Length > 2 ? words[2] : ""); break;
                    case "print": output.WriteLine(words[1] + " = " + Show(Resolve(words[1], out _, out _))); break;
                    case "key": UnityEngine.Input.Press(Key(arg)); break;
                    case "hold": UnityEngine.Input.Hold(Key(arg)); break;
                    case "release": UnityEngine.Input.Release(Key(arg)); break;
                    case "click": UnityEngine.Input.Press(KeyCode.Mouse0); break;
                    case "type": GUILayout.Type(arg); break;
                    case "press": GUILayout.Press(arg); break;
                    case "load": Load(Live(words[1]), words[2]); break;
                    case "platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), arg, true); break;
                    case "wait": EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "quit": Application.Quit(); break;
                    default: output.WriteLine("Unknown command: " + words[0]); break;
                }
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException t) ex = t.InnerException;
                output.WriteLine("[" + ex.GetType().Name + "] " + ex.Message);
            }
        }

        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        public static Type FindType(string name) =>
            Assemblies.Select(a => a.GetType(name) ?? a.GetTypes().FirstOrDefault(t => t.Name == name)).FirstOrDefault(t => t != null);

        /// <summary>Puts scripts into the scene on one object, as the scene would hold them: unset references are blank placeholders.
        /// "add Script.field Type..." puts them on the object a live script references; "add Type... in Name" under a parent object.
        /// give hands each component what the scene or build gives it, before its references are filled and it wakes.</summary>
        public Component Add(string typeNames, Action<Component> give = null)
        {
            List<string> names = typeNames.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            int at = names.IndexOf("in");
            string parent = at > 0 ? names[at + 1] : null;
            if (at > 0) names.RemoveRange(at, names.Count - at);
            GameObject onto = null;
            if (names[0].Contains('.'))
            {
                object target = Resolve(names[0], out _, out _);
                onto = target as GameObject ?? (target as Component)?.gameObject ?? throw new ArgumentException(names[0] + " is no object");
                names.RemoveAt(0);
            }
            Type[] types = names.Select(n => FindType(n) ?? throw new ArgumentException("No such type: " + n)).ToArray();
            var go = onto ?? new GameObject(types.Last().Name);
            bool wasActive = go.activeSelf;
            go.SetActive(false);
            if (parent != null) go.transform.SetParent((GameObject.Find(parent) ?? new GameObject(parent)).transform);
            var made = new List<GameObject>();
            Component c = null;
            foreach (Type type in types)
            {
                c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                give?.Invoke(c);
                Fill(c, 0, made);
            }
            foreach (GameObject m in made) m.SetActive(true);
            go.SetActive(onto == null || wasActive);
            return c;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && !(t.Namespace ?? "").StartsWith("UnityEngine") && t.Namespace != "TMPro"; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsDefined(typeof(HideInInspector)))
                        yield return f;
        }

        // Fills each unset serialized reference with a blank: a new object with that component, a blank asset,
        // an empty array or list; strings and serializable classes are never null, as in a scene.
        static void Fill(object target, int depth, List<GameObject> made)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) is object v && !(v is Object o && !o)) continue;
                object blank = Blank(f.FieldType, f.Name, depth, made);
                if (blank != null) f.SetValue(target, blank);
            }
            // The engine's own components hold their references (a toggle's graphic, a source's clip) as properties.
            if (target is Component && ((target.GetType().Namespace ?? "").StartsWith("UnityEngine") || target.GetType().Namespace == "TMPro"))
                foreach (PropertyInfo p in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    if (p.SetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0 && typeof(Object).IsAssignableFrom(p.PropertyType)
                        && p.PropertyType != typeof(Transform) && !(p.GetValue(target) is Object o && o))
                        p.SetValue(target, Blank(p.PropertyType, p.Name, depth, made));
        }

        // A blank of an abstract component type is its first concrete kind by name (a Graphic is an Image).
        static Type Concrete(Type type) => !type.IsAbstract ? type :
            Assemblies.SelectMany(a => a.GetTypes()).Where(t => type.IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.Name).FirstOrDefault();

        static object Blank(Type type, string name, int depth, List<GameObject> made)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                type = Concrete(type);
                // A game script that the scene already holds is the one wired in; a blank one's own scripts stay unset.
                if (type != null && type.Assembly == Assemblies[0] && Object.FindObjectsOfType<Component>(true).FirstOrDefault(type.IsInstanceOfType) is Component live) return live;
                if (type == null || depth > 2 || depth > 0 && type.Assembly == Assemblies[0]) return null;
                var go = new GameObject(name);
                go.SetActive(false);
                made.Add(go);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                Component c = go.AddComponent(type);
                Fill(c, depth + 1, made);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return type.IsAbstract ? null : Activator.CreateInstance(type, true);
            if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                Fill(value, depth + 1, made);
                return value;
            }
            return null;
        }

        // Serialized fields as the engine reads them: public or [SerializeField], enums by name.
        class SerializedContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                SerializedFields(t).Cast<MemberInfo>().Concat(t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.IsDefined(typeof(HideInInspector)))).Distinct().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization s)
            {
                JsonProperty p = base.CreateProperty(m, s);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        // A reference in a data file is the path of an object under the root (a prefab's, or the loaded component's own object); null is none.
        class Reference : JsonConverter
        {
            readonly Transform root;
            public Reference(Transform root) { this.root = root; }
            public override bool CanConvert(Type type) => type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                GameObject found = root.Find((string)reader.Value)?.gameObject ?? throw new ArgumentException("No object " + reader.Value + " under " + root.name);
                return type == typeof(GameObject) ? found : found.GetComponent(type);
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        /// <summary>Fills a live component's serialized fields from a data file, as a scene or prefab would.</summary>
        public static void Load(object target, string file) => Populate(target, File.ReadAllText(file), (target as Component)?.transform);

        static void Populate(object target, string json, Transform root) =>
            JsonConvert.PopulateObject(json, target, new JsonSerializerSettings
            {
                ContractResolver = new SerializedContract(),
                Converters = { new StringEnumConverter(), new Reference(root) },
                ObjectCreationHandling = ObjectCreationHandling.Replace,
            });

        static Component Live(string typeName)
        {
            Type type = FindType(typeName) ?? throw new ArgumentException("No such type: " + typeName);
            return (Component)(Object.FindObjectsOfType<Object>(true).FirstOrDefault(type.IsInstanceOfType)
                ?? throw new ArgumentException("No live " + typeName + " in the scene"));
        }

        // Type.member.path: a live instance's (or a static) field or property; gives its holder and the last member.
        static object Resolve(string path, out object holder, out MemberInfo member)
        {
            string[] parts = path.Split('.');
            Type type = FindType(parts[0]) ?? throw new ArgumentException("No such type: " + parts[0]);
            object value = null;
            holder = null; member = null;
            for (int i = 1; i < parts.Length; i++)
            {
                if (value is IList list && int.TryParse(parts[i], out int index)) { value = list[index]; continue; }
                Type t = value?.GetType() ?? type;
                const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                member = (MemberInfo)t.GetField(parts[i], any) ?? t.GetProperty(parts[i], any) ?? throw new ArgumentException("No member " + parts[i] + " on " + t.Name);
                bool isStatic = member is FieldInfo fi ? fi.IsStatic : ((PropertyInfo)member).GetMethod.IsStatic;
                if (value == null && !isStatic) value = Live(parts[0]);
                holder = isStatic ? null : value;
                value = member is FieldInfo f ? f.GetValue(holder) : ((PropertyInfo)member).GetValue(holder);
            }
            return value;
        }

        void Set(string path, string text)
        {
            Resolve(path, out object holder, out MemberInfo member);
            Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            object value = Convert(text, type);
            if (member is FieldInfo fi) fi.SetValue(holder, value); else ((PropertyInfo)member).SetValue(holder, value);
        }

        // later, if given, runs the call in its place in a frame (a pointer handler, by the event system).
        void Call(string target, string args, Action<Action> later = null)
        {
            int dot = target.LastIndexOf('.');
            // "Type.member.path.Method" calls it on what the path holds (a button's onClick).
            object on = target.IndexOf('.') < dot ? Resolve(target.Substring(0, dot), out _, out _) : null;
            Type type = on?.GetType() ?? FindType(target.Substring(0, dot)) ?? throw new ArgumentException("No such type: " + target.Substring(0, dot));
            string[] words = args.Length == 0 ? new string[0] : args.Split(' ');
            // The first public overload whose parameters take the words, one with as many parameters as words before the others.
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(x => x.Name == target.Substring(dot + 1))
                .OrderBy(x => x.GetParameters().Length != words.Length))
            {
                ParameterInfo[] ps = m.GetParameters();
                // A last text parameter takes the rest of the line ("scene load TestRoom").
                string[] given = ps.Length > 0 && ps.Length < words.Length && ps.Last().ParameterType == typeof(string)
                    ? words.Take(ps.Length - 1).Append(string.Join(" ", words.Skip(ps.Length - 1))).ToArray() : words;
                if (ps.Count(p => !p.IsOptional) > given.Length || ps.Length < given.Length) continue;
                object[] values;
                try { values = ps.Select((p, i) => i < given.Length ? Convert(given[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (SystemException) { continue; }
                object self = m.IsStatic ? null : on ?? Live(type.Name);
                if (later != null) { later(() => m.Invoke(self, values)); return; }
                object result = m.Invoke(self, values);
                if (m.ReturnType != typeof(void)) output.WriteLine(target + " = " + Show(result));
                return;
            }
            throw new ArgumentException("No public method " + target + " takes " + (args.Length == 0 ? "no arguments" : args));
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(string)) return text;
            if (text.Length == 0 && !type.IsValueType) return null;
            // A JSON value for an object (an event's content) arrives as the plain values a receiver reads.
            if (type == typeof(object)) try { return Plain(JToken.Parse(text)); } catch (JsonReaderException) { return text; }
            // A reference is wired to a live object by its name (an array by names: A,B), as a scene wires them (a pop-up's prefab).
            Type element = type.IsArray ? type.GetElementType() : type;
            GameObject[] found = typeof(Object).IsAssignableFrom(element) ? text.Split(',').Select(GameObject.Find).ToArray() : null;
            if (found != null && found.All(g => g != null))
            {
                Array refs = Array.CreateInstance(element, found.Length);
                for (int i = 0; i < found.Length; i++) refs.SetValue(element == typeof(GameObject) ? found[i] : found[i].GetComponent(element), i);
                return type.IsArray ? refs : refs.GetValue(0);
            }
            if (text.StartsWith("{") || text.StartsWith("[")) return JsonConvert.DeserializeObject(text, type);
            return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // Whole numbers as int, decimals as float, arrays of numbers as float[], other arrays as object[].
        static object Plain(JToken t) =>
            t is JArray a ? a.Count > 0 && a.All(x => x.Type == JTokenType.Integer || x.Type == JTokenType.Float) ? a.Select(x => (float)x).ToArray() : a.Select(Plain).ToArray()
            : t.Type == JTokenType.Integer ? (int)t : t.Type == JTokenType.Float ? (float)t : t is JValue v ? v.Value : t;

        static string Show(object value)
        {
            if (value is Object o) return o ? o.name + " (" + o.GetType().Name + ")" : "null";
            if (value is IEnumerable e && !(value is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            if (value != null && value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum) return JsonConvert.SerializeObject(value);
            return value?.ToString() ?? "null";
        }
    }
}
