// Stand-in for UnityEngine (the Unity engine): Time, Debug, Input, yield instructions, attributes and the
// application, screen and device facts. Time advances by a fixed step each frame (Engine.Frame).
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's runtime statics; time moves by a fixed FrameStep each frame, not by the
    /// clock, and input set by the host takes effect at the next BeginFrame rather than coming from
    /// real devices.
    /// </summary>
    public static class Time
    {
        /// <summary>Game seconds per frame (host setting).</summary>
        public static float FrameStep = 1f / 30f;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Returns deltaTime as it is, where Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Tied to FrameStep and read-only, where Unity's can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return FrameStep; } }
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame() { deltaTime = FrameStep * timeScale; }

        internal static void EndFrame()
        {
            time += FrameStep * timeScale;
            unscaledTime += FrameStep;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to read.</summary>
        public static readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();

        /// <summary>Whether lines are printed to the console (host setting).</summary>
        public static bool Echo = true;

        private static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            lock (Lines) Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        /// <summary>
        /// The context object is dropped in these overloads, where Unity uses it to select that
        /// object from the console entry.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftAlt = 308 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input of the frame: the host sets keys, the mouse and touches before a frame (Input.Press...).</summary>
    public static class Input
    {
        private static readonly System.Collections.Generic.HashSet<KeyCode> _held = new System.Collections.Generic.HashSet<KeyCode>();
        private static System.Collections.Generic.HashSet<KeyCode> _down = new System.Collections.Generic.HashSet<KeyCode>(), _up = new System.Collections.Generic.HashSet<KeyCode>();
        private static System.Collections.Generic.HashSet<KeyCode> _nextDown = new System.Collections.Generic.HashSet<KeyCode>(), _nextUp = new System.Collections.Generic.HashSet<KeyCode>();
        private static bool _mouse, _mouseDown, _mouseUp, _nextMouseDown, _nextMouseUp;
        private static Touch[] _touches = new Touch[0], _nextTouches;

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }

        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

        // host API: what happens in the next frame (a press or release shows in that frame only)
        public static void PressKey(KeyCode key) { _nextDown.Add(key); _held.Add(key); }
        public static void ReleaseKey(KeyCode key) { _nextUp.Add(key); _held.Remove(key); }
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            _nextMouseDown |= held && !_mouse;
            _nextMouseUp |= !held && _mouse;
            _mouse = held;
        }
        public static void SetTouches(params Touch[] touches) { _nextTouches = touches; }

        internal static void BeginFrame()
        {
            var down = _down; _down = _nextDown; _nextDown = down; _nextDown.Clear();
            var up = _up; _up = _nextUp; _nextUp = up; _nextUp.Clear();
            _mouseDown = _nextMouseDown; _mouseUp = _nextMouseUp;
            _nextMouseDown = _nextMouseUp = false;
            _touches = _nextTouches ?? new Touch[0];
            _nextTouches = null;
        }

        internal static void Reset()
        {
            _held.Clear(); _down.Clear(); _up.Clear(); _nextDown.Clear(); _nextUp.Clear();
            _mouse = _mouseDown = _mouseUp = _nextMouseDown = _nextMouseUp = false;
            _touches = new Touch[0];
            _nextTouches = null;
            mousePosition = Vector3.zero;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly System.Collections.Generic.Stack<IEnumerator> Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object Waiting;
        internal bool Done;
        internal int StartedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Func<bool> _done;
        internal AsyncOperation(Func<bool> done) { _done = done; }
        public bool isDone { get { return _done(); } }
        /// <summary>
        /// Only ever 0 or 1, where Unity also reports values in between.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments, which Unity's attributes keep in public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>Where the app keeps its files: the setting GARRETRA_DATA_PATH, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    // Unity builds this path from the company and product names and gives it no
                    // setter.
                    _persistentDataPath = Environment.GetEnvironmentVariable("GARRETRA_DATA_PATH")
                        ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GARRETRA");
                    System.IO.Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; System.IO.Directory.CreateDirectory(value); }
        }

        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// Always true here, where Unity gives false in edit mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>URLs the app asked to open, for the host to read.</summary>
        public static readonly System.Collections.Generic.List<string> OpenedUrls = new System.Collections.Generic.List<string>();

        public static bool QuitRequested { get; set; }

        /// <summary>
        /// The URL is only recorded and logged, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }

        public static void Quit() { QuitRequested = true; Engine.ApplicationQuit(); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { SetResolution(1280, 720, false); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
        /// <summary>
        /// Fixed defaults that can be set, like the two members beside it, where Unity reports the
        /// device's own values read-only.
        /// </summary>
        public static int systemMemorySize { get; set; } = 4096;
        public static string deviceUniqueIdentifier { get; set; } = "device-" + Environment.MachineName.ToLowerInvariant();
    }
}
