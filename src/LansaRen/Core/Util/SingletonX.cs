using UnityEngine;

namespace LansaRen.Core.Util
{
    /// <summary>
    /// Component singleton of the LansaRen library: the first instance found in the scene, else a new
    /// object that holds it and lives across scene loads.
    /// </summary>
    public class SingletonX<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject holder = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(holder);
                        _instance = holder.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
