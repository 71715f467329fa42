// The stand-in's own driving API (not Unity's): runs frames, keeps the scene's objects, destroys
// at the frame's end, loads scenes and prefabs through the host's hooks, and builds a scene or
// prefab object as Unity would from its assets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingScenes = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static string activeScene = "";
        internal static bool BuildingAsset;

        /// <summary>Builds the named scene's objects (the start's scene table); false for an unknown scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Gives the prefab or asset at a Resources path, or null.</summary>
        public static Func<string, Type, Object> AssetLoader;
        /// <summary>When true, an exception in a message or coroutine is thrown on after it is logged.</summary>
        public static bool ThrowExceptions;
        /// <summary>How deep the builder fills serialized reference fields with placeholders.</summary>
        public static int BuildDepth = 3;

        internal static void Register(GameObject go)
        {
            go.sceneName = activeScene;
            objects.Add(go);
        }
        internal static void Track(MonoBehaviour mb) { behaviours.Add(mb); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed && !o.isAsset).ToList();
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>Destroys every object, also those made while others are destroyed (e.g. an
        /// OnDestroy asking for a singleton), and resets time, input and the hooks' state.</summary>
        public static void Reset()
        {
            List<GameObject> live;
            while ((live = objects.Where(o => !o.destroyed && o.transform.parent == null).ToList()).Count > 0)
                foreach (GameObject go in live) if (!go.destroyed) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            pendingScenes.Clear();
            loadedScenes.Clear();
            activeScene = "";
            Time.Reset();
            Input.Reset();
            Application.openedURLs.Clear();
            Application.quitRequested = false;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, animator IK, LateUpdate, the grid
        /// layouts, end of frame, then scene loads and destroys.</summary>
        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.ReadyForFrame && !mb.started) { mb.started = true; Messages.Send(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.ReadyForFrame && mb.started) Messages.Send(mb, "Update");
            StepCoroutines(false);
            foreach (Animator animator in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToList())
                foreach (MonoBehaviour mb in animator.GetComponents<MonoBehaviour>())
                    if (mb.ReadyForFrame) Messages.Send(mb, "OnAnimatorIK", 0);
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.ReadyForFrame && mb.started) Messages.Send(mb, "LateUpdate");
            foreach (UI.GridLayoutGroup grid in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<UI.GridLayoutGroup>()).ToList())
                if (grid.enabled) grid.Layout();
            StepCoroutines(true);
            LoadPendingScenes();
            foreach (var d in pendingDestroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                pendingDestroys.Remove(d);
                if (Object.IsAlive(d.obj)) DestroyNow(d.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
            Input.EndFrame();
        }

        /// <summary>Runs frames until the given span of game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            float end = Time.time + seconds - 1e-5f;
            while (Time.time < end) Frame(Math.Min(deltaTime, Math.Max(end - Time.time + 1e-5f, 1e-4f)));
        }

        /// <summary>Runs frames until the condition holds or the time is up; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30, float deltaTime = 1 / 60f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame(deltaTime);
            }
            return true;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.destroyed || mb.owner == null || !mb.owner.activeInHierarchy) continue;
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (c.Ready(endOfFrame)) c.Step();
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) go.DeactivateTree();
                foreach (Component c in go.components.ToList()) DestroyComponent(c, false);
                go.transform.parent?.children.Remove(go.transform);
                go.OnDestroyedByHost();
            }
            else if (obj is Component c)
            {
                if (c is Transform t) { DestroyNow(t.gameObject); return; }
                DestroyComponent(c, true);
                c.gameObject?.components.Remove(c);
            }
            else obj.OnDestroyedByHost();
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c is MonoBehaviour mb)
            {
                if (disable) mb.OnDeactivated();
                mb.StopAllCoroutines();
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
            }
            c.OnDestroyedByHost();
        }

        internal static AsyncOperation QueueScene(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { isDone = false };
            pendingScenes.Add((name, mode, op));
            return op;
        }

        static void LoadPendingScenes()
        {
            while (pendingScenes.Count > 0)
            {
                var (name, mode, op) = pendingScenes[0];
                pendingScenes.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroy))
                        DestroyNow(go);
                    loadedScenes.Clear();
                }
                LoadScene(name);
                op.isDone = true;
            }
        }

        /// <summary>Builds the named scene at once through SceneBuilder, as the active scene.</summary>
        public static void LoadScene(string name)
        {
            string previous = activeScene;
            activeScene = name;
            if (!loadedScenes.Contains(name)) loadedScenes.Add(name);
            bool known = SceneBuilder != null && SceneBuilder(name);
            if (!known) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            if (loadedScenes.Count > 1 && previous != "" && loadedScenes.Contains(previous)) activeScene = previous;
        }

        internal static void UnloadScene(string name)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && g.sceneName == name))
                DestroyNow(go);
            loadedScenes.Remove(name);
        }

        public static T Build<T>(string name = null, Transform parent = null, Action<T> configure = null) where T : Component
        {
            return (T)Build(typeof(T), name, parent, configure == null ? null : c => configure((T)c));
        }

        /// <summary>Creates an object holding the component, as a scene or prefab holds it: every
        /// serialized reference field of a GameObject, component or ScriptableObject type gets a blank
        /// placeholder (a child object carrying that component, filled the same way); configure sets
        /// what the scene would hold; then the object wakes up.</summary>
        public static Component Build(Type type, string name = null, Transform parent = null, Action<Component> configure = null)
        {
            var go = new GameObject(name ?? type.Name);
            go.activeSelfFlag = false;
            if (parent != null) go.transform.SetParent(parent, false);
            Component c = go.AddComponent(type);
            Fill(c, 0);
            configure?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>Builds a prefab or menu asset: like Build, but outside the scene, for Instantiate.</summary>
        public static Component BuildAsset(Type type, string name = null, Action<Component> configure = null)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try { return Build(type, name, null, configure); }
            finally { BuildingAsset = was; }
        }

        static void Fill(Component c, int depth)
        {
            if (depth >= BuildDepth) return;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(c) is Object existing && existing) continue;
                    object value = Placeholder(f.FieldType, f.Name, c.transform, depth);
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        static object Placeholder(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                return ScriptableObject.CreateInstance(type);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            Component placeholder = child.AddComponent(type);
            Fill(placeholder, depth + 1);
            return placeholder;
        }
    }
}
