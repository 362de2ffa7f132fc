// Stand-in for Unity (UnityEngine): the player loop, scenes, time, input, application, resources and logging.
// Host is what the Unity editor and player do here: the start and the tests build scenes and feed input through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal struct Timed
        {
            public Object target;
            public string method;
            public float at;
        }

        sealed class AnimationHook
        {
            public Animator animator;
            public string boolName;
            public bool value;
            public float delay;
            public string message;
        }

        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Timed> invokes = new List<Timed>();
        static readonly List<AnimationHook> animationHooks = new List<AnimationHook>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Queue<Touch> touchQueue = new Queue<Touch>();
        internal static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
        internal static Touch[] touches = new Touch[0];
        static bool building;
        static string pendingLevel;
        internal static bool inFixedUpdate;
        internal static float time, levelLoadTime, fixedAccumulator;
        internal static string loadedLevel = string.Empty;
        static int levelIndex;

        internal static float FrameTime = 0.02f;
        public static string PersistentDataPath = ".";
        public static bool QuitRequested;
        public static readonly List<string> GuiLabels = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset()
        {
            foreach (GameObject go in allObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            allObjects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            animationHooks.Clear();
            touchQueue.Clear();
            touches = new Touch[0];
            GuiLabels.Clear();
            Exceptions.Clear();
            loadedResources.Clear();
            Physics.Reset();
            pendingLevel = null;
            loadedLevel = string.Empty;
            time = levelLoadTime = fixedAccumulator = 0;
            QuitRequested = false;
            building = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            Load(name, false);
        }

        public static GameObject Prefab(GameObject go)
        {
            go.transform.root.gameObject.asset = true;
            return go;
        }

        public static void Touch(TouchPhase phase, Vector2 position)
        {
            touchQueue.Enqueue(new Touch { phase = phase, position = position });
        }

        public static void AnimationEvent(Animator animator, string boolName, bool value, float delay, string message)
        {
            animationHooks.Add(new AnimationHook { animator = animator, boolName = boolName, value = value, delay = delay, message = message });
        }

        internal static void BoolChanged(Animator animator, string boolName, bool value)
        {
            foreach (AnimationHook hook in animationHooks)
            {
                if (hook.animator == (object)animator && hook.boolName == boolName && hook.value == value)
                {
                    invokes.Add(new Timed { target = animator.gameObject, method = hook.message, at = time + hook.delay });
                }
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
            {
                Frame();
            }
        }

        public static IEnumerable<GameObject> Objects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in allObjects.ToArray())
            {
                if (go.transform.parentTransform == null && !go.asset && go.activeSelf && !go.destroyed)
                {
                    Collect(go.transform, list);
                }
            }
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.owner);
            foreach (Transform child in t.children)
            {
                if (child.owner.activeSelf && !child.owner.destroyed)
                {
                    Collect(child, list);
                }
            }
        }

        public static IEnumerable<Text> Texts()
        {
            var list = new List<Text>();
            foreach (GameObject go in Objects())
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                {
                    list.Add(text);
                }
            }
            return list;
        }

        static void Frame()
        {
            time += FrameTime;
            // Each frame exposes at most one queued touch, taken in order, unlike Unity, where
            // Input reports every finger touching the screen during the frame.
            touches = touchQueue.Count > 0 ? new[] { touchQueue.Dequeue() } : new Touch[0];
            StartPass();
            fixedAccumulator += FrameTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                CallAll("FixedUpdate");
                Physics.Step();
                inFixedUpdate = false;
            }
            StartPass();
            CallAll("Update");
            RunCoroutines(false);
            foreach (Timed timed in invokes.ToArray())
            {
                if (timed.at <= time + 1e-4f && invokes.Remove(timed) && !Object.IsNull(timed.target))
                {
                    if (timed.target is GameObject go)
                    {
                        Send(go, timed.method, null);
                    }
                    else
                    {
                        Call((MonoBehaviour)timed.target, timed.method);
                    }
                }
            }
            CallAll("LateUpdate");
            GuiLabels.Clear();
            CallAll("OnGUI");
            RunCoroutines(true);
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level, true);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && !b.destroyed && b.enabledField && b.owner.Live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.enabledField && b.owner.Live && Find(b.GetType(), message) != null)
                {
                    Call(b, message);
                }
            }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour b, string message, object argument = null)
        {
            MethodInfo m = Find(b.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { argument };
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Call(b, message, argument);
                }
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (!building && b.owner.Live)
                {
                    Wake(b);
                }
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.enabledField && !b.destroyed && b.owner.activeInHierarchy)
                {
                    Call(b, "OnEnable");
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building || go.IsAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (!b.awoken)
                    {
                        Wake(b);
                    }
                    else if (b.enabledField)
                    {
                        Call(b, "OnEnable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.activeSelf)
                {
                    Activate(child.owner);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.IsAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    b.StopAllCoroutines();
                    if (b.enabledField)
                    {
                        Call(b, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.owner.activeSelf)
                {
                    Deactivate(child.owner);
                }
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.owner);
                }
                bool live = go.Live;
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c, live);
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                go.destroyed = true;
                allObjects.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.owner.Live);
                c.owner.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                b.StopAllCoroutines();
                if (live && b.enabledField)
                {
                    Call(b, "OnDisable");
                }
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
            }
        }

        internal static void RequestLevel(string name)
        {
            pendingLevel = name;
        }

        static void Load(string name, bool sendLoaded)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
                return;
            }
            foreach (GameObject go in allObjects.ToArray())
            {
                if (go.transform.parentTransform == null && !go.asset && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            coroutines.RemoveAll(c => c.done);
            loadedLevel = name;
            // levelIndex counts loads, so OnLevelWasLoaded receives 1, 2, 3 in load order, unlike
            // Unity, which passes the loaded scene's build index.
            levelIndex++;
            levelLoadTime = time;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.awoken && !b.destroyed && b.owner.Live)
                {
                    Wake(b);
                }
            }
            if (sendLoaded)
            {
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.destroyed && b.owner.Live)
                    {
                        Call(b, "OnLevelWasLoaded", levelIndex);
                    }
                }
            }
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.owner.Live)
                {
                    Call(b, "OnApplicationQuit");
                }
            }
            foreach (GameObject go in allObjects.ToArray())
            {
                if (go.transform.parentTransform == null && !go.asset)
                {
                    DestroyNow(go);
                }
            }
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here, whatever the machine, unlike Unity, which reports the
            // platform actually running, so a check for Android takes its other branch.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string persistentDataPath
        {
            get { return Host.PersistentDataPath; }
        }

        public static string loadedLevelName
        {
            get { return Host.loadedLevel; }
        }

        public static void LoadLevel(string name)
        {
            Host.RequestLevel(name);
        }

        public static void Quit()
        {
            Host.Quit();
        }
    }

    public static class Time
    {
        static float fixedStep = 0.02f;

        /// <summary>
        /// Gives the frame clock even inside FixedUpdate, unlike Unity, which returns
        /// Time.fixedTime when read from FixedUpdate.
        /// </summary>
        public static float time
        {
            get { return Host.time; }
        }

        public static float deltaTime
        {
            get { return Host.inFixedUpdate ? fixedStep : Host.FrameTime; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value; }
        }

        public static float timeSinceLevelLoad
        {
            get { return Host.time - Host.levelLoadTime; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static int touchCount
        {
            get { return Host.touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Host.touches[index];
        }

        // No key is ever held down here.
        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        /// <summary>
        /// Never reports a press either, so a check for Escape never fires, while Unity reports
        /// true in the frame a key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 that any code may overwrite, unlike Unity, where width and height
        /// are read-only and follow the actual window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        // A player's log shows nowhere.
        public static void Log(object message)
        {
        }

        /// <summary>
        /// Warnings go through the empty Log and are dropped, unlike Unity, which writes them to
        /// the log.
        /// </summary>
        public static void LogWarning(object message)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Does nothing, unlike Unity, which clears the development console.
        /// </summary>
        public static void ClearDeveloperConsole()
        {
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public static class Resources
    {
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (Host.loadedResources.TryGetValue(path, out Object loaded))
            {
                return loaded;
            }
            Object result = null;
            // Only .xml, .txt, .bytes and .png files in a Resources folder beside the program are
            // found, and a .png becomes a Sprite and any other a TextAsset, while Unity loads any
            // imported asset type from its Resources folders.
            foreach (string ext in new[] { ".xml", ".txt", ".bytes", ".png" })
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    result = ext == ".png" ? (Object)Sprite.FromPng(bytes) : new TextAsset { bytes = bytes };
                    result.name = Path.GetFileName(path);
                    break;
                }
            }
            Host.loadedResources[path] = result;
            return result;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
