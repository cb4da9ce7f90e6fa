// Stand-in for the Unity engine: the player loop around the scripts — a clock that runs frames when asked,
// messages found by name, coroutines, invokes, destruction, scenes and play sessions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

public static partial class Player {
    /// <summary>Raised once a frame after every Update (the tween library hooks in here).</summary>
    public static event Action Updating;
    /// <summary>Raised when a fresh play session starts, for the stand-ins' own state.</summary>
    public static event Action Resetting;
    public static TextWriter Output = Console.Out;
    public static readonly List<string> OpenedUrls = new List<string>();
    public static bool QuitRequested;

    internal static readonly List<GameObject> roots = new List<GameObject>();
    static readonly List<GameObject> assets = new List<GameObject>();
    internal static bool building, buildingAsset;
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    static readonly List<Timer> timers = new List<Timer>();
    static List<Action> later = new List<Action>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    static double now;
    static float fixedTime;

    class Timer {
        public double due;
        public Action action;
        public MonoBehaviour owner;
        public string name;
    }

    /// <summary>A fresh play session: every object of the last one is gone, with no messages sent.</summary>
    public static void Reset(string prefsPath = null) {
        foreach (var g in AllObjects().Concat(assets.SelectMany(a => Tree(a))).ToList()) {
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
        }
        roots.Clear(); assets.Clear(); scenes.Clear(); timers.Clear(); later.Clear(); coroutines.Clear(); doomed.Clear();
        now = 0; fixedTime = 0;
        Time.Set(0, 0, 0);
        Input.Reset();
        ResetPointer();
        Application.Reset();
        AudioListener.pause = false;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Random.rng = new System.Random(0);
        Resources.Reset();
        PlayerPrefs.Load(prefsPath);
        OpenedUrls.Clear();
        QuitRequested = false;
        Resetting?.Invoke();
    }

    /// <summary>Registers the builder of the scene with that build index.</summary>
    public static void AddScene(int index, Action build) => scenes[index] = build;

    /// <summary>Unloads the objects not kept on load, builds the scene whole, then wakes its active objects.</summary>
    public static void LoadScene(int index) {
        foreach (var root in roots.ToArray()) if (!root.keptOnLoad) DestroyNow(root);
        var before = new HashSet<GameObject>(roots);
        Building(() => { scenes[index](); return 0; });
        foreach (var root in roots.ToArray()) if (!before.Contains(root)) Activate(root);
    }

    /// <summary>Runs the action at the start of the next frame.</summary>
    public static void Later(Action action) => later.Add(action);

    /// <summary>Runs one frame: pending loads, Start, fixed steps, Update, tweens, invokes, coroutines, end of frame, destruction.</summary>
    public static void Frame(float deltaTime = 0.02f) {
        now += deltaTime;
        Time.Set(deltaTime, (float)now, Time.frameCount + 1);
        var pending = later;
        later = new List<Action>();
        pending.ForEach(a => a());
        RunStarts();
        fixedTime += deltaTime;
        while (fixedTime >= Time.fixedDeltaTime - 1e-5f) {
            fixedTime -= Time.fixedDeltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
            Rigidbody2D.Step(Time.fixedDeltaTime);
        }
        Time.deltaTime = deltaTime;
        foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
        // This loop sends no LateUpdate, whereas Unity calls LateUpdate on enabled behaviours
        // after every Update.
        Updating?.Invoke();
        foreach (var t in timers.Where(t => t.due <= now + 1e-6).OrderBy(t => t.due).ToList()) {
            timers.Remove(t);
            if (t.owner is null || t.owner) t.action();
        }
        Resume(false);
        Resume(true);
        foreach (var d in doomed.Where(d => d.Value <= now + 1e-6).ToList()) {
            doomed.Remove(d);
            DestroyNow(d.Key);
        }
        Input.EndFrame();
    }

    /// <summary>Sends OnApplicationPause to the active behaviours, as the engine does when the app goes to the background.</summary>
    public static void ApplicationPause(bool paused) {
        foreach (var mb in Behaviours()) if (mb.isActiveAndEnabled) Send(mb, "OnApplicationPause", paused);
    }

    /// <summary>Runs frames for the given time.</summary>
    public static void Run(float seconds, float deltaTime = 0.02f) {
        for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
    }

    static void RunStarts() {
        foreach (var mb in Behaviours())
            if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
    }

