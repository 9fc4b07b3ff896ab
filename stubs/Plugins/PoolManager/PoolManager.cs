// Stand-in for PoolManager (PathologicalGames, object pooling plug-in): a small replacement written
// for this project, not the real library. Pools are found by name; a pool holds prefabs by name and
// reuses despawned (deactivated) instances before cloning the prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        /// <summary>Host side: makes a pool on a new GameObject named poolName + "Pool" and registers it.</summary>
        public SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }
    }

    public class PrefabsDict : Dictionary<string, Transform>
    {
    }

    /// <summary>One prefab's instances: those in use and those waiting to be reused.</summary>
    public class PrefabPool
    {
        public readonly Transform prefab;
        internal readonly List<Transform> spawnedList = new List<Transform>();
        internal readonly List<Transform> despawnedList = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        /// <summary>A copy of the instances in use.</summary>
        public List<Transform> spawned { get { return new List<Transform>(spawnedList); } }

        /// <summary>A copy of the instances waiting for reuse.</summary>
        public List<Transform> despawned { get { return new List<Transform>(despawnedList); } }
    }

    /// <summary>A pool on a GameObject; it registers itself in PoolManager.Pools under poolName (or its object's
    /// name without a trailing "Pool"). As a list it holds the spawned instances in spawn order.</summary>
    public class SpawnPool : MonoBehaviour, IList<Transform>
    {
        public string poolName = "";
        public readonly PrefabsDict prefabs = new PrefabsDict();
        public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
        private readonly List<Transform> spawned = new List<Transform>();

        protected void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                string n = gameObject.name;
                poolName = n.EndsWith("Pool") ? n.Substring(0, n.Length - 4) : n;
            }
            PoolManager.Pools[poolName] = this;
        }

        protected void OnDestroy()
        {
            SpawnPool registered;
            if (PoolManager.Pools.TryGetValue(poolName, out registered) && ReferenceEquals(registered, this))
            {
                PoolManager.Pools.Remove(poolName);
            }
        }

        /// <summary>Host side: adds a prefab, under its own name unless one is given.</summary>
        public PrefabPool AddPrefab(Transform prefab, string prefabName = null)
        {
            string key = prefabName ?? prefab.name;
            PrefabPool prefabPool = new PrefabPool(prefab);
            prefabs[key] = prefab;
            prefabPools[key] = prefabPool;
            return prefabPool;
        }

        /// <summary>Reuses a despawned instance of the prefab, or clones it under the pool; placed and activated.</summary>
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            PrefabPool prefabPool = prefabPools[prefabName];
            prefabPool.despawnedList.RemoveAll(t => t == null);
            Transform inst;
            if (prefabPool.despawnedList.Count > 0)
            {
                inst = prefabPool.despawnedList[0];
                prefabPool.despawnedList.RemoveAt(0);
            }
            else
            {
                GameObject clone = UnityEngine.Object.Instantiate(prefabPool.prefab.gameObject) as GameObject;
                clone.name = prefabName + (prefabPool.spawnedList.Count + 1).ToString("000");
                inst = clone.transform;
                inst.parent = transform;
            }
            inst.position = pos;
            inst.rotation = rot;
            prefabPool.spawnedList.Add(inst);
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and keeps it for reuse; others are ignored.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawnedList.Remove(instance))
                {
                    spawned.Remove(instance);
                    prefabPool.despawnedList.Add(instance);
                    instance.gameObject.SetActive(false);
                    return;
                }
            }
        }

        public void DespawnAll()
        {
            foreach (Transform instance in spawned.ToArray()) Despawn(instance);
        }

        public bool IsSpawned(Transform instance) { return instance != null && spawned.Contains(instance); }

        public int Count { get { return spawned.Count; } }

        public Transform this[int index]
        {
            get { return spawned[index]; }
            set { throw new NotSupportedException("Spawn instances through Spawn."); }
        }

        public bool IsReadOnly { get { return true; } }
        public int IndexOf(Transform item) { return spawned.IndexOf(item); }
        public bool Contains(Transform item) { return spawned.Contains(item); }
        public void CopyTo(Transform[] array, int arrayIndex) { spawned.CopyTo(array, arrayIndex); }
        public IEnumerator<Transform> GetEnumerator() { return spawned.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return spawned.GetEnumerator(); }
        public void Add(Transform item) { throw new NotSupportedException("Spawn instances through Spawn."); }
        public void Insert(int index, Transform item) { throw new NotSupportedException("Spawn instances through Spawn."); }
        public bool Remove(Transform item) { throw new NotSupportedException("Despawn instances through Despawn."); }
        public void RemoveAt(int index) { throw new NotSupportedException("Despawn instances through Despawn."); }
        public void Clear() { throw new NotSupportedException("Despawn instances through DespawnAll."); }
    }
}
