// Stand-in for the engine's player loop (not a Unity type): runs frames in Unity's order for the Host and the tests.
// Awake/OnEnable on add, OnApplicationFocus when the focus changes, Start before the first Update, FixedUpdate, the event system's
// handlers, Update, coroutines, Invoke, LateUpdate, end of frame, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        static bool focused = true;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs frames for that much game (unscaled) time.</summary>
        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f && !QuitRequested; t += frameTime) Frame(frameTime);
        }

        /// <summary>Runs one frame in Unity's order.</summary>
        public static void Frame(float frameTime = 1f / 60f)
        {
            Time.BeginFrame(frameTime);
            Input.BeginFrame();
            Networking.UnityWebRequest.Poll();
            if (focused != Application.isFocused) Broadcast("OnApplicationFocus", focused = Application.isFocused);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            EventSystems.EventSystem.Process();
            Broadcast("Update");
            AI.NavMeshAgent.Step(Time.deltaTime);
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            SendGUIEvents();
            ResumeCoroutines(true);
            RunDestroys();
            SceneManagement.SceneManager.ProcessPending();
            Input.EndFrame();
        }

        // OnGUI: a layout pass (with what was typed or pressed), then one key event for each key pressed this frame, on one shared Event as the engine does.
        static void SendGUIEvents()
        {
            Event.current.keyCode = KeyCode.None;
            // Each frame OnGUI gets one layout call plus one per pressed key; Unity also calls it
            // for repaint and mouse events.
            Broadcast("OnGUI");
            GUILayout.EndPass();
            foreach (KeyCode k in Input.KeysDown.Where(k => k < KeyCode.Mouse0).ToList())
            {
                Event.current.keyCode = k;
                Broadcast("OnGUI");
            }
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour m in Behaviours().Where(b => !b.started).ToList())
                    if (!m.started && m.isActiveAndEnabled) { m.started = true; again = true; Call(m, "Start", null); }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToList());

        static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour m in Behaviours().ToList())
                if (m.started && m.isActiveAndEnabled) Call(m, message, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = mi;
        }

        /// <summary>Calls a message method if the script has one; exceptions are logged, as the engine does.</summary>
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo mi = FindMethod(c.GetType(), name);
            if (mi == null) return false;
            try
            {
                object result = mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message method that returns an IEnumerator, Update included, runs as a
                // coroutine here; Unity does this only for Start and a few other messages, and
                // reports an error for a coroutine Update.
                if (result is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        /// <summary>Makes an object built inactive a prefab asset, as a data file gives one: out of every scene (nothing finds, wakes,
        /// updates or unloads it) and active, so that Instantiate gives a live copy.</summary>
        public static void MakeAsset(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) Objects.Remove(t.gameObject);
            prefab.active = true;
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
            if (!c.destroyed && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.Components.ToList()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform.Children.ToList()) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.Children.ToList()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            coroutines.RemoveAll(c => c.Owner.gameObject == go);
            foreach (Component c in go.Components.ToList())
                if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable", null);
        }

        internal static void Finish(Component c)
        {
            if (c.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
            coroutines.RemoveAll(r => r.Owner == c);
            invokes.RemoveAll(i => i.Owner == c);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                // Destroying a Transform destroys its whole GameObject here, where Unity logs an
                // error and destroys neither.
                if (d.obj is Component c && !(c is Transform))
                {
                    if (c.destroyed) continue;
                    if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable", null);
                    Finish(c);
                    c.gameObject.Components.Remove(c);
                }
                else if (d.obj is Transform t) t.gameObject.DestroyNow();
                else d.obj.DestroyNow();
            }
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner == owner && which(c)).ToList()) { c.Done = true; coroutines.Remove(c); }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done || !coroutines.Contains(co)) continue;
                if ((co.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.Ready()) Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); End(co); return; }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { End(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                co.Wait(y);
                return;
            }
        }

        static void End(Coroutine co) { co.Done = true; coroutines.Remove(co); }

        // Invoke / InvokeRepeating
        class Invocation { public MonoBehaviour Owner; public string Method; public float At, Repeat; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.At <= Time.time).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.Repeat > 0f) i.At += i.Repeat; else invokes.Remove(i);
                if (!i.Owner.destroyed && i.Owner.gameObject.activeInHierarchy && !Call(i.Owner, i.Method, null))
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
            }
        }
    }
}
