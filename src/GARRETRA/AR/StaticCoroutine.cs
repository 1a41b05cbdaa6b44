using System.Collections;
using UnityEngine;

namespace GARRETRA.AR
{
    /// <summary>
    /// Runs coroutines for code that is not bound to a scene object, on one hidden object that is kept
    /// across scenes.
    /// </summary>
    public class StaticCoroutine : MonoBehaviour
    {
        private static StaticCoroutine _runner;

        /// <summary>
        /// Starts the routine and hands it back, so the caller can go on setting it up; it runs up to its
        /// first yield at once.
        /// </summary>
        public static T StartStaticCoroutine<T>(T routine) where T : IEnumerator
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("StaticCoroutine");
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<StaticCoroutine>();
            }

            _runner.StartCoroutine(routine);
            return routine;
        }
    }
}
