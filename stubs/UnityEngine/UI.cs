// Stand-in for the Unity engine, written for this project: the UI components, events, scene
// loading, pointer interfaces and text that src/ uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Persistent calls (set when the scene is built, as the inspector would) run first, then the
    /// listeners added at run time; only the run-time ones can be removed.
    /// </summary>
    public class UnityEvent
    {
        List<(Object target, string method, object argument)> persistentCalls = new List<(Object, string, object)>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistentCalls.Add((target, method, argument));
        }

        public void Invoke()
        {
            foreach (var (target, method, argument) in persistentCalls.ToList())
            {
                object[] args = argument == null ? new object[0] : new[] { argument };
                target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            foreach (UnityAction listener in listeners.ToList())
            {
                listener();
            }
        }

        internal UnityEvent Copy(Dictionary<Object, Object> map) => new UnityEvent
        {
            persistentCalls = persistentCalls.Select(c => (map.TryGetValue(c.target, out Object copy) ? copy : c.target, c.method, c.argument)).ToList()
        };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        internal override void Remap(Dictionary<Object, Object> map)
        {
            onClick = onClick.Copy(map);
        }
    }

    public class Toggle : Behaviour
    {
        bool on;
        public UnityEvent onValueChanged = new UnityEvent();

        /// <summary>
        /// A change calls onValueChanged.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke();
                }
            }
        }

        internal override void Remap(Dictionary<Object, Object> map)
        {
            onValueChanged = onValueChanged.Copy(map);
        }
    }

    public class Slider : Behaviour
    {
        float current;
        float max = 1;

        /// <summary>
        /// Kept within 0..maxValue.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, max);
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }
    }

    public class Scrollbar : Behaviour
    {
        float current;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, 1);
        }
    }

    /// <summary>
    /// Layout is the renderer's work, which host/ prints as text; nothing to size here.
    /// </summary>
    public class ContentSizeFitter : Behaviour
    {
        public void SetLayoutVertical()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Carried out at the end of the frame: every object not kept is destroyed, then the
        /// scene is built.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize = 36;
    }
}
