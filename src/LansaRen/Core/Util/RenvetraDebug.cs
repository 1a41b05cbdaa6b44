using UnityEngine;

namespace LansaRen.Core.Util
{
    /// <summary>Log of the LansaRen library; debug lines show only while <see cref="ShowDebug"/> is set.</summary>
    public static class RenvetraDebug
    {
        public static bool ShowDebug = true;

        public static void LogDebug(object message)
        {
            if (ShowDebug)
                Debug.Log(message);
        }

        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
