// Stand-in for the Unity engine: the game clock, input, saved prefs, logging, the application and
// scene loading. The host sets each frame's input; prefs last in a file beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Tells the host to end.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>Holds the input of one frame, set by the host and cleared at the frame's end.</summary>
    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();
        private static bool down, held, up;
        private static KeyCode keyDown;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static bool GetKeyDown(KeyCode key) => key == keyDown;

        /// <summary>The host presses (Began), holds (Moved) or releases (Ended) the left button at a pixel.</summary>
        public static void SetMouse(Vector3 position, TouchPhase phase)
        {
            mousePosition = position;
            down = phase == TouchPhase.Began;
            held = phase != TouchPhase.Ended;
            up = phase == TouchPhase.Ended;
        }

        /// <summary>The host touches the screen; the first touch also moves the mouse position.</summary>
        public static void SetTouch(Vector3 position, TouchPhase phase)
        {
            if (touches.Count == 0)
            {
                mousePosition = position;
            }
            touches.Add(new Touch { phase = phase });
        }

        public static void SetKeyDown(KeyCode key) => keyDown = key;

        internal static void Reset()
        {
            touches.Clear();
            down = held = up = false;
            keyDown = KeyCode.None;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>At the end of the frame every object is destroyed and the scene is built anew.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
