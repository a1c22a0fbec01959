// Stand-in for the Unity engine's player loop: the scene's objects, Awake/OnEnable/Start/Update/
// LateUpdate/OnDisable/OnDestroy in Unity's order, coroutines, deferred Destroy, messages by name,
// scene loading; plus Time, Input, Screen, Application, Debug, PlayerPrefs and SceneManager.
// EngineHost is the host side (not Unity's): the start program uses it to load the scene, run
// frames and feed input; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool loading;
        internal static double time, unscaledTime, deltaTime;
        internal static int frameCount;
        internal static Action builder;
        internal static string sceneName = "Main", pendingScene;

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }
        internal static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (var c in go.transform.children) RegisterTree(c.go);
        }
        internal static IEnumerable<GameObject> ActiveObjects() => objects.ToArray().Where(g => g.activeInHierarchy);
        internal static IEnumerable<Component> FindComponents(Type type) =>
            ActiveObjects().SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed && type.IsInstanceOfType(c));

        // ---- activation ----
        internal static void Refresh(GameObject go)
        {
            if (loading || !go.inScene) return;
            RefreshOne(go);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go);
        }
        internal static void RefreshOne(GameObject go)
        {
            if (!go.activeInHierarchy) StopCoroutines(c => c.owner.go == go);
            foreach (var c in go.components.ToArray()) RefreshComponent(c);
        }
        internal static void RefreshComponent(Component c)
        {
            if (loading || !c.go.inScene || c.destroyed) return;
            if (c.go.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            bool should = c.go.activeInHierarchy && c.EnabledFlag && !c.destroyed;
            if (should && !c.live)
            {
                c.live = true;
                c.EngineEnable();
                Call(c, "OnEnable");
            }
            else if (!should && c.live)
            {
                c.live = false;
                c.EngineDisable();
                Call(c, "OnDisable");
            }
        }

        // ---- messages ----
        // With an argument the overload with one parameter is taken, without one the one with none,
        // then one whose parameter has a default.
        internal static MethodInfo FindMethod(Type type, string name, bool hasArg = false)
        {
            if (methods.TryGetValue((type, name, hasArg), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length == (hasArg ? 1 : 0) ? 0 : m.GetParameters().Any(p => p.HasDefaultValue) ? 1 : 2)
                    .FirstOrDefault();
            return methods[(type, name, hasArg)] = found;
        }
        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            if (!(c is MonoBehaviour mb)) return false;
            var m = FindMethod(c.GetType(), name, hasArg);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null
                : new[] { hasArg ? arg : ps[0].HasDefaultValue ? ps[0].DefaultValue : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            return true;
        }
        internal static int SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            int n = 0;
            foreach (var c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy && Call(c, name, arg, hasArg)) n++;
            return n;
        }
        internal static void LogException(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (which(c)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; break; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y as Coroutine;
                c.realtime = y is WaitForSecondsRealtime;
                c.resumeAt = y is WaitForSeconds w ? time + w.seconds : y is WaitForSecondsRealtime r ? unscaledTime + r.seconds : 0;
                c.lastFrame = frameCount;
                return;
            }
            coroutines.Remove(c);
        }
        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame >= frameCount) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                bool ready = c.waitFor != null ? c.waitFor.done
                    : c.realtime ? unscaledTime >= c.resumeAt - 1e-6 : time >= c.resumeAt - 1e-6;
                if (ready) Step(c);
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (loading || obj is GameObject g && !g.inScene || obj is Component c && !c.go.inScene) { DestroyNow(obj); return; }
            destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }
        static void ProcessDestroys()
        {
            var due = destroys.Where(d => d.Value <= time + 1e-6).ToList();
            destroys.RemoveAll(d => d.Value <= time + 1e-6);
            foreach (var d in due) DestroyNow(d.Key);
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                // As in Unity, the parent's OnDestroy runs before its children's, with the
                // transforms still in place; a child it detaches there is not destroyed with it.
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
                DestroyComponent(go.transform);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).go);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.live)
            {
                c.live = false;
                c.EngineDisable();
                Call(c, "OnDisable");
            }
            StopCoroutines(co => co.owner == c);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- the frame ----
        internal static void Load()
        {
            loading = true;
            try { builder?.Invoke(); }
            finally { loading = false; }
            foreach (var c in objects.ToArray().SelectMany(g => g.components)) Cloner.FillNulls(c, c.GetType());
            foreach (var go in objects.ToArray())
                if (!go.destroyed) RefreshOne(go);
        }
        internal static void Frame()
        {
            frameCount++;
            // Each frame advances time by a fixed sixtieth of a second, scaled by Time.timeScale,
            // whatever wall-clock time has passed; Unity measures the real time between frames.
            double dt = 1.0 / 60;
            unscaledTime += dt;
            deltaTime = dt * Time.timeScale;
            time += deltaTime;
            Input.BeginFrame();
            RunStarts();
            // Physics steps once per frame by the frame's scaled delta time, and no FixedUpdate
            // message is sent; Unity steps physics at Time.fixedDeltaTime, zero or more times a
            // frame, and calls FixedUpdate before each step.
            Physics2D.Step((float)deltaTime);
            RunAll("Update");
            StepCoroutines();
            Animator.StepAll((float)deltaTime);
            RunAll("LateUpdate");
            Renderer.CheckVisibility();
            ProcessDestroys();
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }
        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var pending = ActiveObjects().SelectMany(g => g.components.ToArray())
                    .Where(c => c is MonoBehaviour && c.live && !c.started).ToList();
                if (pending.Count == 0) return;
                foreach (var c in pending)
                    if (c.live && !c.started && !c.destroyed)
                    {
                        c.started = true;
                        Call(c, "Start");
                    }
            }
        }
        static void RunAll(string name)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour && c.live && c.started && !c.destroyed && FindMethod(c.GetType(), name) != null)
                        Call(c, name);
            }
        }
        static void LoadPendingScene()
        {
            sceneName = pendingScene;
            pendingScene = null;
            Unload();
            Load();
        }
        internal static void Unload()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics2D.Reset();
        }
    }

    public static class EngineHost
    {
        /// <summary>Where log lines go (standard output unless the host changes it).</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Every line logged since the last start, for the host to read back.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
            { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        public static string Version = "1.0";

        internal static void Write(string line)
        {
            Log.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>Starts the player afresh (new process semantics for the engine) and loads the scene.</summary>
        public static void Start(Action buildScene, string sceneName, RuntimePlatform platform, string prefsPath, int seed = 1)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Unload();
            Log.Clear();
            Engine.time = Engine.unscaledTime = Engine.deltaTime = 0;
            Engine.frameCount = 0;
            Time.timeScale = 1;
            Input.Reset();
            Random.InitState(seed);
            Application.platform = platform;
            PlayerPrefs.Open(prefsPath);
            Social.Reset();
            Services.Reset();
            Engine.builder = buildScene;
            Engine.sceneName = sceneName;
            Engine.Load();
        }
        public static void Frame() => Engine.Frame();
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }
        public static void Hold(bool down) => Input.held = down;
        public static void PressKey(KeyCode key) => Input.pending.Add(key);
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        /// <summary>Takes a hierarchy out of the scene: a prefab is never updated or found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            void Out(GameObject g)
            {
                g.inScene = false;
                Engine.objects.Remove(g);
                foreach (var c in g.transform.children) Out(c.go);
            }
            Out(go);
            return go;
        }
        public static IEnumerable<GameObject> SceneObjects => Engine.objects.ToArray();
        /// <summary>An object by name, active or not (active ones first).</summary>
        public static GameObject Find(string name) =>
            Engine.objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        /// <summary>Sends a message by name to every behaviour on the object; the number that took it.</summary>
        public static int SendMessage(GameObject go, string method, object arg, bool hasArg) => Engine.SendMessage(go, method, arg, hasArg);
        public static MethodInfo FindMethod(Type type, string method, bool hasArg) => Engine.FindMethod(type, method, hasArg);
        public static void Quit()
        {
            foreach (var go in Engine.ActiveObjects()) Engine.SendMessage(go, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitFor;
        internal bool realtime, done;
        internal double resumeAt;
        internal int lastFrame;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => (float)Engine.deltaTime;
        /// <summary>
        /// Fixed at one sixtieth, and fixedDeltaTime is fixed at 0.02 with no setter; in Unity
        /// unscaledDeltaTime is the real frame time and fixedDeltaTime can be set.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        /// <summary>
        /// Counts simulated frames rather than wall-clock time, unlike Unity, where it reads the
        /// real clock since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static int frameCount => Engine.frameCount;
    }

    /// <summary>
    /// Members are numbered in declaration order, so cast to int they differ from Unity's KeyCode,
    /// where for example Space is 32 and A is 97.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow,
        KeypadPlus, KeypadMinus, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static bool held, heldBefore, down, up;
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        internal static void Reset() { held = heldBefore = down = up = false; pending.Clear(); keys.Clear(); }
        internal static void BeginFrame()
        {
            down = held && !heldBefore;
            up = !held && heldBefore;
            keys.Clear();
            keys.UnionWith(pending);
            pending.Clear();
        }
        internal static void EndFrame() { heldBefore = held; keys.Clear(); }
        /// <summary>
        /// Only button 0 is fed by the host, so any other button reads false here, whereas Unity
        /// also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// True only in the frame the host pressed the key, the same as GetKeyDown; Unity's GetKey
        /// stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static string version => EngineHost.Version;
        /// <summary>
        /// These are fixed values here, whereas Unity's isEditor is true when running inside the
        /// editor.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Stored but never read by the frame loop, so it has no effect on the fixed frame step,
        /// unlike Unity, where it caps the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Write("Opening URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write(message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is ignored; Unity uses it to select that object when the entry is
        /// clicked in the console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineHost.Write("Warning: " + message);
        public static void LogError(object message) => EngineHost.Write("Error: " + message);
        public static void LogException(Exception e) => Engine.LogException(e);
        /// <summary>
        /// These draw calls do nothing, whereas Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => EngineHost.Layers.TryGetValue(layerName, out var l) ? l : -1;
    }

    /// <summary>Saved values in a plain text file, one key a line: key, type, value, tab-separated.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = p[2].Replace("\\n", "\n");
                if (p[1] == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) values[p[0]] = i;
                else if (p[1] == "float" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) values[p[0]] = f;
                else if (p[1] == "string") values[p[0]] = v;
            }
        }
        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t"
                + Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace("\n", "\\n")));
        }
        /// <summary>
        /// Every change is written to the file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        /// <summary>For the host's `prefs` command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All => values.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects are destroyed and the host builds the scene again.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
