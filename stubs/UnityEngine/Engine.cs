// Stand-in for Unity's player: the frame loop (Start, FixedUpdate, Update, coroutines, Invoke,
// LateUpdate, UNet's server step, end of frame), scenes, Resources, Time, Input, Application, Debug and PlayerPrefs.
// `Engine` is the one host-facing class beyond Unity's API: the host (example/, tests) registers
// scene builders and prefabs, resets the engine and runs frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static int building;
        internal static bool buildingAsset;
        static string pendingScene;
        static float fixedTime;
        static int starts;

        /// <summary>Exceptions thrown by the project's code during frames, as Unity's console shows them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The name of the scene that was built last.</summary>
        public static string SceneName { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = build;
        }

        /// <summary>The objects at the top of the hierarchy, the kept ones included.</summary>
        public static GameObject[] Roots()
        {
            return objects.Where(o => o.transform.parent == null).ToArray();
        }

        /// <summary>Starts over: no objects, a new clock, new paths and the PlayerPrefs found there.</summary>
        public static void Reset(string dataPath, string persistentDataPath)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            destroyQueue.Clear();
            asyncLoads.Clear();
            coroutines.Clear();
            invokes.Clear();
            awakeQueue.Clear();
            prefabAssets.Clear();
            keysDown.Clear();
            Errors.Clear();
            while (mainThread.TryDequeue(out _)) { }
            starts++;
            building = 0;
            buildingAsset = false;
            pendingScene = null;
            SceneName = null;
            fixedTime = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
        }

        /// <summary>Runs one frame of dt seconds of game time.</summary>
        public static void Frame(float dt = 1f / 45f)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = Behaviours(mb => !mb.started && mb.awoken);
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour mb in toStart)
                {
                    if (!mb.started && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                // As in Unity, deltaTime is the fixed step inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Behaviours(mb => mb.started).ForEach(mb => CallIfActive(mb, "FixedUpdate"));
            }
            Time.deltaTime = dt;
            Behaviours(mb => mb.started).ForEach(mb => CallIfActive(mb, "Update"));
            while (mainThread.TryDequeue(out Action action))
            {
                Guard(action);
            }
            ResumeCoroutines(false);
            foreach (PendingInvoke i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                {
                    CallByName(i.owner, i.method, null);
                }
            }
            Behaviours(mb => mb.started).ForEach(mb => CallIfActive(mb, "LateUpdate"));
            Networking.NetworkServer.Update();
            ResumeCoroutines(true);
            foreach (Object o in destroyQueue.ToList())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            keysDown.Clear();
            AsyncOperation load = asyncLoads.FirstOrDefault(op => op.allowSceneActivation && Time.frameCount > op.startFrame);
            if (load != null)
            {
                asyncLoads.Remove(load);
                pendingScene = load.scene;
                load.done = true;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                BuildScene(name);
            }
        }

        /// <summary>Runs frames of 1/45 s for that long, at real-time pace so that replies from
        /// a local server arrive.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f)
            {
                var started = DateTime.UtcNow;
                Frame();
                int left = 22 - (int)(DateTime.UtcNow - started).TotalMilliseconds;
                if (left > 0)
                {
                    Thread.Sleep(left);
                }
            }
        }

        /// <summary>Holds key k down for one frame.</summary>
        public static void PressKey(string k)
        {
            keysDown.Add(k);
            Frame();
        }

        /// <summary>Moves the mouse to a screen point and presses (down) or releases the left button,
        /// for one frame.</summary>
        public static void MouseButton(Vector3 position, bool down)
        {
            Input.mouse = position;
            Input.leftChange = down ? 1 : -1;
            Frame();
            Input.leftChange = 0;
        }

        /// <summary>Moves the mouse to a screen point, no button change, for one frame.</summary>
        public static void MouseMove(Vector3 position)
        {
            Input.mouse = position;
            Frame();
        }

        /// <summary>Runs an action on the main thread in the next frame (for stand-ins whose work
        /// finishes on another thread).</summary>
        public static void Post(Action action)
        {
            mainThread.Enqueue(action);
        }

        /// <summary>Post for work begun now and finished on another thread: what it posts after a
        /// reset (a new start) is dropped, so a new start never sees the last one's replies.</summary>
        public static Action<Action> PostSinceNow()
        {
            int start = starts;
            return action => mainThread.Enqueue(() =>
            {
                if (start == starts)
                {
                    action();
                }
            });
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                // A scene name that was never registered throws an exception here. Unity instead
                // logs this message as an error and loads nothing.
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            pendingScene = name;
        }

        static void BuildScene(string name)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
            {
                DestroyNow(root);
            }
            SceneName = name;
            building++;
            try
            {
                scenes[name]();
            }
            finally
            {
                building--;
            }
            FlushAwake();
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (!prefabAssets.TryGetValue(path, out GameObject asset) && prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                buildingAsset = true;
                try
                {
                    asset = build();
                }
                finally
                {
                    buildingAsset = false;
                }
                prefabAssets[path] = asset;
            }
            return asset;
        }

        static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> which)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.enabledValue && !mb.destroyed && which(mb))
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        static void CallIfActive(MonoBehaviour mb, string message)
        {
            if (mb.isActiveAndEnabled)
            {
                Call(mb, message);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset)
            {
                return;
            }
            if (building > 0)
            {
                awakeQueue.Add(mb);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Activate(mb);
            }
        }

        internal static void FlushAwake()
        {
            if (building > 0)
            {
                return;
            }
            List<MonoBehaviour> queue = awakeQueue.ToList();
            awakeQueue.Clear();
            foreach (MonoBehaviour mb in queue)
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && !(building > 0 && awakeQueue.Contains(mb)))
                {
                    if (nowActive)
                    {
                        Activate(mb);
                    }
                    else if (mb.awoken && mb.enabledValue)
                    {
                        coroutines.RemoveAll(co => co.owner == mb);
                        Call(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    HierarchyActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                var tree = new List<GameObject>();
                Collect(go, tree);
                // As in Unity, the whole tree is disabled before any of it is destroyed, so
                // OnDisable may still use the other objects of the tree.
                foreach (GameObject g in tree.Where(g => active && g.activeInHierarchy).ToList())
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(mb => mb.awoken && mb.enabledValue).ToArray())
                    {
                        Call(mb, "OnDisable");
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        DestroyComponent(c, false);
                    }
                }
                tree.ForEach(g => { g.destroyed = true; objects.Remove(g); });
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, into);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabledValue)
                {
                    Call(mb, "OnDisable");
                }
                Call(mb, "OnDestroy");
                coroutines.RemoveAll(co => co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (!methods.TryGetValue((type, name, parameters), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[(type, name, parameters)] = found;
            }
            return found;
        }

        /// <summary>Calls a Unity message (Awake, Start...) if the behaviour declares it.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m != null)
            {
                Invoke(mb, m, null);
            }
        }

        /// <summary>Calls a method by name (private too) with one argument or none, as
        /// SendMessage and Invoke do.</summary>
        internal static void CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            MethodInfo none = FindMethod(mb.GetType(), name, 0);
            if (value == null || m == null)
            {
                m = none ?? m;
            }
            if (m != null)
            {
                Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            Guard(() =>
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(mb, routine, m.Name);
                }
            });
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Console.Error.WriteLine("[exception] " + inner);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = current;
                co.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    co.resumeAt = Time.time + w.seconds;
                }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co))
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case WaitForEndOfFrame _:
                        ready = endOfFrame;
                        break;
                    case WaitForSeconds _:
                        ready = !endOfFrame && Time.time >= co.resumeAt - 0.00001f;
                        break;
                    case CustomYieldInstruction c:
                        ready = !endOfFrame && !c.keepWaiting;
                        break;
                    case AsyncOperation op:
                        ready = !endOfFrame && op.isDone;
                        break;
                    case Coroutine other:
                        ready = !endOfFrame && other.done;
                        break;
                    default:
                        ready = !endOfFrame && Time.frameCount > co.yieldFrame;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int startFrame;
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>Stops at 0.9 until allowSceneActivation lets the scene load.</summary>
        public float progress
        {
            // Progress is 0 in the frame the load starts, 0.9 from the next frame until the scene
            // is built, then 1. Unity reports values in between while it loads.
            get { return done ? 1f : (Time.frameCount > startFrame ? 0.9f : 0f); }
        }

        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 45f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            // This gives game time, the same value as Time.time, which moves only when the host
            // runs frames. In Unity it is real time since the player started and keeps running
            // while the game is paused.
            get { return time; }
        }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static int leftChange;

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetKeyDown(string name)
        {
            // Any string is accepted here, and a name that is not a known key simply reads false.
            // Unity throws an ArgumentException for a key name it does not know.
            return Engine.keysDown.Contains(name);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only the left button (0) is ever reported here. Every other button always reads
            // false, unlike Unity.
            return button == 0 && leftChange > 0;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && leftChange < 0;
        }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "Assets";
        public static string persistentDataPath { get; internal set; } = "persistent";

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static bool isEditor
        {
            // This is fixed at false here, so code meant only for the editor never runs. In Unity
            // it is true when running inside the editor.
            get { return false; }
        }

        public static bool isPlaying
        {
            // This is fixed at true here. Unity gives false in the editor outside play mode.
            get { return true; }
        }

        /// <summary>
        /// The value is stored but never read, because the host's Frame and Run calls set the pace
        /// of frames. Unity caps the frame rate to this value.
        /// </summary>
        public static int targetFrameRate { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under the path, else an asset read from
        /// dataPath/Resources (an AudioClip from a .wav or .ogg file, a Texture2D from an image).</summary>
        public static Object Load(string path)
        {
            GameObject prefab = Engine.LoadPrefab(path);
            if (prefab != null)
            {
                return prefab;
            }
            string file = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in new[] { ".wav", ".ogg" })
            {
                if (File.Exists(file + ext))
                {
                    AudioClip clip = AudioClip.FromBytes(File.ReadAllBytes(file + ext));
                    clip.name = Path.GetFileName(path);
                    return clip;
                }
            }
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                if (File.Exists(file + ext))
                {
                    return new Texture2D(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    /// <summary>Kept in a JSON file next to (not inside) persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath
        {
            get { return Path.GetFullPath(Application.persistentDataPath).TrimEnd('/', '\\') + ".prefs.json"; }
        }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            // Each change is written to the file at once. Unity keeps changes in memory and writes
            // them on PlayerPrefs.Save or when the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// This uses System.Text.Json with fields included, so public properties with setters are
        /// read and written as well. Unity's JsonUtility handles only serializable fields.
        /// Malformed input throws a JsonException here rather than Unity's ArgumentException.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects and builds the named scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        /// <summary>Its progress stops at 0.9 until allowSceneActivation; the scene then loads at
        /// the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene name is not checked here, so an unknown scene fails only when it is built
            // at the end of a later frame. Unity logs an error and returns null at once.
            var op = new AsyncOperation { scene = sceneName, startFrame = Time.frameCount };
            Engine.asyncLoads.Add(op);
            return op;
        }
    }
}
