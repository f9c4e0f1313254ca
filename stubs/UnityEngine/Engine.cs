// Stand-in for the Unity engine: the frame loop, time, input and the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene as the Unity player does, one physics step a frame: Start of new
    /// components, FixedUpdate, physics, Update, coroutines, OnGUI, audio, then destroys.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// These lists hold the whole scene, and Step walks them in creation order with a fixed
        /// 0.02 s per frame and exactly one FixedUpdate; Unity's player instead ties deltaTime to
        /// real time and may run zero or several FixedUpdates in a frame.
        /// </summary>
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static long s_nextOrder;
        internal static long s_frame;

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            go.order = s_nextOrder++;
            s_objects.Add(go);
        }

        /// <summary>The live scene objects in the order they were made, active ones only.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            return s_objects.Where(g => !g.destroyed && g.activeInHierarchy);
        }

        public static void Step()
        {
            Input.BeginFrame();
            ForEachScript(mb => { });
            ForEachScript(mb => Send(mb, "FixedUpdate"));
            Physics2D.Step(Time.fixedDeltaTime);
            ForEachScript(mb => Send(mb, "Update"));
            ForEachScript(RunCoroutines);
            ForEachScript(mb => Send(mb, "OnGUI"));
            foreach (GameObject go in LiveObjects().ToList())
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                    source.Tick(Time.deltaTime);
            FlushDestroys();
            s_frame++;
        }

        /// <summary>OnApplicationQuit goes to every script.</summary>
        public static void Quit()
        {
            foreach (GameObject go in s_objects.ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    Send(mb, "OnApplicationQuit");
        }

        /// <summary>Enabled scripts of active objects, each started before its first callback.</summary>
        static void ForEachScript(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in s_objects.ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.destroyed || !go.activeInHierarchy || !mb.enabled) continue;
                    if (!mb.started)
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                    action(mb);
                }
        }

        internal static void Send(Component target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!s_methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                s_methods[(type, method)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void RunCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines.ToList())
            {
                if (c.done || c.lastFrame == s_frame) continue;
                object wait = c.waitingFor;
                bool ready = wait is WaitForSeconds ? Time.time + 1e-4 >= c.resumeAt
                           : wait is Coroutine ? ((Coroutine)wait).done
                           : true;
                if (ready) Advance(c);
            }
            mb.coroutines.RemoveAll(c => c.done);
        }

        internal static void Advance(Coroutine c)
        {
            c.lastFrame = s_frame;
            try
            {
                if (c.done || !c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                c.waitingFor = c.routine.Current;
                if (c.waitingFor is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)c.waitingFor).seconds;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
        }

        static void FlushDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                List<Object> batch = s_toDestroy.ToList();
                s_toDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject) DestroyTree((GameObject)o);
                    else if (o is Component)
                    {
                        Component c = (Component)o;
                        if (c is MonoBehaviour) Send(c, "OnDestroy");
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                    if (go.inScene) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            s_objects.Remove(go);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        /// <summary>
        /// Time moves only with Step, so frame 50 reads 1.00 s whatever real time has passed,
        /// unlike Unity.
        /// </summary>
        public static float time { get { return (float)(Engine.s_frame * 0.02); } }
        public static float fixedTime { get { return time; } }
    }

    public enum KeyCode
    {
        None, B, C, L, M, N, P, R, V, X, Z, Comma, Equals, Minus,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPlus, KeypadMinus
    }

    /// <summary>Set by the host: axes, mouse buttons and position, and keys down for one frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly bool[] s_buttons = new bool[3];
        static HashSet<string> s_pendingKeys = new HashSet<string>();
        static HashSet<string> s_keysDown = new HashSet<string>();

        /// <summary>
        /// This stub lets the host set mousePosition; in Unity the property is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Returns the set value at once, with none of the smoothing Unity's input manager can
        /// apply to keyboard axes.
        /// </summary>
        public static float GetAxis(string name) { return s_axes.TryGetValue(name, out float v) ? v : 0; }
        public static bool GetMouseButton(int button) { return s_buttons[button]; }
        public static bool GetKeyDown(string name) { return s_keysDown.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }

        public static void SetAxis(string name, float value) { s_axes[name] = value; }
        public static void SetMouseButton(int button, bool down) { s_buttons[button] = down; }
        /// <summary>The key is down on the next frame only.</summary>
        public static void PressKey(string name) { s_pendingKeys.Add(name); }

        internal static void BeginFrame()
        {
            s_keysDown = s_pendingKeys;
            s_pendingKeys = new HashSet<string>();
        }

        static string KeyName(KeyCode key)
        {
            string s = key.ToString();
            if (s.StartsWith("Keypad"))
            {
                string rest = s.Substring(6);
                return "[" + (rest == "Plus" ? "+" : rest == "Minus" ? "-" : rest) + "]";
            }
            switch (key)
            {
                case KeyCode.Comma: return ",";
                case KeyCode.Equals: return "=";
                case KeyCode.Minus: return "-";
                default: return s.ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e)
        {
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + where);
        }
    }
}
