// Stand-in for the Unity engine: the player loop. Engine is a stand-in addition, not a Unity type: it is the
// host's part. The host calls Step (or RunUntil) to run frames, builds each scene's objects when
// SceneLoadRequested is raised, and calls Reset to start again from nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
        }

        class PendingDestroy
        {
            internal Object target;
            internal double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> messageCache = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static int frameCount;
        internal static int building;
        static string pendingScene;
        static AsyncOperation pendingOperation;

        // Raised when the game loads a scene (SceneManager.LoadScene, Application.LoadLevel/LoadLevelAsync), at the end
        // of the frame, after the old scene's objects are destroyed: the host builds the named scene's objects.
        public static event Action<string> SceneLoadRequested;

        // The build settings' scene list, set by the host: OnLevelWasLoaded(int) gets the loaded scene's index in it (-1 if absent).
        public static string[] SceneNames = new string[0];

        // Runs one frame: Start of new behaviours, FixedUpdate, Update, due Invokes, coroutines, animation state,
        // LateUpdate, then the end of the frame (Destroy, scene load).
        public static void Step(float deltaTime = 1 / 60f)
        {
            frameCount++;
            Time.deltaTimeValue = deltaTime * Time.timeScale;
            Time.timeValue += Time.deltaTimeValue;
            Time.realTimeValue += deltaTime;

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started || !b.live) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per Step, and Time.deltaTime there is the frame's
            // scaled step, unlike Unity, which runs it zero or more times a frame at
            // Time.fixedDeltaTime.
            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started) Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started) Call(b, "Update");

            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.timeValue) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                MethodInfo method = FindMethod(i.owner.GetType(), i.methodName, false, null);
                if (method == null) Console.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
                else Invoke(i.owner, method, null);
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready) c.Resume();
            }
            coroutines.RemoveAll(c => c.done);

            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Animation a && a.enabled) a.Advance(Time.deltaTimeValue);
            }

            foreach (MonoBehaviour b in behaviours)
                if (b.live && b.started) Call(b, "LateUpdate");

            foreach (PendingDestroy d in destroys.ToArray())
            {
                if (d.due > Time.timeValue) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (pendingScene != null) LoadPendingScene();
        }

        // Presses a key: Input.GetKeyDown tells it in the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.keyPressed = key;
            Input.keyFrame = frameCount + 1;
        }

        // Steps frames of 1/60 s (simulated time), sleeping about 1 ms of real time each frame so that network
        // threads can answer, until done() or maxSeconds of simulated time; returns done().
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; !done() && t < maxSeconds; t += 1 / 60f)
            {
                Step(1 / 60f);
                Thread.Sleep(1);
            }
            return done();
        }

        // Destroys every object (OnDisable/OnDestroy run), drops coroutines, invokes, pending destroys, scene loads, a pressed key,
        // the SceneLoadRequested handlers and the cached PlayerPrefs, and sets time and the loaded scene back to the start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            pendingOperation = null;
            SceneLoadRequested = null;
            frameCount = 0;
            Input.keyFrame = -1;
            Time.timeValue = 0;
            Time.realTimeValue = 0;
            Time.deltaTimeValue = 0;
            Time.timeScale = 1;
            Application.loadedLevelName = "";
            AudioListener.volume = 1;
            PlayerPrefs.Unload();
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            SceneLoadRequested?.Invoke(name);
            if (operation != null) operation.isDone = true;
            // A scene missing from SceneNames still loads here and OnLevelWasLoaded gets -1,
            // unlike Unity, which will not load a scene that is not in the build settings and logs
            // an error.
            int index = Array.IndexOf(SceneNames, name);
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                MethodInfo method = FindMethod(b.GetType(), "OnLevelWasLoaded", true, index);
                if (method != null && method.GetParameters().Length == 1) Invoke(b, method, new object[] { index });
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.live) list.Add(b);
            return list;
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable up to date with its enabled flag and its object's activity.
        internal static void Refresh(MonoBehaviour b)
        {
            if (building > 0 || b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.destroyed) return;
            bool live = active && b.enabledValue;
            if (live == b.live) return;
            b.live = live;
            Call(b, live ? "OnEnable" : "OnDisable");
            if (!b.gameObject.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b) Refresh(b);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            destroys.Add(new PendingDestroy { target = obj, due = Time.timeValue + delay });
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            // Destroying a Transform does nothing in this stub and logs nothing, unlike Unity,
            // which refuses it with an error message.
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.live)
                        {
                            b.live = false;
                            Call(b, "OnDisable");
                        }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Attach(null);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                Kill(component);
                component.gameObject.components.Remove(component);
            }
            else if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                b.live = false;
                b.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == b);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        // SendMessage: every MonoBehaviour of the object whose class (or a base class of it) has a method of that name,
        // at any access level, taking the value or nothing, is called.
        internal static void Send(GameObject go, string methodName, bool hasArg, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                MethodInfo method = FindMethod(b.GetType(), methodName, hasArg, value);
                if (method == null) continue;
                received = true;
                Invoke(b, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.WriteLine("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
        }

        // A method of the name with one parameter that takes the value (if a value is given), else one without parameters.
        internal static MethodInfo FindMethod(Type type, string methodName, bool hasArg, object value)
        {
            var key = (type, methodName, hasArg ? (value == null ? typeof(object) : value.GetType()) : null);
            lock (messageCache)
            {
                if (messageCache.TryGetValue(key, out MethodInfo cached)) return cached;
                MethodInfo found = null, withoutArg = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0)
                        {
                            if (withoutArg == null) withoutArg = m;
                        }
                        else if (ps.Length == 1 && hasArg && found == null && Accepts(ps[0].ParameterType, value))
                        {
                            found = m;
                        }
                    }
                }
                found = found ?? withoutArg;
                messageCache[key] = found;
                return found;
            }
        }

        static bool Accepts(Type parameterType, object value)
        {
            if (value == null) return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
            return parameterType.IsInstanceOfType(value);
        }

        static object Call(MonoBehaviour b, string message)
        {
            MethodInfo method = FindMethod(b.GetType(), message, false, null);
            return method == null ? null : Invoke(b, method, null);
        }

        // As Unity: an exception in a script is logged and the frame goes on.
        static object Invoke(MonoBehaviour b, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }
    }
}
