// Plain stand-in for the engine's player loop. Nothing in the game calls it: the host (example,
// tests) drives frames with Tick / RunFrames / RunUntil. It keeps the live objects, calls the
// MonoBehaviour messages, resumes coroutines, fires Invoke timers and carries out Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        /// Raised at the end of every frame's work (tweens and other stand-ins advance on it).
        public static event Action onFrame;
        /// Raised by Reset so other stand-ins can clear their state.
        public static event Action onReset;
        /// The host's part in a scene load: builds the named scene's objects once the old scene is
        /// unloaded, before sceneLoaded is raised (scenes themselves are not written). Reset clears it.
        public static Action<string> buildScene;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> posted = new List<Action>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static int main_thread = Thread.CurrentThread.ManagedThreadId;

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
        }

        /// One frame: advances Time, runs pending scene loads, Start, FixedUpdate and Update of the
        /// running behaviours, resumes coroutines, fires Invoke timers, raises onFrame, then destroys.
        public static void Tick(float delta = 1f / 60f)
        {
            main_thread = Thread.CurrentThread.ManagedThreadId;
            frame++;
            Time.advance(delta);
            run_destroys();
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action a in actions) a();
            SceneManagement.SceneManager.process_loads();

            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.enabled_state && !mb.started && !mb.destroyed && !doomed(mb))
                {
                    mb.started = true;
                    send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in list)
            {
                // FixedUpdate runs exactly once per Tick, whatever the delta, and no LateUpdate is
                // sent; Unity runs FixedUpdate zero or more times a frame to keep pace with its
                // fixed timestep.
                if (mb.enabled_state && mb.started && !mb.destroyed) send(mb, "FixedUpdate");
            }
            foreach (MonoBehaviour mb in list)
            {
                if (mb.enabled_state && mb.started && !mb.destroyed) send(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.finished && c.ready()) c.step();
            }
            run_timers();
            if (onFrame != null) onFrame();
            run_destroys();
            if (UnityEngine.Networking.WebTransport.pending > 0) Thread.Sleep(1);
        }

        public static void RunFrames(int frames, float delta = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Tick(delta);
        }

        /// Ticks until done() is true (checked before each frame); false if max_frames ran out first.
        public static bool RunUntil(Func<bool> done, int max_frames = 100000, float delta = 1f / 60f)
        {
            for (int i = 0; i < max_frames; i++)
            {
                if (done()) return true;
                Tick(delta);
            }
            return done();
        }

        /// Destroys every object (without messages) and clears PlayerPrefs, the scene state, Time,
        /// coroutines and timers; then raises onReset.
        public static void Reset()
        {
            main_thread = Thread.CurrentThread.ManagedThreadId;
            foreach (GameObject root in roots.ToArray()) mark_destroyed(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            destroys.Clear();
            lock (posted) posted.Clear();
            frame = 0;
            Time.reset();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.reset();
            buildScene = null;
            if (onReset != null) onReset();
        }

        static void mark_destroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform_component.children) mark_destroyed(child.game_object);
        }

        internal static void add_root(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static bool on_main_thread()
        {
            return Thread.CurrentThread.ManagedThreadId == main_thread;
        }

        internal static void post(Action action)
        {
            lock (posted) posted.Add(action);
        }

        // ---- messages ----

        /// Parameterless method by name, any accessibility, most derived declaration first.
        internal static MethodInfo find_method(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            lock (methods)
            {
                if (methods.TryGetValue(key, out m)) return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            lock (methods) methods[key] = m;
            return m;
        }

        /// Calls a method by name and returns its result; exceptions are logged as Unity does.
        internal static object call(MonoBehaviour mb, string name)
        {
            MethodInfo m = find_method(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
                return null;
            }
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception is logged as an ordinary error holding its text, where Unity logs
                // it as an exception.
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        static void send(MonoBehaviour mb, string message)
        {
            if (find_method(mb.GetType(), message) == null) return;
            object result = call(mb, message);
            if (result is System.Collections.IEnumerator && mb.gameObject.activeInHierarchy)
            {
                mb.StartCoroutine((System.Collections.IEnumerator)result);
            }
        }

        /// Brings every behaviour of the tree in line with its active state.
        internal static void refresh(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            collect(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null)) refresh(mb);
                }
            }
        }

        /// Awake on first activation, OnEnable / OnDisable on changes; deactivation stops coroutines.
        internal static void refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                send(mb, "Awake");
            }
            bool active = mb.gameObject.activeInHierarchy;
            bool should = active && mb.enabled && !mb.destroyed;
            if (should && !mb.enabled_state)
            {
                mb.enabled_state = true;
                send(mb, "OnEnable");
            }
            else if (!should && mb.enabled_state)
            {
                mb.enabled_state = false;
                send(mb, "OnDisable");
            }
            if (!active) mb.StopAllCoroutines();
        }

        static void collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform_component.children) collect(child.game_object, tree);
        }

        // ---- Invoke timers ----

        internal static void add_timer(MonoBehaviour owner, string method, float time, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void cancel_timers(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        static void run_timers()
        {
            foreach (Timer t in timers.ToArray())
            {
                while (timers.Contains(t) && Time.time >= t.at)
                {
                    if (t.owner.destroyed)
                    {
                        timers.Remove(t);
                        break;
                    }
                    if (t.rate > 0) t.at += t.rate;
                    else timers.Remove(t);
                    call(t.owner, t.method);
                    if (t.rate <= 0) break;
                }
            }
        }

        // ---- Destroy and scene unload ----

        internal static void queue_destroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        /// Given to Destroy for this frame (itself or an object above it): Unity calls it no Start.
        static bool doomed(MonoBehaviour mb)
        {
            foreach (KeyValuePair<Object, float> d in destroys)
            {
                if (d.Value > Time.time) continue;
                if (ReferenceEquals(d.Key, mb)) return true;
                for (Transform t = mb.transform; !ReferenceEquals(t, null); t = t.parent_transform)
                {
                    if (ReferenceEquals(d.Key, t.game_object)) return true;
                }
            }
            return false;
        }

        static void run_destroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroys.Remove(d);
                destroy_now(d.Key);
            }
        }

        /// Destroys the roots that are not kept by DontDestroyOnLoad.
        internal static void unload_scene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.dont_destroy) destroy_now(root);
            }
        }

        static void destroy_now(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (ReferenceEquals(go, null) && ReferenceEquals(component, null))
            {
                obj.destroyed = true;
                return;
            }
            // Destroying a Transform silently does nothing here; Unity refuses it too, but logs an
            // error.
            if (component is Transform) return;
            List<MonoBehaviour> gone = new List<MonoBehaviour>();
            List<GameObject> tree = new List<GameObject>();
            if (!ReferenceEquals(go, null))
            {
                collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour) gone.Add((MonoBehaviour)c);
                    }
                }
            }
            else if (component is MonoBehaviour) gone.Add((MonoBehaviour)component);

            foreach (MonoBehaviour mb in gone)
            {
                if (!mb.enabled_state) continue;
                mb.enabled_state = false;
                send(mb, "OnDisable");
            }
            foreach (MonoBehaviour mb in gone)
            {
                if (mb.awoken) send(mb, "OnDestroy");
            }
            foreach (MonoBehaviour mb in gone)
            {
                mb.StopAllCoroutines();
                cancel_timers(mb, null);
                behaviours.Remove(mb);
            }
            if (!ReferenceEquals(go, null))
            {
                Transform parent = go.transform_component.parent_transform;
                if (ReferenceEquals(parent, null)) roots.Remove(go);
                else parent.children.Remove(go.transform_component);
                mark_destroyed(go);
            }
            else
            {
                component.destroyed = true;
                component.game_object.components.Remove(component);
            }
        }
    }
}
