// Stand-in for PoolManager (Path-o-logical Games): named pools that spawn and despawn instances of their prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            EngineHost.OnReset += Pools.Clear;
        }
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(key, out pool)) return pool;
                throw new KeyNotFoundException("A SpawnPool with the name '" + key + "' not found.");
            }
        }

        internal void Add(SpawnPool pool) { pools[pool.name] = pool; }
        internal void Clear() { pools.Clear(); }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool p;
            if (pools.TryGetValue(pool.name, out p) && ReferenceEquals(p, pool)) pools.Remove(pool.name);
        }
    }

    /// <summary>A pool named after its GameObject.</summary>
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The prefabs this pool spawns, found by name (scene data: the host fills it before activating the pool).</summary>
        public List<Transform> prefabs = new List<Transform>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

        void Awake()
        {
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        /// <summary>Reuses a despawned instance of the prefab, or makes a new one named prefab name + number (Text_A001);
        /// either starts at the world origin, unturned, as PoolManager's Spawn(prefab) gives it.</summary>
        public Transform Spawn(string prefabName)
        {
            var prefab = prefabs.Find(p => p != null && p.name == prefabName);
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + name + ": no prefab named " + prefabName);
                return null;
            }
            Transform inst = null;
            int count = 0;
            foreach (var kv in new List<KeyValuePair<Transform, Transform>>(prefabOf))
            {
                if (kv.Key == null) { prefabOf.Remove(kv.Key); spawned.Remove(kv.Key); continue; }
                if (kv.Value != prefab) continue;
                count++;
                if (inst == null && !spawned.Contains(kv.Key)) inst = kv.Key;
            }
            if (inst == null)
            {
                inst = Instantiate(prefab.gameObject).transform;
                inst.name = prefab.name + (count + 1).ToString("000");
                prefabOf[inst] = prefab;
            }
            spawned.Add(inst);
            inst.parent = transform;
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and moves it under parent, ready for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + name + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
                return;
            }
            instance.gameObject.SetActive(false);
            instance.parent = parent;
        }

        public void DespawnAll()
        {
            foreach (var inst in spawned.ToArray())
            {
                if (inst == null) spawned.Remove(inst);
                else Despawn(inst, transform);
            }
        }
    }
}
