// Stand-in for the Unity engine, written for this project: the player loop that host/ drives.
// It builds scenes through the builders host/ registers, runs Awake, Start, Update, trigger
// messages and coroutines, applies Destroy and LoadScene at the end of each frame, and keeps the
// input that host/ sets for the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame loop over scene state kept in statics. Frame calls Start on newly live scripts,
    /// then OnTriggerStay2D for recorded overlaps, then the caller's events, Update, one step of
    /// each coroutine and the animations, and finally EndOfFrame. Destroy and LoadScene only queue
    /// their work, which EndOfFrame applies; when it builds the new scene, Awake calls are held
    /// back until the builder returns. Scripts receive messages by reflection through Send, and
    /// Guard prints any exception and lets the frame go on.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Builders of the scenes by build index.
        /// </summary>
        public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        // Input for the next frame; cleared after it.
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static HashSet<int> MouseButtonsDown = new HashSet<int>();
        public static Vector3 MousePosition;

        public static bool QuitRequested;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static List<Object> pendingDestroy = new List<Object>();
        static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static List<(GameObject self, Collider2D other)> overlaps = new List<(GameObject, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;
        static bool inFrame;
        static bool building;

        public static IReadOnlyList<GameObject> Roots => roots.ToList();

        /// <summary>
        /// Makes prefab an asset that Resources.Load(path) returns; it leaves the scene.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            roots.Remove(prefab);
            prefabs[path] = prefab;
        }

        /// <summary>
        /// One frame: Start, the physics' trigger stays, the frame's events (clicks, mouse), Update,
        /// coroutines and animations, then Destroy and a scene load.
        /// </summary>
        public static void Frame(Action events = null)
        {
            inFrame = true;
            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var (self, other) in overlaps.ToList())
            {
                if (self.activeInHierarchy)
                {
                    Send(self, "OnTriggerStay2D", other);
                }
            }
            if (events != null)
            {
                Guard(events);
            }
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.started && IsLive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            // Each live coroutine advances once per frame whatever it yielded, so a WaitForSeconds
            // or other yield instruction waits a single frame here, unlike Unity.
            foreach (var coroutine in coroutines.ToList())
            {
                bool running = false;
                if (!coroutine.owner.destroyed && coroutine.owner.gameObject.activeInHierarchy)
                {
                    Guard(() => running = coroutine.routine.MoveNext());
                }
                if (!running)
                {
                    coroutines.Remove(coroutine);
                }
            }
            foreach (Animation animation in ActiveObjects().SelectMany(go => go.components.OfType<Animation>()).ToList())
            {
                animation.Tick(Time.deltaTime);
            }
            EndOfFrame();
            KeysDown.Clear();
            Axes.Clear();
            MouseButtonsDown.Clear();
            inFrame = false;
        }

        /// <summary>
        /// The message to every enabled script on go (OnMouseEnter, an animation event ...).
        /// </summary>
        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.enabled)
                {
                    Send(behaviour, message, args);
                }
            }
        }

        /// <summary>
        /// self starts overlapping other's collider: OnTriggerEnter2D now, OnTriggerStay2D every
        /// frame until TriggerExit.
        /// </summary>
        public static void TriggerEnter(GameObject self, GameObject other)
        {
            Collider2D collider = other.GetComponent<Collider2D>();
            Send(self, "OnTriggerEnter2D", collider);
            overlaps.Add((self, collider));
        }

        public static void TriggerExit(GameObject self, GameObject other)
        {
            Collider2D collider = other.GetComponent<Collider2D>();
            overlaps.Remove((self, collider));
            Send(self, "OnTriggerExit2D", collider);
        }

        /// <summary>
        /// Runs action; an exception is printed and the frame goes on, as in Unity.
        /// </summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                System.Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message + args.Length), out MethodInfo method))
            {
                method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message + args.Length)] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, args));
            }
        }

        /// <summary>
        /// go and everything under it, depth first; activeOnly stops at inactive objects.
        /// </summary>
        internal static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject descendant in Tree(child.gameObject, activeOnly))
                {
                    yield return descendant;
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects() => roots.ToList().SelectMany(root => Tree(root, true));

        static List<MonoBehaviour> Live() => ActiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static bool IsLive(MonoBehaviour behaviour) => behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (building)
            {
                pendingAwake.Add(behaviour);
            }
            else if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (MonoBehaviour behaviour in Tree(go, true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                Awake(behaviour);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            bool running = false;
            Guard(() => running = routine.MoveNext());
            if (running)
            {
                coroutines.Add((owner, routine));
            }
        }

        internal static void Destroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        internal static void LoadScene(int index)
        {
            pendingScene = index;
            if (!inFrame)
            {
                // Outside Frame the load happens at once, within this call, whereas Unity
                // completes LoadScene in the next frame.
                EndOfFrame();
            }
        }

        static void EndOfFrame()
        {
            foreach (Object obj in pendingDestroy.ToList())
            {
                if (obj is GameObject go && !go.destroyed)
                {
                    go.transform.SetParent(null);
                    roots.Remove(go);
                    // Objects are only marked destroyed; no OnDisable or OnDestroy message is
                    // sent, unlike Unity.
                    Mark(go);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
            pendingDestroy.Clear();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                foreach (GameObject root in roots.ToList())
                {
                    if (!root.persistent)
                    {
                        roots.Remove(root);
                        Mark(root);
                    }
                }
                overlaps.RemoveAll(o => o.self.destroyed || o.other.destroyed);
                building = true;
                Scenes[index]();
                building = false;
                foreach (MonoBehaviour behaviour in pendingAwake.ToList())
                {
                    if (behaviour.gameObject.activeInHierarchy)
                    {
                        Awake(behaviour);
                    }
                }
                pendingAwake.Clear();
            }
        }

        static void Mark(GameObject go)
        {
            foreach (GameObject g in Tree(go, false))
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            foreach (Object obj in map.Values)
            {
                if (obj is Component component && obj is not Transform)
                {
                    component.Remap(map);
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag };
            go.SetActive(original.activeSelf);
            go.transform.SetParent(parent);
            var from = (RectTransform)original.transform;
            var to = (RectTransform)go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.pivot = from.pivot;
            to.size = from.size;
            map[original] = go;
            map[from] = to;
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = component.Copy();
                copy.gameObject = go;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.gameObject, to, map);
            }
            return go;
        }
    }
}
