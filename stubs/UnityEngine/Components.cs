// Stand-in for UnityEngine (the Unity engine): renderers, camera, canvas, 2D physics, animation, particles,
// audio source and the editor-only drawing calls. Nothing is drawn; the state the game sets and reads is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; } = new Material((Shader)null);
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        /// <summary>
        /// Unlike Unity, material returns the shared material rather than a per-renderer copy, and
        /// materials is always a one-element array of it.
        /// </summary>
        public Material[] materials { get { return new[] { sharedMaterial }; } set { if (value.Length > 0) sharedMaterial = value[0]; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one)); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                // Assumes a fixed 100 pixels per unit, whereas Unity scales by the sprite's own
                // pixelsPerUnit; for example, a 200×100 sprite gives a 2×1 box before scale.
                Vector2 size = sprite == null ? Vector2.one : sprite.rect.size / 100f;
                return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(size.x, size.y, 0)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];
        public void SetVertexCount(int count) { System.Array.Resize(ref _positions, count); }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }

    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Falls back to any camera when none is tagged MainCamera, whereas Unity's Camera.main
        /// returns null in that case.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? Object.FindObjectOfType<Camera>(); } }

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// The setter is ignored, so aspect always follows the screen size.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>Orthographic mapping: the screen's height covers twice orthographicSize world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Uses the orthographic mapping even when orthographic is false, and ignores the
            // camera's rotation. For example, with orthographicSize 5 and a screen 1000 pixels
            // high, one pixel is 0.01 world units.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / unit + Screen.width / 2f, (position.y - p.y) / unit + Screen.height / 2f, position.z - p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public static void ForceUpdateCanvases() { }

        /// <summary>The topmost canvas above this one (itself when it is not nested).</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) root = t.GetComponent<Canvas>();
                return root;
            }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>A clip that does not loop stops once its length has played (in real time).</summary>
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _left, _since;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return _playing && (loop || Time.unscaledTime - _since < _left); } }
        public void Play() { _playing = clip != null; _left = _playing ? clip.length : 0f; _since = Time.unscaledTime; }
        public void Stop() { _playing = false; }
        public void Pause() { if (_playing) _left -= Time.unscaledTime - _since; _playing = false; }
        public void UnPause() { _playing = clip != null; _since = Time.unscaledTime; }
    }

    public class AnimationCurve
    {
        private readonly List<Vector2> _keys = new List<Vector2>();
        public int AddKey(float time, float value) { _keys.Add(new Vector2(time, value)); return _keys.Count - 1; }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public float normalizedTime { get; internal set; }
    }

    /// <summary>
    /// Keeps the parameters and the state the game plays; a state lasts one second of game time. The clip that a
    /// trigger or state plays sends the events the host named for it (ClipEvents) to the object's scripts as frames run.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private float _stateStart;
        private string _clip;
        private float _clipTime;

        /// <summary>Host API (engine data): per trigger or state, the events its clip sends (method, time in seconds at speed 1).</summary>
        public List<(string Trigger, string Method, float Time)> ClipEvents = new List<(string Trigger, string Method, float Time)>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string CurrentState { get; private set; } = "";
        public readonly List<string> Triggers = new List<string>();

        public void Play(string stateName) { Play(stateName, 0, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            _stateStart = Time.time - normalizedTime;
            _clip = stateName;
            _clipTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { Name = CurrentState, normalizedTime = (Time.time - _stateStart) * speed };
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return _parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
        public void SetTrigger(string name) { Triggers.Add(name); _clip = name; _clipTime = 0f; }

        /// <summary>Each frame: the clip playing runs on and sends the events it passes.</summary>
        internal void Advance()
        {
            if (_clip == null || !isActiveAndEnabled) return;
            float from = _clipTime;
            _clipTime += Time.deltaTime * speed;
            foreach (var e in ClipEvents.ToArray())
                if (e.Trigger == _clip && e.Time >= from && e.Time < _clipTime)
                    foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Call(mb, e.Method);
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public MinMaxCurve(float constant) { constantMax = constant; }
            /// <summary>
            /// The curve is ignored and only the multiplier is kept.
            /// </summary>
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constantMax = multiplier; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            internal ParticleSystem System;
            public MinMaxCurve rate { get { return System._rate; } set { System._rate = value; } }
            public bool enabled { get { return System._emission; } set { System._emission = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem System;
            public MinMaxCurve size { get { return System._size; } set { System._size = value; } }
            /// <summary>
            /// Unlike the other properties, this one is not written through to the system. Each
            /// read of sizeOverLifetime builds a new struct, so a value set here is lost, whereas
            /// in Unity it takes effect.
            /// </summary>
            public bool enabled { get; set; }
        }

        private MinMaxCurve _rate, _size;
        private bool _emission = true;
        private float _playedAt = -1f;

        public EmissionModule emission { get { return new EmissionModule { System = this }; } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule { System = this }; } }
        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float startLifetime { get; set; } = 1f;
        public float startSpeed { get; set; } = 1f;
        public bool isPlaying { get { return _playedAt >= 0f && (loop || Time.time - _playedAt < duration); } }

        public void Play() { _playedAt = Time.time; }
        public void Play(bool withChildren) { Play(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(); }
        public void Stop() { _playedAt = -1f; }
        public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(); }
        public void Clear() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public static class GUI
    {
        public static void Box(Rect position, GUIContent content) { }
    }

    /// <summary>There is no Android here: calls are logged and answer nothing, but the launch intent of an installed package.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The packages installed on the device, named by the host: getLaunchIntentForPackage finds no other.</summary>
        public static readonly List<string> InstalledPackages = new List<string>();

        protected readonly string ClassName;

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + ClassName + "." + methodName);
            if (methodName == "getLaunchIntentForPackage" && !InstalledPackages.Contains((string)args[0])) return default(T);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + methodName) : default(T);
        }

        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + ClassName + "." + methodName); }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + fieldName) : default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
