using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Utils
{
    /// <summary>
    /// Reuses copies of prefabs: Spawn takes a recycled copy of the prefab (or makes one), Recycle puts it back.
    /// </summary>
    public static class ObjectPoolExtensions
    {
        // recycled copies waiting, by prefab
        private static Dictionary<GameObject, List<GameObject>> pooledObjects =
            new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
        // copies in use, with their prefab
        private static Dictionary<GameObject, GameObject> spawnedObjects =
            new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// A copy of the prefab at that world position (a scene root, as a new copy is).
        /// </summary>
        public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
        {
            T copy = TakeRecycled(prefab);
            if (copy == null)
            {
                copy = Object.Instantiate(prefab, position, Quaternion.identity);
            }
            else
            {
                copy.transform.parent = null;
                copy.transform.position = position;
                copy.gameObject.SetActive(true);
            }
            spawnedObjects.Add(copy.gameObject, prefab.gameObject);
            return copy;
        }

        /// <summary>
        /// A copy of the prefab placed at the origin of the parent.
        /// </summary>
        public static T Spawn<T>(this T prefab, Transform parent) where T : Component
        {
            T copy = TakeRecycled(prefab);
            if (copy == null)
            {
                copy = Object.Instantiate(prefab);
            }
            copy.transform.parent = parent;
            copy.transform.localPosition = Vector3.zero;
            copy.gameObject.SetActive(true);
            spawnedObjects.Add(copy.gameObject, prefab.gameObject);
            return copy;
        }

        /// <summary>
        /// Deactivates the object and keeps it for the next spawn of its prefab.
        /// </summary>
        public static void Recycle(this GameObject obj)
        {
            GameObject prefab;
            List<GameObject> pool;
            if (spawnedObjects.TryGetValue(obj, out prefab))
            {
                spawnedObjects.Remove(obj);
                if (pooledObjects.TryGetValue(prefab, out pool))
                {
                    pool.Add(obj);
                }
            }
            obj.SetActive(false);
        }

        /// <summary>
        /// A recycled copy of the prefab (still inactive), or null.
        /// Copies destroyed meanwhile (e.g. by a scene change) are dropped.
        /// </summary>
        private static T TakeRecycled<T>(T prefab) where T : Component
        {
            ForgetDestroyed();
            List<GameObject> pool;
            if (!pooledObjects.TryGetValue(prefab.gameObject, out pool))
            {
                pooledObjects.Add(prefab.gameObject, new List<GameObject>());
                return null;
            }
            if (pool.Count == 0)
            {
                return null;
            }
            GameObject recycled = pool[0];
            pool.RemoveAt(0);
            return recycled.GetComponent<T>();
        }

        private static void ForgetDestroyed()
        {
            List<GameObject> destroyed = new List<GameObject>();
            foreach (KeyValuePair<GameObject, GameObject> spawned in spawnedObjects)
            {
                if (spawned.Key == null || spawned.Value == null)
                {
                    destroyed.Add(spawned.Key);
                }
            }
            foreach (GameObject spawned in destroyed)
            {
                spawnedObjects.Remove(spawned);
            }

            destroyed.Clear();
            foreach (KeyValuePair<GameObject, List<GameObject>> pool in pooledObjects)
            {
                if (pool.Key == null)
                {
                    destroyed.Add(pool.Key);
                }
                else
                {
                    pool.Value.RemoveAll(pooled => pooled == null);
                }
            }
            foreach (GameObject prefab in destroyed)
            {
                pooledObjects.Remove(prefab);
            }
        }
    }
}
