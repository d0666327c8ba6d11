// Stands in for PoolManager (PathologicalGames): named SpawnPools that reuse despawned copies of prefabs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static SpawnPoolsDict Pools { get; } = new SpawnPoolsDict();
    }

    /// <summary>The live pools by name.</summary>
    public class SpawnPoolsDict
    {
        internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>The pool of that name, or null.</summary>
        public SpawnPool this[string key] => pools.TryGetValue(key, out SpawnPool pool) ? pool : null;
    }

    /// <summary>Registers itself in PoolManager.Pools under its object's name while it lives.</summary>
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>Every copy made, with the prefab it was made from.</summary>
        readonly Dictionary<Transform, GameObject> made = new Dictionary<Transform, GameObject>();
        readonly HashSet<Transform> despawned = new HashSet<Transform>();

        void Awake()
        {
            PoolManager.Pools.pools[gameObject.name] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools[gameObject.name] == this)
            {
                PoolManager.Pools.pools.Remove(gameObject.name);
            }
        }

        /// <summary>A despawned copy of prefab if there is one, else a new copy under the pool; active.</summary>
        public Transform Spawn(GameObject prefab)
        {
            Transform copy = null;
            foreach (Transform t in despawned)
            {
                if (t != null && made[t] == prefab)
                {
                    copy = t;
                    break;
                }
            }
            despawned.RemoveWhere(t => t == null || t == copy);
            if (copy == null)
            {
                copy = Instantiate(prefab, transform).transform;
                made[copy] = prefab;
            }
            copy.gameObject.SetActive(true);
            return copy;
        }

        /// <summary>Deactivates instance and puts it back under the pool.</summary>
        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            if (made.ContainsKey(instance))
            {
                despawned.Add(instance);
            }
        }

        /// <summary>Despawns instance after seconds, if it is still out then.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && !despawned.Contains(instance))
            {
                Despawn(instance);
            }
        }
    }
}
