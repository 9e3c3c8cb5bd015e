// Stand-in for the Unity engine, written for this project: objects, components and the transform
// hierarchy, with the lookups and lifetimes that src/ relies on. Engine.cs runs them frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's objects, components and transform tree. Each new GameObject joins Engine's
    /// root list with a RectTransform as its first component, and SetParent moves it between that
    /// list and a parent's children. Find and tag lookups go through Engine's active objects.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// False for null and for destroyed objects, as in Unity.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>
        /// A fresh copy of original and its children under parent; references between the copied
        /// objects point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Engine.Clone(original, parent);
            Engine.AwakeTree(copy);
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            Transform t = obj is GameObject go ? go.transform : ((Component)obj).transform;
            // The root above obj is marked persistent even when obj is a child; Unity keeps only
            // root objects and warns for a child.
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        bool active = true;

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when assigned a tag not in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives plain objects a Transform.
            var rect = new RectTransform();
            rect.gameObject = this;
            this.components.Add(rect);
            Engine.roots.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Engine.Awake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object first, then its children depth first, inactive ones included.
        /// </summary>
        public T GetComponentInChildren<T>() => Engine.Tree(this, false).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Active objects only; "A/B/C" is a path from an object named A.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/', 2);
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.name == parts[0])
                {
                    Transform found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.ActiveObjects().Where(go => go.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.ActiveObjects().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component Copy() => (Component)MemberwiseClone();

        /// <summary>
        /// Called on a copy made by Instantiate: references to copied objects are pointed at the copies.
        /// </summary>
        internal virtual void Remap(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out Object copy))
                    {
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs to the first yield now, then one step a frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
            return new Coroutine();
        }
    }

    public class Coroutine
    {
    }

    public class WaitForFixedUpdate
    {
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            // Local position and rotation are kept, so the world position moves; Unity's SetParent
            // keeps the world position by default.
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.roots.Add(gameObject);
            }
        }

        /// <summary>
        /// A path of child names; inactive children are found too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity's world position.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = localRotation * Quaternion.Euler(eulerAngles);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 size { get; set; }

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            size = axis == Axis.Horizontal ? new Vector2(value, size.y) : new Vector2(size.x, value);
        }
    }
}