    static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
    internal static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(Tree);
    static List<MonoBehaviour> Behaviours() => AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    internal static void AddRoot(GameObject g) => (g.isAsset ? assets : roots).Add(g);
    internal static void RemoveRoot(GameObject g) { roots.Remove(g); assets.Remove(g); }

    internal static T Building<T>(Func<T> build) {
        bool was = building;
        building = true;
        try { return build(); } finally { building = was; }
    }

    /// <summary>Builds a prefab: an inactive hierarchy outside the scene that gets no messages.</summary>
    internal static GameObject BuildAsset(Func<GameObject> build) {
        buildingAsset = true;
        try { var g = Building(build); g.activeSelfValue = false; return g; } finally { buildingAsset = false; }
    }

    internal static void Activate(GameObject g) {
        if (building || !g.activeInHierarchy) return;
        foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) Awaken(mb);
        foreach (Transform child in g.transform) if (child.gameObject.activeSelf) Activate(child.gameObject);
    }

    internal static void Awaken(MonoBehaviour mb) {
        if (building || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
        if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
        if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable"); }
    }

    internal static void Deactivate(GameObject g) {
        if (building) return;
        foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) {
            if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
            StopCoroutines(mb, c => true);
        }
        foreach (Transform child in g.transform) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
    }

    internal static void Destroy(Object obj, float t) {
        if (obj) doomed.Add(new KeyValuePair<Object, double>(obj, now + t));
    }

    /// <summary>
    /// A Transform passed here is left alone with no message, where Unity refuses to destroy a
    /// Transform and logs an error.
    /// </summary>
    static void DestroyNow(Object obj) {
        if (!obj) return;
        if (obj is GameObject g) {
            if (g.activeInHierarchy) Deactivate(g);
            foreach (var o in Tree(g).ToList())
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToArray()) if (mb.awoken) Send(mb, "OnDestroy");
            if (g.transform.parent) g.transform.parent.children.Remove(g.transform); else RemoveRoot(g);
            foreach (var o in Tree(g).ToList()) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
        } else if (obj is Component c && !(c is Transform)) {
            if (c is MonoBehaviour mb) {
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }
    }

    /// <summary>Calls the method of that name, private ones too, as the engine sends its messages;
    /// an exception is logged, as the engine does, and the frame goes on.</summary>
    internal static void Send(MonoBehaviour mb, string name, object arg = null) {
        if (mb.destroyed) return;
        int count = arg == null ? 0 : 1;
        var key = (mb.GetType(), name, count);
        if (!methods.TryGetValue(key, out var method)) {
            for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            methods[key] = method;
        }
        if (method == null) return;
        try { method.Invoke(mb, count == 0 ? null : new[] { arg }); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    internal static void Rethrow(TargetInvocationException e) => ExceptionDispatchInfo.Capture(e.InnerException).Throw();

    internal static void Schedule(float delay, Action action, MonoBehaviour owner = null, string name = null) =>
        timers.Add(new Timer { due = now + delay, action = action, owner = owner, name = name });

    internal static void CancelTimers(MonoBehaviour owner, string name) =>
        timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (name == null || t.name == name));

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
        var co = new Coroutine { owner = owner };
        co.stack.Push(routine);
        coroutines.Add(co);
        Step(co);
        return co;
    }

    internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
        foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToList()) {
            co.done = true;
            coroutines.Remove(co);
        }
    }

    static void Step(Coroutine co) {
        while (!co.done) {
            var e = co.stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); }
            if (!more) {
                if (co.stack.Count > 0) co.stack.Pop();
                if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                continue;
            }
            if (e.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
            co.wait = e.Current;
            co.frame = Time.frameCount;
            co.since = now;
            return;
        }
    }

    static void Resume(bool endOfFrame) {
        foreach (var co in coroutines.ToList()) {
            if (co.done) continue;
            if (!co.owner) { coroutines.Remove(co); continue; }
            bool ready;
            switch (co.wait) {
                case WaitForEndOfFrame _: ready = endOfFrame; break;
                case WaitForSeconds w: ready = !endOfFrame && now >= co.since + w.seconds - 1e-6; break;
                case AsyncOperation op: ready = !endOfFrame && op.isDone; break;
                case Coroutine c: ready = !endOfFrame && c.done; break;
                default: ready = !endOfFrame && Time.frameCount > co.frame; break;
            }
            if (ready) Step(co);
        }
    }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal int frame;
    internal double since;
    internal bool done;
    internal bool Runs(IEnumerator routine) => stack.Contains(routine);
}

