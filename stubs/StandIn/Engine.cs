// The stand-in's player loop: which objects are in the scene, the calls into scripts as Unity makes
// them (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke and Destroy, and frames run at a fixed rate so that runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        class ScriptState
        {
            public bool awake, enabledCalled, started;
            public long order;
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        class Wait
        {
            public Coroutine routine;
            public int frame;
            public double time = double.MinValue;
            public bool endOfFrame;
        }

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
        static readonly Dictionary<MonoBehaviour, ScriptState> s_state = new Dictionary<MonoBehaviour, ScriptState>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<Wait> s_waits = new List<Wait>();
        static readonly List<KeyValuePair<Object, double>> s_toDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, int> s_executionOrder = new Dictionary<Type, int>();
        static long s_created;
        static bool s_scriptsDirty;
        static bool s_inFrame;

        /// <summary>While a scene is being built, added scripts wait for the scene to be activated.</summary>
        internal static bool building;

        /// <summary>Frames per second of the loop; each frame advances time by 1/frameRate.</summary>
        public static int frameRate = 60;

        /// <summary>Exceptions thrown by scripts, logged as Unity logs them; tests read the count.</summary>
        public static int exceptionCount;

        /// <summary>Run at each fixed step after FixedUpdate (the physics stand-in steps here).</summary>
        public static event Action onPhysicsStep;
        /// <summary>Run at the end of each frame.</summary>
        public static event Action onFrameEnd;

        /// <summary>Unity's Script Execution Order: lower runs first, default 0.</summary>
        public static void SetExecutionOrder(Type type, int order) { s_executionOrder[type] = order; s_scriptsDirty = true; }

        // --- Registry ---

        internal static void RegisterRoot(GameObject go) { if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go); }
        internal static void UnregisterRoot(GameObject go) { s_roots.Remove(go); }

        public static IEnumerable<GameObject> Roots() { return s_roots.ToArray(); }

        /// <summary>Takes an object out of the scene and keeps it as an asset (a prefab): no script of it ever runs.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, true);
            go.m_isAsset = true;
            s_roots.Remove(go);
            return go;
        }

        internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_isAsset; }

        internal static bool IsLive(GameObject go) { return !building && !go.m_destroyed && !IsAsset(go); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject root in s_roots.ToArray())
                foreach (Object o in Walk(root, type, includeInactive))
                    yield return o;
        }

        static IEnumerable<Object> Walk(GameObject go, Type type, bool includeInactive)
        {
            if (go.m_destroyed || (!includeInactive && !go.m_activeSelf)) yield break;
            if (type.IsInstanceOfType(go)) yield return go;
            foreach (Component c in go.m_components.ToArray())
                if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in go.transform.m_children.ToArray())
                foreach (Object o in Walk(child.gameObject, type, includeInactive))
                    yield return o;
        }

        // --- Scripts' life ---

        internal static Component NewComponent(Type type, GameObject go)
        {
            if (type.IsAbstract) throw new ArgumentException("Cannot add abstract component " + type.Name);
            Component c = (Component)FormatterServicesCreate(type);
            c.m_gameObject = go;
            if (c is MonoBehaviour mb)
            {
                Serializer.FillDefaults(mb);
                s_scripts.Add(mb);
                s_state[mb] = new ScriptState { order = s_created++ };
                s_scriptsDirty = true;
            }
            return c;
        }

        static object FormatterServicesCreate(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) throw new MissingMethodException(type.Name + " has no parameterless constructor");
            try { return ctor.Invoke(null); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static bool RequiresRectTransform(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 == typeof(RectTransform) || r.m_Type1 == typeof(RectTransform)) return true;
            return false;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && IsLive(mb.m_gameObject) && mb.m_gameObject.activeInHierarchy)
                Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            ScriptState s;
            if (mb.m_destroyed || !s_state.TryGetValue(mb, out s)) return;
            if (!s.awake)
            {
                s.awake = true;
                Send(mb, "Awake");
            }
            if (mb.m_enabled && !s.enabledCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
            {
                s.enabledCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            ScriptState s;
            if (!s_state.TryGetValue(mb, out s) || !s.enabledCalled) return;
            s.enabledCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (go.m_isAsset || IsAsset(go) || building) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) list.Add(mb);
            foreach (MonoBehaviour mb in list)
            {
                if (active)
                {
                    if (mb.m_gameObject.activeInHierarchy) Activate(mb);
                }
                else if (!mb.m_gameObject.activeInHierarchy)
                {
                    Deactivate(mb);
                    StopAllCoroutines(mb);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !IsLive(mb.m_gameObject) || !mb.m_gameObject.activeInHierarchy) return;
            if (mb.m_enabled) Activate(mb);
            else Deactivate(mb);
        }

        /// <summary>Awake and OnEnable for every script of the objects built since the last call, in execution order.</summary>
        internal static void ActivateScene(IList<GameObject> roots)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in roots)
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) list.Add(mb);
            list.Sort(CompareOrder);
            foreach (MonoBehaviour mb in list)
                if (!mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Activate(mb);
        }

        static int OrderOf(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null; t = t.BaseType)
            {
                int o;
                if (s_executionOrder.TryGetValue(t, out o)) return o;
            }
            return 0;
        }

        static int CompareOrder(MonoBehaviour a, MonoBehaviour b)
        {
            int c = OrderOf(a).CompareTo(OrderOf(b));
            return c != 0 ? c : s_state[a].order.CompareTo(s_state[b].order);
        }

        static MonoBehaviour[] Scripts()
        {
            if (s_scriptsDirty)
            {
                s_scripts.RemoveAll(m => m.m_destroyed);
                s_scripts.Sort(CompareOrder);
                s_scriptsDirty = false;
            }
            return s_scripts.ToArray();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_enabled && IsLive(mb.m_gameObject) && mb.m_gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                ScriptState s;
                if (Runs(mb) && s_state.TryGetValue(mb, out s) && s.awake && !s.started)
                {
                    s.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void RunPhase(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                ScriptState s;
                if (Runs(mb) && s_state.TryGetValue(mb, out s) && s.started) Send(mb, message);
            }
        }

        /// <summary>Sends a message to every running script (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (Runs(mb)) Send(mb, message, args);
        }

        // --- Reflection ---

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!s_methods.TryGetValue(type, out map)) s_methods[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (map.TryGetValue(name, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
            return map[name] = m;
        }

        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            Call(mb, m, args.Length > 0 ? args[0] : null);
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " that does not exist");
                return null;
            }
            return Call(mb, m, arg);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            Call(mb, m, arg);
            return true;
        }

        static object Call(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        public static void LogException(Exception e)
        {
            exceptionCount++;
            string[] stack = (e.StackTrace ?? "").Split('\n');
            // Only the first three lines of the stack trace are logged, whereas Unity logs the
            // whole trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", stack, 0, Math.Min(3, stack.Length)));
        }

        // --- Coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner };
            co.m_stack.Add(routine);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy) { co.m_done = true; return; }
                IEnumerator top = co.m_stack[co.m_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_done = true;
                    return;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.RemoveAt(co.m_stack.Count - 1);
                    if (co.m_stack.Count == 0) co.m_done = true;
                    continue;
                }
                object y = top.Current;
                Wait w = new Wait { routine = co, frame = Time.frameCount + 1 };
                if (y is IEnumerator nested) { co.m_stack.Add(nested); continue; }
                // A yielded CustomYieldInstruction, AsyncOperation or any other value not matched
                // below resumes on the next frame, and keepWaiting is never read. Unity keeps such
                // a coroutine waiting while keepWaiting is true or until the operation is done.
                if (y is WaitForSeconds ws) w.time = Time.timeAsDouble + ws.m_Seconds;
                else if (y is WaitForEndOfFrame) { w.endOfFrame = true; w.frame = Time.frameCount; }
                else if (y is Coroutine other && !other.m_done) co.m_waitFor = other;
                s_waits.Add(w);
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Wait w in s_waits.ToArray())
            {
                Coroutine co = w.routine;
                if (co.m_done) { s_waits.Remove(w); continue; }
                if (w.endOfFrame != endOfFrame) continue;
                if (Time.frameCount < w.frame || Time.timeAsDouble < w.time - 1e-6) continue;
                if (co.m_waitFor != null)
                {
                    if (!co.m_waitFor.m_done) continue;
                    co.m_waitFor = null;
                }
                s_waits.Remove(w);
                Step(co);
            }
        }

        internal static void StopCoroutine(Coroutine co) { co.m_done = true; }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Wait w in s_waits.ToArray())
                if (w.routine.m_owner == owner) w.routine.m_done = true;
        }

        // --- Invoke ---

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.timeAsDouble + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i)) continue;
                if (i.owner.m_destroyed) { s_invokes.Remove(i); continue; }
                if (Time.timeAsDouble < i.time - 1e-6) continue;
                if (i.repeat > 0f) i.time += i.repeat;
                else s_invokes.Remove(i);
                CallMethod(i.owner, i.method, null);
            }
        }

        // --- Destroy ---

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_toDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
            // Outside a frame, a Destroy with no delay takes effect at once. Unity always defers
            // it until after the current update loop. Here, a Destroy made inside a frame also
            // waits, until the ProcessDestroys call near the frame's end.
            if (!s_inFrame && t <= 0f) ProcessDestroys();
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> p in s_toDestroy.ToArray())
            {
                if (Time.timeAsDouble < p.Value - 1e-6) continue;
                s_toDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            s_roots.Remove(go);
            go.transform.m_destroyed = true;
            go.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                ScriptState s;
                if (s_state.TryGetValue(mb, out s))
                {
                    Deactivate(mb);
                    if (s.awake) Send(mb, "OnDestroy");
                    s_state.Remove(mb);
                }
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                s_scriptsDirty = true;
            }
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
        }

        // --- Scenes ---

        internal static void DestroyScene()
        {
            foreach (GameObject root in s_roots.ToArray())
                if (!root.m_dontDestroy) DestroyGameObject(root);
            s_waits.RemoveAll(w => w.routine.m_owner.m_destroyed);
        }

        // --- Frames ---

        /// <summary>Runs one frame of 1/frameRate seconds of unscaled time.</summary>
        public static void Frame()
        {
            s_inFrame = true;
            try
            {
                // Every frame lasts exactly 1/frameRate seconds of unscaled time, about 0.01667 at
                // 60, whatever time really passes on the host. In Unity, deltaTime is measured
                // from real frame times.
                float dt = 1f / frameRate;
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.realtimeSinceStartupAsDouble += dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.timeAsDouble += Time.deltaTime;
                UnityEngine.SceneManagement.SceneManager.ProcessPendingLoad();
                RunStarts();
                // Fixed steps catch up with scaled time, with no cap like Unity's
                // maximumDeltaTime. For example, at frameRate 60, timeScale 30 and a
                // fixedDeltaTime of 0.02, one frame adds 0.5 s and runs 25 FixedUpdates, where
                // Unity's default cap of one third of a second allows about 16.
                while (Time.fixedTimeAsDouble + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6)
                {
                    Time.fixedTimeAsDouble += Time.fixedDeltaTime;
                    float keep = Time.deltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    RunPhase("FixedUpdate");
                    onPhysicsStep?.Invoke();
                    Time.deltaTime = keep;
                }
                RunStarts();
                RunPhase("Update");
                RunInvokes();
                ResumeCoroutines(false);
                RunPhase("LateUpdate");
                // Coroutines waiting on WaitForEndOfFrame resume right after LateUpdate of the
                // same frame, since nothing is rendered. Unity resumes them after rendering.
                ResumeCoroutines(true);
                ProcessDestroys();
                onFrameEnd?.Invoke();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        /// <summary>Runs frames for the given span of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * frameRate));
            for (int i = 0; i < frames; i++) Frame();
        }
    }
}
