// Stand-in for com.kleberswf.lib.core (a component-singleton library): Singleton<T> finds the one instance in
// the scene, else makes it from the prefab that [Prefab] names (Resources), else on a new object.
using System;
using UnityEngine;

namespace com.kleberswf.lib.core
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PrefabAttribute : Attribute
    {
        public readonly string Name;
        public readonly bool Persistent;

        public PrefabAttribute(string name, bool persistent = true)
        {
            Name = name;
            Persistent = persistent;
        }
    }

    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static bool IsAwake { get { return _instance != null; } }

        public static T Instance
        {
            get
            {
                if (_instance != null) return _instance;
                _instance = FindObjectOfType<T>();
                if (_instance != null) return _instance;

                var attribute = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                GameObject prefab = attribute == null ? null : Resources.Load<GameObject>(attribute.Name);
                GameObject go;
                if (prefab != null)
                {
                    go = Instantiate(prefab);
                    go.name = attribute.Name;
                    _instance = go.GetComponent<T>();
                }
                else
                {
                    go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                }
                if (attribute == null || attribute.Persistent) DontDestroyOnLoad(go);
                return _instance;
            }
        }

        /// <summary>The first instance is the one; a second copy removes itself.</summary>
        protected virtual void Awake()
        {
            if (_instance == null) _instance = this as T;
            else if (_instance != this) Destroy(gameObject);
        }

        /// <summary>Makes sure the instance exists.</summary>
        public virtual void Touch() { }

        protected virtual void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }
    }
}
