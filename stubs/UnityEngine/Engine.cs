// Engine stand-in: the frame driver that plays the engine's part (not a Unity API). The start and the tests
// call Step/Run to run frames; it wakes components, runs Start/Update/FixedUpdate/LateUpdate, coroutines,
// Invoke, delayed Destroy and physics steps in Unity's order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly ConcurrentQueue<(Action action, float delay)> posted = new ConcurrentQueue<(Action, float)>();
        static readonly List<(Action action, double due, int frame)> later = new List<(Action, double, int)>();
        static double fixedAccumulator;

        internal static double time;
        internal static float deltaTime;
        internal static bool inFixedStep;
        internal static int frameCount;
        internal static int Epoch;

        // Exceptions thrown by scripts: logged, as Unity does, and kept for the tests.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // While true, new GameObjects are prefab assets: never live, they only serve Instantiate.
        public static bool MakingPrefabs { get; set; }

        // Stand-ins hook here: per-frame work during Update, and clearing their state on Reset.
        internal static event Action Updating;
        internal static event Action Resetting;

        public static IEnumerable<GameObject> SceneRoots { get { return roots.ToArray(); } }

        // Runs one frame of dt seconds.
        public static void Step(float dt)
        {
            frameCount++;
            time += dt;
            fixedAccumulator += dt;
            // Every whole fixed step that fits in dt runs here, with no cap, so one long frame can
            // run many FixedUpdate and physics steps; Unity limits the steps in one frame through
            // Time.maximumDeltaTime, a third of a second by default.
            while (fixedAccumulator >= FixedStep - 1e-6)
            {
                fixedAccumulator -= FixedStep;
                inFixedStep = true;
                RunStarts();
                CallAll("FixedUpdate");
                Physics.Simulate(FixedStep);
                inFixedStep = false;
            }
            deltaTime = dt;
            Input.BeginFrame();
            RunStarts();
            CallAll("Update");
            Guard(Updating);
            RunInvokes();
            RunCoroutines();
            RunPosted();
            RunStarts();
            CallAll("LateUpdate");
            RunDestroys();
            Input.EndFrame();
        }

        // Runs frames of dt seconds until the given game time has passed.
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double end = time + seconds - 1e-6;
            while (time < end) Step(dt);
        }

        // Unloads the scene (OnDisable, OnDestroy) and clears every stand-in's state, for the next test.
        public static void Reset()
        {
            Epoch++;
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            live.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            later.Clear();
            while (posted.TryDequeue(out _)) { }
            Exceptions.Clear();
            time = 0;
            fixedAccumulator = 0;
            frameCount = 0;
            MakingPrefabs = false;
            Resources.registered.Clear();
            Input.Clear();
            if (Resetting != null) Resetting();
        }

        // The start registers the prefabs that a build would hold under Resources/.
        public static void RegisterResource(string path, Object asset)
        {
            Resources.registered[path] = asset;
        }

        // Loads a scene root built as an asset: it goes live and wakes, as when Unity loads a scene.
        public static void AddToScene(GameObject root)
        {
            root.inScene = true;
            roots.Add(root);
            RefreshActive(root);
        }

        // A finger on the screen at this point, or lifted (null), from the next frame on.
        public static void SetFinger(Vector2? position)
        {
            Input.SetFinger(position);
        }

        // Runs an action on the main thread in a later frame, after delay seconds; safe from any thread.
        internal static void Post(Action action, float delay = 0f)
        {
            posted.Enqueue((action, delay));
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Guard(Action a)
        {
            try
            {
                if (a != null) a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // ---- lifecycle ----

        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.wasActive) return;
            go.wasActive = now;
            foreach (Component c in go.components.ToArray())
            {
                if (now) Wake(c);
                else Sleep(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        internal static void WakeComponent(Component c)
        {
            if (c.gameObject.wasActive) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!live.Contains(c)) live.Add(c);
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(c, "Awake");
            }
            if (b.enabled && !b.enabledCalled && c.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Messages.Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Call(c, "OnDisable");
            }
            // Deactivating a GameObject stops its coroutines, as in Unity.
            if (b is MonoBehaviour m) StopCoroutines(m, x => true);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (!b.awoken || b.owner == null || !b.owner.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        static void RunStarts()
        {
            foreach (Component c in live.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m == null || m.started || !m.awoken || m.destroyed || !m.isActiveAndEnabled) continue;
                m.started = true;
                object result = Messages.Call(m, "Start");
                if (result is IEnumerator routine) StartCoroutine(m, routine, null);
            }
        }

        static void CallAll(string message)
        {
            foreach (Component c in live.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m == null || !m.started || m.destroyed || !m.isActiveAndEnabled) continue;
                if (Messages.Find(m.GetType(), message, 0) != null) Messages.Call(m, message);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.finished = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.finished = true;
                Report(e);
                return;
            }
            object y = c.routine.Current;
            c.waitingFor = null;
            c.resumeFrame = frameCount + 1;
            c.resumeTime = 0;
            if (y is WaitForSeconds w) c.resumeTime = (float)time + w.seconds;
            else if (y is Coroutine nested) c.waitingFor = nested;
            else if (y is IEnumerator inner) c.waitingFor = StartCoroutine(c.owner, inner, null);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.finished = true;
                    continue;
                }
                bool ready = frameCount >= c.resumeFrame && time >= c.resumeTime - 1e-5
                    && (c.waitingFor == null || c.waitingFor.finished);
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && match(c)) c.finished = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, time + delay));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.due > time + 1e-5) continue;
                invokes.Remove(i);
                if (i.owner) Messages.Invoke(i.owner, i.method);
            }
        }

        static void RunPosted()
        {
            while (posted.TryDequeue(out var p)) later.Add((p.action, time + p.delay, frameCount + 1));
            foreach (var l in later.ToArray())
            {
                if (l.frame > frameCount || l.due > time + 1e-5) continue;
                later.Remove(l);
                Guard(l.action);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add((obj, time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.due > time + 1e-5) continue;
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                List<Component> all = new List<Component>();
                Collect(go, all);
                foreach (Component c in all) Sleep(c);
                foreach (Component c in all)
                {
                    if (c is Behaviour b && b.awoken) Messages.Call(c, "OnDestroy");
                }
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // Any component is removed and forgotten here, a Transform included; Unity refuses
                // to destroy a Transform component and logs an error that asks for the GameObject
                // to be destroyed instead.
                Sleep(c);
                if (c is Behaviour b && b.awoken) Messages.Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Forget(c);
            }
        }

        static void Collect(GameObject go, List<Component> all)
        {
            all.AddRange(go.components);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) Forget(c);
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            live.Remove(c);
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m, x => true);
                invokes.RemoveAll(i => i.owner == m);
            }
        }

        // Every live component of type T, in creation order.
        internal static IEnumerable<T> Live<T>()
        {
            return live.OfType<T>();
        }
    }

    // Message methods are found by name at any access level, as Unity does.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            cache[key] = found;
            return found;
        }

        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e);
                return null;
            }
        }

        // For StartCoroutine(string) and Invoke: the method must exist.
        internal static object Invoke(Component target, string name)
        {
            if (Find(target.GetType(), name, 0) == null)
            {
                Debug.LogError("Trying to call method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Call(target, name);
        }
    }
}