public sealed class WaitForSeconds : YieldInstruction {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public class AsyncOperation : YieldInstruction {
    public bool isDone { get; internal set; }
    /// <summary>
    /// Progress is only 0 or 1 here, while Unity's progress also reports values in between while
    /// the operation runs.
    /// </summary>
    public float progress => isDone ? 1 : 0;
}

public class ResourceRequest : AsyncOperation {
    public Object asset { get; internal set; }
}

public static class Time {
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float time { get; private set; }
    /// <summary>
    /// Game time stands in for real time, so it advances only as frames run, unlike Unity's
    /// wall-clock time since startup.
    /// </summary>
    public static float realtimeSinceStartup => time;
    public static int frameCount { get; private set; }
    internal static void Set(float delta, float t, int frame) { deltaTime = delta; time = t; frameCount = frame; }
}

/// <summary>Answers on a later frame from the prefabs the host registers by path.</summary>
public static class Resources {
    static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
    static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

    public static void Register(string path, Func<GameObject> build) => builders[path] = build;

    /// <summary>
    /// The type argument is not checked, so whatever the path's builder made comes back, where
    /// Unity gives only an asset of type T, or null.
    /// </summary>
    public static ResourceRequest LoadAsync<T>(string path) where T : Object {
        var request = new ResourceRequest();
        Player.Later(() => {
            if (!loaded.TryGetValue(path, out var asset) && builders.TryGetValue(path, out var build))
                loaded[path] = asset = Player.BuildAsset(build);
            request.asset = asset;
            request.isDone = true;
        });
        return request;
    }

    /// <summary>
    /// Frees nothing here; the operation only completes on the next frame.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() {
        var op = new AsyncOperation();
        Player.Later(() => op.isDone = true);
        return op;
    }

    internal static void Reset() { builders.Clear(); loaded.Clear(); }
}

/// <summary>Kept in a file whose path the host gives; read again by a fresh session.</summary>
public static class PlayerPrefs {
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    static string file;

    internal static void Load(string path) {
        file = path;
        ints.Clear();
        if (path != null && File.Exists(path))
            foreach (var line in File.ReadAllLines(path)) {
                int eq = line.LastIndexOf('=');
                if (eq > 0) ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
            }
    }

    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) => ints[key] = value;
    public static bool HasKey(string key) => ints.ContainsKey(key);
    public static void Save() {
        if (file != null) File.WriteAllLines(file, ints.Select(kv => kv.Key + "=" + kv.Value));
    }
}

public enum LogType { Error, Assert, Warning, Log, Exception }

public static class Debug {
    public static void Log(object message) => Application.Write(message?.ToString() ?? "Null", LogType.Log);
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    /// <summary>
    /// In LogWarning and LogError a null message prints as an empty string, where Unity prints
    /// "Null" as Log does.
    /// </summary>
    public static void LogWarning(object message) => Application.Write("" + message, LogType.Warning);
    public static void LogError(object message) => Application.Write("" + message, LogType.Error);
    public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    public static void LogException(Exception exception) =>
        Application.Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
}

public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    public static bool isEditor { get; set; }
    public static bool isMobilePlatform { get; set; }

    /// <summary>No browser: the address is recorded and printed for the host.</summary>
    public static void OpenURL(string url) {
        Player.OpenedUrls.Add(url);
        Player.Output.WriteLine("[OpenURL] " + url);
    }

    /// <summary>Recorded and printed, with PlayerPrefs saved as at the end of the application; never ends the process.</summary>
    public static void Quit() {
        PlayerPrefs.Save();
        Player.QuitRequested = true;
        Player.Output.WriteLine("[Quit]");
    }

    internal static void Write(string message, LogType type, string stackTrace = "") {
        Player.Output.WriteLine(type == LogType.Log ? message : type + ": " + message);
        logMessageReceived?.Invoke(message, stackTrace ?? "", type);
    }

    internal static void Reset() {
        logMessageReceived = null;
        isEditor = false;
        isMobilePlatform = false;
    }
}

public static class Screen {
    public static int sleepTimeout { get; set; }
}

public static class SleepTimeout {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
}

} // namespace UnityEngine

namespace UnityEngine.SceneManagement {

public static class SceneManager {
    /// <summary>Completes on a later frame.</summary>
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
        var op = new AsyncOperation();
        // An index with no registered builder throws KeyNotFoundException inside LoadScene during
        // that frame, where Unity logs an error instead.
        Player.Later(() => { Player.LoadScene(sceneBuildIndex); op.isDone = true; });
        return op;
    }
}

} // namespace UnityEngine.SceneManagement
