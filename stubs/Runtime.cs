// Stand-in for the Unity engine (not Unity's code): time, input, screen, camera, scenes, saved data,
// logging, resources, coroutine yields and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double clock, realClock, levelClock;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float time { get { return (float)clock; } }
        public static float realtimeSinceStartup { get { return (float)realClock; } }
        public static float timeSinceLevelLoad { get { return (float)levelClock; } internal set { levelClock = value; } }

        internal static void Advance()
        {
            // Every frame lasts exactly fixedDeltaTime scaled by timeScale in this stub, for
            // example 0.02 s at scale 1, unlike Unity, where deltaTime is the measured time of the
            // last frame.
            deltaTime = fixedDeltaTime * timeScale;
            clock += deltaTime;
            levelClock += deltaTime;
            realClock += fixedDeltaTime;
        }

        internal static void Reset()
        {
            clock = realClock = levelClock = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        static bool held, down, up;
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Always empty in this stub, unlike Unity, which lists the touches currently on the
        /// screen.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

        internal static void Press(Vector3 position)
        {
            mousePosition = position;
            down = held = true;
        }

        internal static void Lift()
        {
            held = false;
            up = true;
        }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen in this stub, unlike Unity, which reports the real window or
        /// display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects(true))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        internal bool Sees(Bounds b)
        {
            Vector3 min = WorldToScreenPoint(b.min), max = WorldToScreenPoint(b.max);
            return max.x >= 0 && min.x <= Screen.width && max.y >= 0 && min.y <= Screen.height;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, and Save writes nothing, unlike Unity,
        /// which keeps them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

        /// <summary>Host side: puts an asset in a Resources folder.</summary>
        public static void Register(string folder, Object asset)
        {
            folder = folder.TrimEnd('/');
            if (!folders.ContainsKey(folder))
                folders[folder] = new List<Object>();
            folders[folder].Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            if (folders.TryGetValue(path.TrimEnd('/'), out List<Object> assets))
            {
                foreach (Object o in assets)
                {
                    if (o is T t)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }

        internal static void Clear() { folders.Clear(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int frame;
        internal long yieldTick;
        internal float resumeAt;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public static float Abs(float a) { return Math.Abs(a); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) { Engine.RequestLoad(index); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        /// <summary>
        /// Always false in this stub, unlike Unity, which is true while the pointer is over a UI
        /// element.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}
