// Stand-in for the game engine (UnityEngine): the frame loop and scenes, driven by the host program
// or a test. Each frame: Start, FixedUpdate and physics in fixed steps, Update, coroutines,
// LateUpdate, OnGUI, then what was destroyed goes and a requested scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(Rect rect, string text)> guiTexts = new List<(Rect, string)>();
        static readonly List<Event> frameEvents = new List<Event>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        static float fixedTime;

        internal static int LoadedScene { get; private set; } = -1;
        internal static int PendingScene { get; private set; } = -1;
        internal static int SceneCount { get { return scenes.Count; } }
        internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : string.Empty; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Told the index and name of each scene as it loads.</summary>
        public static event Action<int, string> SceneLoaded;

        /// <summary>Adds a scene at the next index; build makes its objects.</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered"); return; }
            PendingScene = index;
        }

        /// <summary>Replaces the scene now: what is not kept by DontDestroyOnLoad or HideFlags.DontSave goes, the scene is built,
        /// and every script is sent OnLevelWasLoaded.</summary>
        public static void LoadScene(int index)
        {
            PendingScene = -1;
            foreach (GameObject go in AllGameObjects())
                if (go.transform.parent == null && !go.keepOnLoad && (go.hideFlags & HideFlags.DontSave) == 0) DestroyNow(go);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            LoadedScene = index;
            Time.levelLoadTime = Time.scaledTime;
            guiTexts.Clear();
            if (SceneLoaded != null) SceneLoaded(index, scenes[index].name);
            Build(scenes[index].build);
            foreach (MonoBehaviour mb in LiveBehaviours(false)) Send(mb, "OnLevelWasLoaded", index);
        }

        /// <summary>The awake scripts on active objects (enabled ones only, or all).</summary>
        static List<MonoBehaviour> LiveBehaviours(bool enabledOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && !c.destroyed && awoken.Contains(c) && (!enabledOnly || ((Behaviour)c).enabled)) list.Add((MonoBehaviour)c);
            return list;
        }

        /// <summary>Sends the message to the live scripts that have had their Start: one made or enabled during
        /// the frame gets its Start, and then its updates, from the next frame on.</summary>
        static void Each(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours(true))
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && started.Contains(mb) && Has(mb, message)) Send(mb, message);
        }

        /// <summary>Runs one frame of the fixed frame time.</summary>
        public static void Frame()
        {
            TouchScreenKeyboard.Take(Input.typed);
            Time.scaledTime += Time.deltaTime;
            StartNew();
            fixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Each("Update");
            ResumeCoroutines(LiveBehaviours(false));
            Each("LateUpdate");
            SendVisibility();
            StartNew();
            RunGUI();
            DestroyDue();
            if (PendingScene >= 0) LoadScene(PendingScene);
            Input.pressed.Clear(); Input.released.Clear(); Input.typed = string.Empty; Input.mouseDelta = Vector3.zero;
            for (int i = 0; i < 3; i++) { Input.mousePressed[i] = false; Input.mouseReleased[i] = false; }
            frameEvents.Clear();
        }

        /// <summary>Start, once, for the scripts that have not had it (also those made during the frame, before their OnGUI).</summary>
        static void StartNew()
        {
            foreach (MonoBehaviour mb in LiveBehaviours(true))
                if (started.Add(mb) && !mb.destroyed) Send(mb, "Start");
        }

        static void SendVisibility()
        {
            foreach (GameObject go in AllGameObjects())
                foreach (Renderer r in go.GetComponents<Renderer>())
                {
                    bool now = r.isVisible;
                    if (now == visible.Contains(r)) continue;
                    if (now) visible.Add(r); else visible.Remove(r);
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        if (awoken.Contains(mb) && go.activeInHierarchy) Send(mb, now ? "OnBecameVisible" : "OnBecameInvisible");
                }
            visible.RemoveWhere(r => r.destroyed);
        }

        /// <summary>OnGUI once for each input event of the frame, then once to repaint, when the texts are recorded.</summary>
        static void RunGUI()
        {
            List<Event> events = new List<Event>(frameEvents) { new Event() };
            foreach (Event e in events)
            {
                Event.current = e;
                if (e.type == EventType.Repaint) guiTexts.Clear();
                GUILayout.nextY = 0;
                GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
                Each("OnGUI");
            }
        }

        internal static void RecordText(Rect rect, string text)
        {
            if (Event.current.type == EventType.Repaint) guiTexts.Add((rect, text));
        }

        /// <summary>The texts a player would see: the GUI's, top to bottom, then the visible text meshes'.</summary>
        public static List<string> VisibleTexts()
        {
            List<string> texts = guiTexts.OrderBy(t => t.rect.y).ThenBy(t => t.rect.x).Select(t => t.text).ToList();
            foreach (GameObject go in AllGameObjects())
            {
                TextMesh tm = go.GetComponent<TextMesh>();
                Renderer r = go.GetComponent<Renderer>();
                if (tm != null && go.activeInHierarchy && (r == null || r.enabled) && !string.IsNullOrEmpty(tm.text)) texts.Add(tm.text);
            }
            return texts;
        }

        /// <summary>Takes an object tree out of the scene, as a prefab or asset that is only copied by Instantiate.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                gameObjects.Remove(t.gameObject);
                if (building != null) building.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return go;
        }

        // ---- input, fed before a frame ----

        /// <summary>Backspace and Return also type '\b' and '\n', as the engine's inputString has them.</summary>
        public static void KeyDown(KeyCode key)
        {
            Input.held.Add(key); Input.pressed.Add(key);
            if (key == KeyCode.Backspace) Input.typed += "\b";
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) Input.typed += "\n";
            frameEvents.Add(new Event { type = EventType.KeyDown, keyCode = key });
        }
        public static void KeyUp(KeyCode key)
        {
            Input.held.Remove(key); Input.released.Add(key);
            frameEvents.Add(new Event { type = EventType.KeyUp, keyCode = key });
        }
        public static void Type(string text)
        {
            Input.typed += text;
            foreach (char ch in text) frameEvents.Add(new Event { type = EventType.KeyDown, character = ch });
        }
        /// <summary>x and y in screen pixels from the top left, as a player points.</summary>
        public static void MouseMove(float x, float y)
        {
            Vector3 now = new Vector3(x, Screen.height - y, 0);
            Input.mouseDelta += now - Input.mousePos;
            Input.mousePos = now;
        }
        public static void MouseDown(int button)
        {
            Input.mouseHeld[button] = true; Input.mousePressed[button] = true;
            frameEvents.Add(new Event { type = EventType.MouseDown, button = button, mousePosition = GuiMouse() });
        }
        public static void MouseUp(int button)
        {
            Input.mouseHeld[button] = false; Input.mouseReleased[button] = true;
            frameEvents.Add(new Event { type = EventType.MouseUp, button = button, mousePosition = GuiMouse() });
        }
        static Vector2 GuiMouse() { return new Vector2(Input.mousePos.x, Screen.height - Input.mousePos.y); }

        /// <summary>Ends the run as the engine does on quit: OnApplicationPause(true) and OnApplicationQuit, then every object goes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours(false)) Send(mb, "OnApplicationPause", true);
            foreach (MonoBehaviour mb in LiveBehaviours(false)) Send(mb, "OnApplicationQuit");
            Reset();
        }

        /// <summary>Destroys every object and forgets the scenes: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllGameObjects()) if (go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear(); awoken.Clear(); started.Clear(); destroyQueue.Clear(); scenes.Clear(); visible.Clear(); guiTexts.Clear(); frameEvents.Clear();
            Input.held.Clear();
            LoadedScene = -1; PendingScene = -1; QuitRequested = false; SceneLoaded = null;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
        }
    }
}
