// Stand-in for UnityPatterns' object pool: Spawn takes a recycled copy of the prefab or makes a new one;
// Recycle deactivates the copy and keeps it for the next Spawn of the same prefab.
using System.Collections.Generic;
using UnityEngine;

namespace UnityPatterns
{
    public static class ObjectPoolExtensions
    {
        private static readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

        private static GameObject Take(GameObject prefab)
        {
            if (_free.TryGetValue(prefab, out Stack<GameObject> stack))
                while (stack.Count > 0)
                {
                    GameObject go = stack.Pop();
                    // Out of wherever it was recycled, at the root as a new copy is.
                    if (go != null) { go.transform.SetParent(null, false); return go; }
                }
            GameObject made = Object.Instantiate(prefab);
            _prefabOf[made] = prefab;
            return made;
        }

        public static GameObject Spawn(this GameObject prefab, Transform parent)
        {
            GameObject go = Take(prefab);
            go.transform.SetParent(parent, false);
            go.SetActive(true);
            return go;
        }

        public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
        {
            GameObject go = Take(prefab);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        public static T Spawn<T>(this T prefab) where T : Component
        {
            GameObject go = Take(prefab.gameObject);
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        public static void Recycle(this GameObject obj)
        {
            if (!_prefabOf.TryGetValue(obj, out GameObject prefab)) { Object.Destroy(obj); return; }
            obj.SetActive(false);
            if (!_free.TryGetValue(prefab, out Stack<GameObject> stack)) _free[prefab] = stack = new Stack<GameObject>();
            stack.Push(obj);
        }
    }
}
