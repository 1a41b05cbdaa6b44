using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARRETRA.Tests
{
    /// <summary>Base of the tests: a fresh engine and an empty app data folder for each test.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath;

        protected EngineTest()
        {
            Engine.Reset();
            Debug.Echo = false;
            lock (Debug.Lines) Debug.Lines.Clear();
            DataPath = Path.Combine(Path.GetTempPath(), "garretra-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataPath;
            PlayerPrefs.Reload();
            Application.OpenedUrls.Clear();
            Application.QuitRequested = false;
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        /// <summary>A new object, inactive until the test has wired it (as a scene's objects are before Awake).</summary>
        protected static GameObject Make(string name, Transform parent = null, bool ui = true)
        {
            var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        protected static bool Logged(string text)
        {
            lock (Debug.Lines) return Debug.Lines.Exists(l => l.Contains(text));
        }
    }
}
