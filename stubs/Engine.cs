// Stand-in for the game engine's frame loop and globals (not the engine itself): EngineHost (the host's and the
// tests' hooks), Time, Input and KeyCode, Application, RuntimePlatform, SceneManager, Debug, Cursor, Screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour b, string method, float due, long seq)> invokes = new List<(MonoBehaviour, string, float, long)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool inFrame, cancelQuit, quitPending;
        static int building, dead;
        static long invokeSeq;
        static double fixedAccum;
        static string pendingScene, _dataPath, _persistentDataPath;
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        static HashSet<string> heldLastFrame = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string _inputString = "";
        static string[] _joystickNames = new string[0];

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static string loadedScene { get; private set; }
        public static float frameTime { get; set; } = 0.02f;
        public static bool quitRequested { get; private set; }

        // Destroys the loaded scene's objects and builds the named one (at the end of the frame when called in one).
        public static void LoadScene(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (inFrame) pendingScene = name; else DoLoad(name);
        }

        // The objects a build action makes get Awake and OnEnable once the whole scene is built, as the engine does.
        static void DoLoad(string name)
        {
            foreach (GameObject go in LiveObjects().ToArray())
                if (!go.destroyed && go.scene != null) DestroyGameObject(go);
            loadedScene = name;
            building++;
            try { scenes[name](); }
            catch (Exception e) { Debug.LogError(e); }
            finally { building--; }
            foreach (MonoBehaviour b in Behaviours()) RefreshOne(b);
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                // Game time moves each frame by frameTime (0.02 s unless set) times timeScale,
                // however long the frame really took; Unity measures the real time between frames
                // instead.
                Time.dt = frameTime * Time.timeScale;
                Time.t += Time.dt;
                down.Clear();
                foreach (string k in held) if (!heldLastFrame.Contains(k)) down.Add(k);
                heldLastFrame = new HashSet<string>(held);

                for (int pass = 0; pass < 16; pass++)
                {
                    bool any = false;
                    foreach (MonoBehaviour b in Behaviours())
                        if (!b.destroyed && b.isOn && !b.started) { b.started = any = true; Call(b, "Start"); }
                    if (!any) break;
                }
                fixedAccum += Time.dt;
                for (int n = 0; n < 10 && Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime * 0.999; n++)
                {
                    fixedAccum -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try { Phase("FixedUpdate"); } finally { Time.inFixed = false; }
                }
                if (fixedAccum >= Time.fixedDeltaTime) fixedAccum = 0;
                Phase("Update");
                Phase("LateUpdate");
                Phase("OnGUI");

                var due = invokes.Where(i => i.due <= Time.t).OrderBy(i => i.due).ThenBy(i => i.seq).ToList();
                invokes.RemoveAll(i => i.due <= Time.t);
                foreach (var i in due)
                    if (!i.b.destroyed && !Call(i.b, i.method))
                        Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.method + " couldn't be called.");

                for (int pass = 0; pass < 16; pass++)
                {
                    var now = destroys.Where(d => d.due <= Time.t).Select(d => d.obj).ToList();
                    if (now.Count == 0) break;
                    destroys.RemoveAll(d => d.due <= Time.t);
                    foreach (Object o in now) Object.DestroyImmediate(o);
                }
            }
            finally { inFrame = false; }
            if (quitPending) { quitPending = false; Quit(); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; DoLoad(s); }
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.destroyed && b.started && b.isOn) Call(b, message);
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !quitRequested; i++) Step(); }

        // Tests: destroys every object at once; keeps the registered scenes and the paths.
        public static void Reset()
        {
            inFrame = false; pendingScene = null; building = 0;
            foreach (GameObject go in LiveObjects().ToArray()) if (!go.destroyed) DestroyGameObject(go);
            objects.Clear(); behaviours.Clear(); destroys.Clear(); invokes.Clear(); dead = 0;
            loadedScene = null; quitRequested = cancelQuit = quitPending = false;
            Time.Reset(); fixedAccum = 0;
            frameTime = 0.02f;
            held.Clear(); down.Clear(); heldLastFrame.Clear(); axes.Clear();
            _inputString = ""; _joystickNames = new string[0];
            Cursor.visible = true;
            Random.InitState(0);
        }

        public static string dataPath { get => _dataPath ??= FindDataPath(); set => _dataPath = value; }
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath != null) return _persistentDataPath;
                string cfg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(cfg)) cfg = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                // One fixed folder under unity3d. Unity's Linux player puts the company and
                // product names from its player settings under unity3d instead.
                _persistentDataPath = Path.Combine(cfg, "unity3d", "game");
                try { Directory.CreateDirectory(_persistentDataPath); } catch (Exception) { }
                return _persistentDataPath;
            }
            set => _persistentDataPath = value;
        }
        /// <summary>
        /// Gives the Assets folder beside the nearest folder holding src, looking up from the
        /// working directory and then from the program's. That is the editor's kind of path,
        /// although isEditor says false; a Unity Linux player gives its own data folder next to the
        /// executable.
        /// </summary>
        static string FindDataPath()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src"))) return Path.Combine(d.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        public static void SetKey(string keyName, bool held) { KeyNames.Check(keyName); if (held) EngineHost.held.Add(keyName); else EngineHost.held.Remove(keyName); }
        public static void SetKey(KeyCode key, bool held) => SetKey(KeyNames.Name(key), held);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static string inputString { get => _inputString; set => _inputString = value ?? ""; }
        public static string[] joystickNames { get => _joystickNames; set => _joystickNames = value ?? new string[0]; }

        // ---- used by the stand-in's own classes ----
        internal static List<GameObject> LiveObjects()
        {
            if (dead > 0) { objects.RemoveAll(g => g.destroyed); dead = 0; }
            return objects;
        }
        static MonoBehaviour[] Behaviours()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToArray();
        }

        internal static void AddObject(GameObject go) { go.scene = loadedScene; objects.Add(go); }
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) { behaviours.Add(mb); RefreshOne(mb); }
        }
        internal static void AddClones(List<GameObject> made)
        {
            foreach (GameObject g in made)
            {
                objects.Add(g);
                foreach (Component c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (GameObject g in made)
                foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb) RefreshOne(mb);
        }

        // Calls Awake on a behaviour's first activation, then OnEnable or OnDisable when "active and enabled" changes.
        internal static void RefreshOne(MonoBehaviour b)
        {
            if (building > 0 || b.destroyed || b.go is null || b.go.destroying) return;
            if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool want = !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;
            if (want == b.isOn) return;
            b.isOn = want;
            Call(b, want ? "OnEnable" : "OnDisable");
        }
        internal static void Refresh(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            Collect(root, list);
            foreach (MonoBehaviour b in list) RefreshOne(b);
        }
        static void Collect(GameObject g, List<MonoBehaviour> list)
        {
            foreach (Component c in g.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform ch in g.tf.children) Collect(ch.go, list);
        }

        internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, Time.t + Math.Max(0f, t)));

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroying) return;
            var gos = new List<GameObject>();
            Subtree(go, gos);
            foreach (GameObject g in gos) g.destroying = true;
            foreach (GameObject g in gos)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
            foreach (GameObject g in gos)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            Transform p = go.tf.par;
            if (!(p is null)) { p.children.Remove(go.tf); go.tf.par = null; }
            foreach (GameObject g in gos)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                dead++;
            }
            invokes.RemoveAll(i => i.b.destroyed);
        }
        static void Subtree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform ch in g.tf.children) Subtree(ch.go, list);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
                if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                invokes.RemoveAll(i => ReferenceEquals(i.b, mb));
            }
            c.go?.components.Remove(c);
            c.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time) => invokes.Add((b, method, Time.t + time, invokeSeq++));
        internal static void CancelInvokes(MonoBehaviour b) => invokes.RemoveAll(i => ReferenceEquals(i.b, b));

        internal static void Quit()
        {
            if (inFrame) { quitPending = true; return; }
            cancelQuit = false;
            foreach (MonoBehaviour b in Behaviours()) if (!b.destroyed && b.go.activeInHierarchy) Call(b, "OnApplicationQuit");
            if (!cancelQuit) quitRequested = true;
        }
        internal static void CancelQuit() { cancelQuit = true; quitRequested = false; }

        // A message (no parameters) of the script's class or its bases, of any access; false when it has none.
        internal static bool Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name, 0);
            if (m == null) return false;
            Invoke(m, b, null);
            return true;
        }
        internal static bool Send(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Method(b.GetType(), name, 1);
            if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                Invoke(m, b, new[] { value });
            else if ((m = Method(b.GetType(), name, 0)) != null) Invoke(m, b, null);
            else return false;
            return true;
        }
        static void Invoke(MethodInfo m, MonoBehaviour b, object[] args)
        {
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogError(e); }
        }
        static MethodInfo Method(Type type, string name, int args)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
                return methods[(type, name, args)] = m;
            }
        }
    }

    public static class Time
    {
        internal static float t, dt, fixedDt = 0.02f, scale = 1f;
        internal static bool inFixed;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time => t;
        public static float deltaTime => inFixed ? fixedDt : dt;
        public static float fixedDeltaTime { get => fixedDt; set => fixedDt = value; }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        internal static void Reset() { t = dt = 0; fixedDt = 0.02f; scale = 1f; inFixed = false; frameCount = 0; clock.Restart(); }
    }

    public static class Input
    {
        public static bool GetKey(string name) => Held(EngineHost.held, KeyNames.Check(name));
        public static bool GetKey(KeyCode key) => Held(EngineHost.held, KeyNames.Name(key));
        public static bool GetKeyDown(string name) => Held(EngineHost.down, KeyNames.Check(name));
        public static bool GetKeyDown(KeyCode key) => Held(EngineHost.down, KeyNames.Name(key));
        // An axis that nothing has set reads 0.
        public static float GetAxis(string axisName) => EngineHost.axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// GetAxis and GetAxisRaw both give the value last set. In Unity, GetAxis smooths by the
        /// Input Manager's sensitivity and gravity and GetAxisRaw does not, and reading an axis the
        /// Input Manager lacks throws an ArgumentException rather than giving 0.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        /// <summary>
        /// Keeps whatever the host last set, frame after frame; Unity's inputString holds only the
        /// characters typed during the current frame.
        /// </summary>
        public static string inputString => EngineHost.inputString;
        public static string[] GetJoystickNames() => (string[])EngineHost.joystickNames.Clone();

        // "joystick button N" is button N of any joystick.
        static bool Held(HashSet<string> set, string name)
        {
            if (name == null) return false;
            if (set.Contains(name)) return true;
            if (!name.StartsWith("joystick button ")) return false;
            string tail = name.Substring("joystick".Length);
            for (int j = 1; j <= 8; j++) if (set.Contains("joystick " + j + tail)) return true;
            return false;
        }
    }

    // The engine's key names, e.g. Space "space", LeftShift "left shift", Alpha1 "1", Keypad0 "[0]", Mouse0 "mouse 0".
    static class KeyNames
    {
        static readonly Dictionary<KeyCode, string> names = new Dictionary<KeyCode, string>();
        static readonly Dictionary<string, KeyCode> codes = new Dictionary<string, KeyCode>();

        static KeyNames()
        {
            string[] special = {
                "Backspace backspace", "Tab tab", "Clear clear", "Return return", "Pause pause", "Escape escape", "Space space",
                "Exclaim !", "DoubleQuote \"", "Hash #", "Dollar $", "Ampersand &", "Quote '", "LeftParen (", "RightParen )",
                "Asterisk *", "Plus +", "Comma ,", "Minus -", "Period .", "Slash /", "Colon :", "Semicolon ;", "Less <",
                "Equals =", "Greater >", "Question ?", "At @", "LeftBracket [", "Backslash \\", "RightBracket ]", "Caret ^",
                "Underscore _", "BackQuote `", "Delete delete", "KeypadPeriod [.]", "KeypadDivide [/]", "KeypadMultiply [*]",
                "KeypadMinus [-]", "KeypadPlus [+]", "KeypadEnter enter", "KeypadEquals [equals]", "UpArrow up", "DownArrow down",
                "RightArrow right", "LeftArrow left", "Insert insert", "Home home", "End end", "PageUp page up",
                "PageDown page down", "Numlock numlock", "CapsLock caps lock", "ScrollLock scroll lock", "RightShift right shift",
                "LeftShift left shift", "RightControl right ctrl", "LeftControl left ctrl", "RightAlt right alt",
                "LeftAlt left alt", "RightCommand right cmd", "LeftCommand left cmd", "AltGr alt gr", "Help help",
                "Print print screen", "SysReq sys req", "Break break", "Menu menu" };
            foreach (string s in special) { int i = s.IndexOf(' '); Add(Enum.Parse<KeyCode>(s.Substring(0, i)), s.Substring(i + 1)); }
            for (int i = 0; i < 26; i++) Add(KeyCode.A + i, ((char)('a' + i)).ToString());
            for (int i = 0; i < 10; i++) { Add(KeyCode.Alpha0 + i, i.ToString()); Add(KeyCode.Keypad0 + i, "[" + i + "]"); }
            for (int i = 0; i < 15; i++) Add(KeyCode.F1 + i, "f" + (i + 1));
            for (int i = 0; i < 7; i++) Add(KeyCode.Mouse0 + i, "mouse " + i);
            for (int b = 0; b < 20; b++)
            {
                Add(KeyCode.JoystickButton0 + b, "joystick button " + b);
                for (int j = 1; j <= 8; j++) Add(KeyCode.Joystick1Button0 + (j - 1) * 20 + b, "joystick " + j + " button " + b);
            }
        }
        static void Add(KeyCode k, string name) { names[k] = name; codes[name] = k; }

        internal static string Name(KeyCode key) => names.TryGetValue(key, out string n) ? n : null;
        internal static string Check(string name)
        {
            if (name == null || !codes.ContainsKey(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return name;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote, Hash, Dollar, Ampersand = 38, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand, LeftCommand, AltGr = 313, Help = 315, Print, SysReq, Break, Menu,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19,
        Joystick2Button0 = 370, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5, Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9, Joystick2Button10, Joystick2Button11, Joystick2Button12, Joystick2Button13, Joystick2Button14, Joystick2Button15, Joystick2Button16, Joystick2Button17, Joystick2Button18, Joystick2Button19,
        Joystick3Button0 = 390, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5, Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9, Joystick3Button10, Joystick3Button11, Joystick3Button12, Joystick3Button13, Joystick3Button14, Joystick3Button15, Joystick3Button16, Joystick3Button17, Joystick3Button18, Joystick3Button19,
        Joystick4Button0 = 410, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5, Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9, Joystick4Button10, Joystick4Button11, Joystick4Button12, Joystick4Button13, Joystick4Button14, Joystick4Button15, Joystick4Button16, Joystick4Button17, Joystick4Button18, Joystick4Button19,
        Joystick5Button0 = 430, Joystick5Button1, Joystick5Button2, Joystick5Button3, Joystick5Button4, Joystick5Button5, Joystick5Button6, Joystick5Button7, Joystick5Button8, Joystick5Button9, Joystick5Button10, Joystick5Button11, Joystick5Button12, Joystick5Button13, Joystick5Button14, Joystick5Button15, Joystick5Button16, Joystick5Button17, Joystick5Button18, Joystick5Button19,
        Joystick6Button0 = 450, Joystick6Button1, Joystick6Button2, Joystick6Button3, Joystick6Button4, Joystick6Button5, Joystick6Button6, Joystick6Button7, Joystick6Button8, Joystick6Button9, Joystick6Button10, Joystick6Button11, Joystick6Button12, Joystick6Button13, Joystick6Button14, Joystick6Button15, Joystick6Button16, Joystick6Button17, Joystick6Button18, Joystick6Button19,
        Joystick7Button0 = 470, Joystick7Button1, Joystick7Button2, Joystick7Button3, Joystick7Button4, Joystick7Button5, Joystick7Button6, Joystick7Button7, Joystick7Button8, Joystick7Button9, Joystick7Button10, Joystick7Button11, Joystick7Button12, Joystick7Button13, Joystick7Button14, Joystick7Button15, Joystick7Button16, Joystick7Button17, Joystick7Button18, Joystick7Button19,
        Joystick8Button0 = 490, Joystick8Button1, Joystick8Button2, Joystick8Button3, Joystick8Button4, Joystick8Button5, Joystick8Button6, Joystick8Button7, Joystick8Button8, Joystick8Button9, Joystick8Button10, Joystick8Button11, Joystick8Button12, Joystick8Button13, Joystick8Button14, Joystick8Button15, Joystick8Button16, Joystick8Button17, Joystick8Button18, Joystick8Button19
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it; Unity reports the platform it is actually
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false here; Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static string dataPath => EngineHost.dataPath;
        public static string persistentDataPath => EngineHost.persistentDataPath;
        // At the end of the frame (at once outside one) sends OnApplicationQuit to the scripts; the quit stands
        // (EngineHost.quitRequested) unless one calls CancelQuit.
        public static void Quit() => EngineHost.Quit();
        public static void CancelQuit() => EngineHost.CancelQuit();
        public static void LoadLevel(string name) => EngineHost.LoadScene(name);
    }

    public static class Debug
    {
        /// <summary>
        /// Both print one line to standard output, errors prefixed with "Error: "; Unity records
        /// them as console entries of their type, with a stack trace.
        /// </summary>
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
        /// <summary>
        /// Draws nothing here, so the debug lines that callers draw leave no trace; in Unity the
        /// line shows in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        /// <summary>
        /// Does nothing here; Unity's Debug.Break pauses the editor.
        /// </summary>
        public static void Break() { }
        static string Text(object m) => m is null ? "Null" : m.ToString();
    }

    /// <summary>
    /// Only stores the flag; in Unity it shows or hides the system pointer.
    /// </summary>
    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720; Unity gives the current window or screen resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}
