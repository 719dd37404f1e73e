// Stand-in for the Unity engine's player loop: the host (example program, tests) drives frames, input and scenes here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int building, depth, gameCode;
        internal static string dataPath, resourcesFolder;
        static int? pendingScene;
        static bool inFrame;
        static Exception error;

        // Where Application.Quit and Application.OpenURL are reported.
        public static Action<string> Output;
        // Where Debug.Log writes; nothing by default, so the game's logs don't mix with the host's output.
        public static TextWriter Log;

        static EngineHost() => Reset();

        public static void Reset()
        {
            int saved = depth;
            depth++;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            depth = saved;
            objects.Clear();
            destroyQueue.Clear();
            assets.Clear();
            scenes.Clear();
            pendingScene = null;
            error = null;
            building = 0;
            inFrame = false;
            // persistentDataPath becomes a data folder under the current working directory, not
            // the per-user application folder Unity gives.
            dataPath = Path.GetFullPath("data");
            resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            Output = line => Console.WriteLine(line);
            Log = TextWriter.Null;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            AudioSource.playing.Clear();
            Animator.busy.Clear();
        }

        public static void SetDataPath(string dir) => dataPath = Path.GetFullPath(dir);
        public static void SetResourcesFolder(string dir) => resourcesFolder = Path.GetFullPath(dir);

        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            go.assetRoot = true;
            return go;
        }

        public static void RegisterAsset(string path, Object asset) => assets[path] = asset;
        internal static Object FindAsset(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static IEnumerable<GameObject> SceneObjects() => objects.Where(go => !go.destroyed && !go.IsAsset).ToArray();

        public static void LoadScene(int index)
        {
            Enter();
            try
            {
                pendingScene = null;
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transform.parent == null)
                    {
                        DestroyNow(go);
                    }
                }
                building++;
                try
                {
                    scenes[index]();
                }
                finally
                {
                    building--;
                }
                foreach (GameObject go in SceneObjects())
                {
                    if (go.transform.parent == null)
                    {
                        Refresh(go);
                    }
                }
            }
            finally
            {
                Exit();
            }
        }

        internal static void RequestScene(int index)
        {
            if (inFrame)
            {
                pendingScene = index;
            }
            else
            {
                LoadScene(index);
            }
        }

        public static void RunFrame(float deltaTime)
        {
            Enter();
            inFrame = true;
            try
            {
                // The frame lasts whatever the host passes rather than measured time as in Unity,
                // so Time.deltaTime and Time.time move by exactly that amount.
                Time.Advance(deltaTime);
                Input.BeginFrame();
                foreach (Animator a in Animator.busy.ToArray())
                {
                    a.ConsumeTriggers();
                }
                Component[] live = LiveComponents();
                foreach (Component c in live)
                {
                    if (c.enableSent && !c.started && !c.destroyed)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
                }
                Each(live, "Update");
                foreach (Animator a in Animator.busy.ToArray())
                {
                    a.Tick(deltaTime);
                }
                Each(LiveComponents(), "LateUpdate");
                foreach (GameObject go in SceneObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled)
                    {
                        Each(go.components.ToArray(), "OnRenderImage", camera.Source(), camera.targetTexture);
                    }
                }
                foreach (AudioSource s in AudioSource.playing.ToArray())
                {
                    s.Tick(deltaTime);
                }
                // Queued destroys run only at the very end of the frame, after LateUpdate,
                // OnRenderImage and audio. Unity destroys them after the Update loop, before
                // rendering.
                foreach (var item in destroyQueue.ToArray())
                {
                    if (item.time <= Time.time)
                    {
                        destroyQueue.Remove(item);
                        DestroyNow(item.obj);
                    }
                }
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
                Exit();
            }
            if (pendingScene.HasValue)
            {
                LoadScene(pendingScene.Value);
            }
        }

        static Component[] LiveComponents() =>
            SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray();

        static void Each(Component[] components, string message, params object[] args)
        {
            foreach (Component c in components)
            {
                if (c.enableSent && c.started && !c.destroyed)
                {
                    Send(c, message, args);
                }
            }
        }

        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void SetMousePosition(Vector3 screenPosition) => Input.mousePosition = screenPosition;

        /// <summary>
        /// The host names the object that gets the mouse message and no collider or mouse position
        /// is checked. Unity instead picks the object by casting a ray from the mouse into
        /// colliders.
        /// </summary>
        public static void SendMouse(GameObject target, string message)
        {
            Enter();
            try
            {
                if (target.activeInHierarchy)
                {
                    foreach (Component c in target.components.ToArray())
                    {
                        if (c.IsEnabled)
                        {
                            Send(c, message);
                        }
                    }
                }
            }
            finally
            {
                Exit();
            }
        }

        // Brings the components of an object and its children in line with its active state: Awake once,
        // then OnEnable or OnDisable as the state changes. Nothing runs in assets or while a scene is built.
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.destroyed || go.IsAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (building > 0 || c.destroyed || c.gameObject.IsAsset)
            {
                return;
            }
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                active = c.gameObject.activeInHierarchy;
            }
            bool on = active && c.IsEnabled && !c.destroyed;
            if (on && !c.enableSent)
            {
                c.enableSent = true;
                c.EngineEnable();
                Send(c, "OnEnable");
            }
            else if (!on && c.enableSent)
            {
                c.enableSent = false;
                c.EngineDisable();
                Send(c, "OnDisable");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                GameObject[] tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (Component c in tree.SelectMany(g => g.components).ToArray())
                {
                    Disable(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Kill(c);
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (obj is Component c && !(c is Transform))
            {
                Disable(c);
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        static void Disable(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                c.EngineDisable();
                Send(c, "OnDisable");
            }
        }

        static void Kill(Component c)
        {
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Calls a message on a game component, public or private, inherited or not; the stand-in's own types have none.
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null)
            {
                return;
            }
            int count = m.GetParameters().Length;
            object[] call = count == 0 ? null : count == args.Length ? args : new object[count];
            Enter();
            gameCode++;
            try
            {
                m.Invoke(c, call);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                error ??= e.InnerException;
            }
            finally
            {
                gameCode--;
                Exit();
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // An exception in game code is logged and the engine goes on, as Unity does; the host's call then rethrows
        // the first one once it is done, so that faults are not lost.
        internal static void Enter() => depth++;

        internal static void Exit()
        {
            if (--depth == 0 && error != null)
            {
                Exception e = error;
                error = null;
                ExceptionDispatchInfo.Capture(e).Throw();
            }
        }
    }
}
