// Stand-in for the Unity engine: the frame loop, messages, coroutines and scene loading behind the
// scripts, and the small static services they call (Time, Application, Input, Debug, PlayerPrefs...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string pendingScene;
        internal static bool quit;
        internal static int frameCount;

        static bool building;
        static readonly List<Component> built = new List<Component>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedClock;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public float resumeAt;
            public int steppedFrame;
            public bool done;
        }

        internal static void Print(string line) { Console.WriteLine(line); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a Unity message if the script declares it; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            object[] given = new object[m.GetParameters().Length];
            Array.Copy(args, given, Math.Min(args.Length, given.Length));
            try
            {
                object result = m.Invoke(mb, given);
                if (result is IEnumerator)
                {
                    StartRoutine(mb, (IEnumerator)result, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Print("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException.Message);
            }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed && go.activeInHierarchy)
                {
                    Send(mb, name, arg);
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed)
            {
                Send(mb, "OnEnable");
            }
        }

        /// <summary>A scene builder's objects wake only after the builder has set their fields.</summary>
        internal static void Added(Component c)
        {
            if (building)
            {
                built.Add(c);
            }
            else if (c is MonoBehaviour)
            {
                Wake((MonoBehaviour)c);
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.Children)
            {
                if (child.gameObject.activeSelf)
                {
                    Subtree(child.gameObject, into);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || building)
                    {
                        continue;
                    }
                    if (nowActive)
                    {
                        Wake(mb);
                    }
                    else if (mb.awoken && mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                }
            }
        }

        /// <summary>
        /// Destroys at once, running OnDisable and OnDestroy now and removing the object from the
        /// lists, unlike Unity's Object.Destroy, which waits until the end of the current frame.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                EndComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.Children.ToArray())
            {
                Destroy(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                EndComponent(c, active);
            }
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        static void EndComponent(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                if (active && mb.enabled)
                {
                    Send(mb, "OnDisable");
                }
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Copies a game object with its children, components and their serialised fields.</summary>
        internal static GameObject Copy(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> added = new List<Component>();
            GameObject copy = CopyTree(source, map, added);
            foreach (Component c in added)
            {
                foreach (FieldInfo f in SerialisedFields(c.GetType()))
                {
                    Object value = f.GetValue(c) as Object;
                    if (value != null && map.ContainsKey(value))
                    {
                        f.SetValue(c, map[value]);
                    }
                }
            }
            foreach (Component c in added)
            {
                Added(c);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<Component> added)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            if (source.transform is RectTransform)
            {
                copy.MakeRectTransform();
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                foreach (FieldInfo f in SerialisedFields(c.GetType()))
                {
                    // Array fields are copied by reference, so the copy shares the source's array,
                    // unlike Unity's Instantiate, which gives the copy its own array.
                    f.SetValue(n, f.GetValue(c));
                }
                copy.components.Add(n);
                map[c] = n;
                added.Add(n);
            }
            foreach (Transform child in source.transform.Children)
            {
                CopyTree(child.gameObject, map, added).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>What Unity would serialise: public fields of plain, struct, object or array type, and enabled.</summary>
        static IEnumerable<FieldInfo> SerialisedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    bool plain = ft.IsValueType || ft == typeof(string) || ft.IsArray || typeof(Object).IsAssignableFrom(ft);
                    // Private fields marked SerializeField and List fields are not copied here,
                    // though Unity serialises both.
                    if ((f.IsPublic && plain && !f.IsInitOnly) || (t == typeof(Behaviour) && ft == typeof(bool)))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.body = body;
            r.name = name;
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines)
            {
                if (r.owner == owner && r.name == name)
                {
                    r.done = true;
                }
            }
        }

        static void Step(Routine r)
        {
            r.steppedFrame = frameCount;
            try
            {
                if (!r.body.MoveNext())
                {
                    r.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Print("Exception in coroutine of " + r.owner.GetType().Name + ": " + e.Message);
                r.done = true;
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            // WaitForSeconds is the only yield value that delays. Anything else resumes next
            // frame, including a yielded Coroutine, which carries nothing here. Unity instead
            // waits for a yielded nested coroutine to finish.
            r.resumeAt = wait == null ? -1f : Time.time + wait.seconds;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.steppedFrame != frameCount && (r.resumeAt < 0 || Time.time >= r.resumeAt - 1e-4f))
                {
                    Step(r);
                }
            }
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void Call(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled && (mb.started || !startedOnly))
                {
                    Send(mb, message);
                }
            }
        }

        internal static void Load(string name)
        {
            pendingScene = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Print("Scene " + name + " is not registered");
                Application.isLoadingLevel = false;
                return;
            }
            // Each scene starts its fixed steps afresh, so what it does does not hang on earlier scenes.
            fixedClock = 0f;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    Destroy(go);
                }
            }
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            Application.loadedLevelName = name;
            Print("Scene: " + name);
            List<Component> wake = new List<Component>(built);
            built.Clear();
            foreach (Component c in wake)
            {
                if (c is MonoBehaviour)
                {
                    Wake((MonoBehaviour)c);
                }
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled)
                {
                    // Passes the scene's place in the order given to EngineHost.RegisterScene,
                    // where Unity passes its index in the build settings.
                    Send(mb, "OnLevelWasLoaded", sceneOrder.IndexOf(name));
                }
            }
            Application.isLoadingLevel = false;
        }

        /// <summary>Pending load, Start, fixed steps with physics, Update, coroutines.</summary>
        internal static void Frame()
        {
            frameCount++;
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            fixedClock += Time.deltaTime;
            while (fixedClock >= Physics2D.step - 1e-5f)
            {
                fixedClock -= Physics2D.step;
                Call("FixedUpdate", true);
                Physics2D.Simulate();
            }
            Time.time += Time.deltaTime;
            Call("Update", true);
            RunRoutines();
            Input.down.Clear();
            Input.up.Clear();
        }
    }

    /// <summary>
    /// Host calls, not Unity's API: what the engine's player does around the scripts. Used by
    /// example/ and by tests.
    /// </summary>
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
            if (!Engine.sceneOrder.Contains(name))
            {
                Engine.sceneOrder.Add(name);
            }
        }

        /// <summary>Loads a scene now; its scripts start in the next frame.</summary>
        public static void LoadScene(string name)
        {
            Engine.quit = false;
            Engine.Load(name);
        }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.unscaledDeltaTime);
            for (int i = 0; i < frames && !Engine.quit; i++)
            {
                Engine.Frame();
            }
        }

        public static void Press(KeyCode key) { Input.down.Add(key); }
        public static void Release(KeyCode key) { Input.up.Add(key); }

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool HasQuit { get { return Engine.quit; } }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame counts as exactly a sixtieth of a second, unlike Unity, which measures the
        /// real time between frames.
        /// </summary>
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer, WindowsEditor, WindowsPlayer, Android
    }

    public static class Application
    {
        /// <summary>What the game runs on; the host or a test may set it.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
            isLoadingLevel = true;
        }

        /// <summary>
        /// Only prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("Open URL: " + url); }

        /// <summary>
        /// Only sets the flag that ends EngineHost.Run and that HasQuit reports; frames still run
        /// if called by hand, whereas Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("Application quit");
            Engine.quit = true;
        }
    }

    public enum KeyCode
    {
        Escape, LeftArrow, RightArrow
    }

    public static class Input
    {
        /// <summary>
        /// Keys come only from EngineHost.Press and Release and are cleared at the end of each
        /// frame, not read from a keyboard as in Unity.
        /// </summary>
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("Log: " + message); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        /// <summary>
        /// These draw calls do nothing here; Unity draws the lines in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the gizmo line in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// Keeps its values in a plain text file, one key=value a line, so progress survives a restart.
    /// The file is PlayerPrefs.txt in the working folder, or the path in UNITY_PLAYERPREFS.
    /// </summary>
    public static class PlayerPrefs
    {
        static string loadedPath;
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        static string Path
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        static Dictionary<string, int> Values()
        {
            if (loadedPath != Path)
            {
                loadedPath = Path;
                values.Clear();
                if (File.Exists(loadedPath))
                {
                    foreach (string line in File.ReadAllLines(loadedPath))
                    {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0)
                        {
                            values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                    }
                }
            }
            return values;
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static int GetInt(string key)
        {
            int v;
            return Values().TryGetValue(key, out v) ? v : 0;
        }

        /// <summary>
        /// Writes the whole file on every call, where Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in values)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(loadedPath, lines);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 screen whatever the window, where Unity reports the real size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's own id.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
