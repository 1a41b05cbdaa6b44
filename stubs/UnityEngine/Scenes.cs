// Stand-in for UnityEngine.SceneManagement and UnityEngine.Resources (Unity engine). Scenes and prefabs are
// engine data that is not here: the host says what a scene holds (SceneManager.RegisterScene) and which
// prefabs and assets Resources.Load finds (Engine.RegisterPrefab, Resources.Register).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name) { _name = name; }

        public string name { get { return _name; } }
        public bool IsValid() { return _name != null; }

        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal static string activeSceneName = "";
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();

        /// <summary>Raised after a scene is loaded and its objects are created.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host API: what the named scene holds; the builder creates its objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) { _builders[name] = build; }

        public static Scene GetActiveScene() { return new Scene(activeSceneName); }

        public static void LoadScene(string sceneName)
        {
            Engine.DestroySceneObjects();
            activeSceneName = sceneName;
            Debug.Log("Scene loaded: " + sceneName);
            if (_builders.TryGetValue(sceneName, out Action build)) build();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(new List<string>(_builders.Keys)[sceneBuildIndex]); }

        /// <summary>Loads the scene at the next frame; the operation is done once it is loaded.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            bool done = false;
            int frame = Engine.FrameCount;
            AsyncOperation op = null;
            op = new AsyncOperation(() =>
            {
                if (!done && Engine.FrameCount > frame && op.allowSceneActivation)
                {
                    done = true;
                    LoadScene(sceneName);
                }
                return done;
            });
            Loader.Track(op);
            return op;
        }

        internal static void Reset()
        {
            activeSceneName = "";
            _builders.Clear();
            sceneLoaded = null;
        }

        /// <summary>Polls pending async loads each frame so they complete even if nobody waits on them.</summary>
        private static class Loader
        {
            private static readonly List<AsyncOperation> _ops = new List<AsyncOperation>();
            private static bool _hooked;

            internal static void Track(AsyncOperation op)
            {
                if (!_hooked)
                {
                    _hooked = true;
                    Engine.FrameUpdated += Poll;
                    Engine.Resetting += () => _ops.Clear();
                }
                _ops.Add(op);
            }

            private static void Poll()
            {
                foreach (AsyncOperation op in _ops.ToArray())
                    if (op.isDone) _ops.Remove(op);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Host API: an asset that Resources.Load finds under the path.</summary>
        public static void Register(string path, Object asset) { _assets[path] = asset; }

        public static T Load<T>(string path) where T : Object
        {
            if (_assets.TryGetValue(path, out Object asset))
            {
                if (asset is T t) return t;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            }
            // Art that is not here is a blank placeholder.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank(path);
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)new Texture2D(1, 1) { name = path };
            if (typeof(T) == typeof(AudioClip)) return (T)(Object)AudioClip.Blank(path);
            return null;
        }

        public static Object Load(string path) { return Load<Object>(path); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(() => true); }

        internal static void Reset() { _assets.Clear(); }
    }
}
