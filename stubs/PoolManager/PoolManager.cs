// Stand-in for the PoolManager add-on (PathologicalGames, object pools): only what the game calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        // The living pools by poolName; each SpawnPool adds itself on Awake and leaves on OnDestroy.
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        // Every instance this pool made, with the prefab it came from.
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        readonly List<Transform> despawned = new List<Transform>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            SpawnPool registered;
            if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
            {
                PoolManager.Pools.Remove(poolName);
            }
        }

        /// <summary>
        /// Spawn and Despawn send the instance no OnSpawned or OnDespawned message.
        /// PathologicalGames' PoolManager sends these messages to the instance.
        /// </summary>
        public Transform Spawn(GameObject prefab)
        {
            despawned.RemoveAll(t => t == null);
            Transform inst = despawned.Find(t => prefabOf[t] == prefab);
            if (inst != null)
            {
                despawned.Remove(inst);
            }
            else
            {
                inst = Object.Instantiate(prefab).transform;
                prefabOf[inst] = prefab;
            }
            inst.parent = transform;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform inst)
        {
            if (inst == null || !prefabOf.ContainsKey(inst))
            {
                Debug.LogWarning(poolName + ": " + (inst == null ? "null" : inst.name) + " was not spawned by this pool");
                return;
            }
            if (despawned.Contains(inst))
            {
                return;
            }
            inst.gameObject.SetActive(false);
            inst.parent = transform;
            despawned.Add(inst);
        }

        public void DespawnAll()
        {
            foreach (Transform inst in new List<Transform>(prefabOf.Keys))
            {
                if (inst != null)
                {
                    Despawn(inst);
                }
            }
        }
    }
}
