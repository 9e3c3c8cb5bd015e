// Stand-in for the Unity engine, written for this project: input, time, screen, resources and the
// built-in components that src/ uses. Drawing is left to host/, which prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Q,
        E,
        F
    }

    /// <summary>
    /// Answers from the state host/ set for this frame (Engine.KeysDown, Axes, MousePosition,
    /// MouseButtonsDown).
    /// </summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
        public static float GetAxisRaw(string axisName) => Engine.Axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static Vector3 mousePosition => Engine.MousePosition;
        public static bool GetMouseButtonDown(int button) => Engine.MouseButtonsDown.Contains(button);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 1/50 s.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Screen
    {
        public static int width => 1600;
        public static int height => 900;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Ends host/'s loop.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>
    /// Prefabs are the ones host/ registers; any other path is missing art and gives a blank
    /// Sprite named by the path.
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : Load(path, typeof(Sprite));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance != typeof(Sprite))
            {
                return Engine.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
            }
            if (!sprites.TryGetValue(path, out Sprite sprite))
            {
                sprite = new Sprite { name = path };
                sprites[path] = sprite;
            }
            return sprite;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float depth;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.ActiveObjects().Where(go => go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null && camera.enabled);
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasRenderer : Component
    {
    }

    public class Rigidbody2D : Component
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class AnimationState
    {
        public float time;
        public float speed = 1;
        public float length;
        /// <summary>
        /// True while the clip plays.
        /// </summary>
        public bool enabled;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states[name];

        public void AddClip(string name, float length)
        {
            states[name] = new AnimationState { length = length };
        }

        /// <summary>
        /// Plays the first clip.
        /// </summary>
        public bool Play() => states.Count != 0 && Play(states.Keys.First());

        public bool Play(string animation)
        {
            states[animation].enabled = true;
            return true;
        }

        /// <summary>
        /// Moves the playing clips on; a clip that runs out of either end stops and rewinds.
        /// </summary>
        internal void Tick(float deltaTime)
        {
            foreach (AnimationState state in states.Values.Where(s => s.enabled))
            {
                state.time += deltaTime * state.speed;
                if (state.time < 0 || state.time > state.length)
                {
                    state.enabled = false;
                    state.time = 0;
                }
            }
        }

        internal override void Remap(Dictionary<Object, Object> map)
        {
            states = states.ToDictionary(pair => pair.Key, pair => new AnimationState { length = pair.Value.length, speed = pair.Value.speed });
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0;

        internal override void Remap(Dictionary<Object, Object> map)
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }
}
