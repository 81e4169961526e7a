// Part of the stand-in for the Unity engine: the host API that loads scenes and runs frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float DefaultDeltaTime = 1f / 30f;
        const double Epsilon = 1e-6;

        public static float DeltaTime = DefaultDeltaTime;

        internal static double time;
        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingLevel;

        class Invocation { public double due; public MonoBehaviour target; public string method; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();

        internal static List<GUICall> gui = new List<GUICall>();
        static bool clickAvailable;

        internal static Vector3 mousePosition;
        internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool QuitRequested { get; internal set; }
        public static int ErrorCount { get; private set; }
        public static List<GUICall> LastGUI { get { return gui; } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        internal static bool HasScene(string name) { return scenes.ContainsKey(name); }

        // Destroys every object (prefabs too) and builds the scene registered under that name.
        public static void LoadScene(string name)
        {
            // Unity keeps prefabs, which are assets, through a scene load; here they are destroyed
            // with everything else and are gone after it.
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as " + name);
            DestroyAll();
            build();
        }

        static void DestroyAll()
        {
            foreach (GameObject g in objects.ToArray()) DestroyGameObject(g);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingLevel = null;
        }

        public static GameObject MakePrefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        public static List<GameObject> SceneObjects()
        {
            return objects.FindAll(g => !g.destroyed && g.InScene);
        }

        public static void Reset()
        {
            DestroyAll();
            time = 0;
            frameCount = 0;
            DeltaTime = DefaultDeltaTime;
            mousePosition = Vector3.zero;
            Array.Clear(mouseHeld);
            ClearInputEdges();
            gui = new List<GUICall>();
            GUI.color = Color.white;
            GUI.contentColor = Color.white;
            QuitRequested = false;
            ErrorCount = 0;
            QualitySettings.Reset();
            Screen.SetResolution(1024, 768, false);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / DeltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        // Mouse to that GUI point (origin top left), a button down for one frame and up the next.
        public static void Click(float guiX, float guiY, int button = 0)
        {
            mousePosition = new Vector3(guiX, Screen.height - guiY, 0f);
            mouseHeld[button] = mouseDown[button] = true;
            Step();
            mouseHeld[button] = false;
            mouseUp[button] = true;
            Step();
        }

        // The key down for one frame, then the frame that shows what it did.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            Step();
            Step();
        }

        static void ClearInputEdges()
        {
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
            keysDown.Clear();
        }

        /// <summary>
        /// Each frame calls only Start, Update and OnGUI, one pass of each; FixedUpdate and
        /// LateUpdate are never called by this stub, while Unity calls both every frame.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            time += DeltaTime;

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !b.enabled || !Live(b)) continue;
                b.started = true;
                Call(b, "Start");
            }

            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.enabled && Live(b)) Call(b, "Update");
            }

            RunInvokes();

            gui = new List<GUICall>();
            int pressed = Array.IndexOf(mouseDown, true);
            clickAvailable = pressed >= 0;
            Event.current.button = Math.Max(pressed, 0);
            count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started || !b.enabled || !Live(b)) continue;
                GUI.color = Color.white;
                GUI.contentColor = Color.white;
                Call(b, "OnGUI");
            }
            clickAvailable = false;

            RunDestroys();

            if (pendingLevel != null) LoadScene(pendingLevel);

            ClearInputEdges();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.go.activeInHierarchy && b.go.InScene; }

        // The first button of the pass whose rect holds the point of this frame's press gets the click.
        internal static bool TakeClick(Rect rect)
        {
            if (!clickAvailable || !rect.Contains(new Vector2(mousePosition.x, Screen.height - mousePosition.y))) return false;
            clickAvailable = false;
            return true;
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // A method without parameters, private ones too, looked up through the base types.
        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
                methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (!byName.TryGetValue(name, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                byName[name] = m;
            }
            return m;
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                ErrorCount++;
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { due = time + delay, target = target, method = method });
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= time + Epsilon);
            invokes.RemoveAll(due.Contains);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                if (i.target.destroyed) continue;
                if (FindMethod(i.target.GetType(), i.method) == null)
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else
                    Call(i.target, i.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<double, Object>(time + delay, obj));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<double, Object>> due = destroys.FindAll(d => d.Key <= time + Epsilon);
            destroys.RemoveAll(d => d.Key <= time + Epsilon);
            foreach (KeyValuePair<double, Object> d in due)
            {
                // A Transform passed on its own is silently skipped here, while Unity refuses to
                // destroy a Transform and logs an error.
                if (d.Value is GameObject g) DestroyGameObject(g);
                else if (d.Value is Component c && !(c is Transform)) { c.destroyed = true; c.go.components.Remove(c); }
                else if (!(d.Value is Component)) d.Value.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToArray()) DestroyGameObject(child.go);
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            if (g.transform.parentTransform is not null) g.transform.parentTransform.children.Remove(g.transform);
        }

        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        // AddComponent("Name"): the component type of that name in any loaded assembly.
        internal static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) return typesByName[name] = t;
            }
            return null;
        }

        internal static Component CreateComponent(GameObject g, Type type)
        {
            // The new component gets only its constructor and serialized defaults; no Awake or
            // OnEnable ever runs, whereas Unity calls Awake as soon as a script on an active
            // object is added or instantiated.
            Component c = (Component)Activator.CreateInstance(type, nonPublic: true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.FillSerializedDefaults();
                behaviours.Add(b);
            }
            return c;
        }

        // Instantiate: copies the hierarchy below the original's game object with all its components.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c) ((Component)pair.Value).CopyFrom(c, map);
            foreach (AudioSource a in copy.GetComponentsInChildren<AudioSource>())
                if (a.enabled && a.clip != null && a.playOnAwake) a.Play();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag };
            g.SetActive(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = CreateComponent(g, c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.go, map);
                childCopy.transform.parentTransform = g.transform;
                g.transform.children.Add(childCopy.transform);
            }
            return g;
        }
    }
}
