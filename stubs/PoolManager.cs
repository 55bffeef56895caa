// Stand-in for the PoolManager plugin (PathologicalGames): pools by name; Spawn reuses a
// despawned instance or clones the prefab under the pool and sends OnSpawned; Despawn sends
// OnDespawned and deactivates, at once or after a delay; a destroyed pool destroys its instances.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPoolsDict {
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string name] {
			get {
				SpawnPool p;
				if(pools.TryGetValue(name, out p) && p != null) return p;
				throw new KeyNotFoundException("A SpawnPool with the name '" + name + "' not found.");
			}
		}
		public bool ContainsKey(string name) { return pools.ContainsKey(name) && pools[name] != null; }
		/// <summary>Adds a pool with the given name to the object.</summary>
		public SpawnPool Create(string name, GameObject owner) {
			creating = name;
			SpawnPool p = owner.AddComponent<SpawnPool>();
			creating = null;
			return p;
		}
		internal static string creating;
		internal void Add(SpawnPool p) { pools[p.poolName] = p; }
		internal void Remove(SpawnPool p) {
			SpawnPool cur;
			if(pools.TryGetValue(p.poolName, out cur) && (object)cur == p) pools.Remove(p.poolName);
		}
	}

	public static class PoolManager {
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class PrefabPool {
		public Transform prefab;
		public int preloadAmount = 1;
		public readonly List<Transform> spawned = new List<Transform>();
		public readonly List<Transform> despawned = new List<Transform>();
		internal SpawnPool pool;

		public PrefabPool() { }
		public PrefabPool(Transform prefab) { this.prefab = prefab; }

		internal Transform Make() {
			Transform t = ((GameObject)Object.Instantiate(prefab.gameObject, pool.transform)).transform;
			// Every instance gets the bare prefab name here, while PoolManager adds a running
			// three-digit count to each instance's name.
			t.name = prefab.name;
			return t;
		}
		internal void Preload() {
			for(int i = spawned.Count + despawned.Count; i < preloadAmount; i++) {
				Transform t = Make();
				t.gameObject.SetActive(false);
				despawned.Add(t);
			}
		}
	}

	public class SpawnPool : MonoBehaviour {
		public string poolName = string.Empty;
		public bool dontDestroyOnLoad;
		public readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
		readonly List<KeyValuePair<Transform, float>> timed = new List<KeyValuePair<Transform, float>>();

		void Awake() {
			if(dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
			if(string.IsNullOrEmpty(poolName)) poolName = SpawnPoolsDict.creating ?? gameObject.name.Replace("Pool", string.Empty);
			PoolManager.Pools.Add(this);
		}
		// As the library does, a destroyed pool destroys every instance it made.
		void OnDestroy() {
			PoolManager.Pools.Remove(this);
			foreach(PrefabPool p in prefabPools.Values)
				foreach(Transform t in p.spawned.Concat(p.despawned)) PlayerLoop.DestroyNow(t.gameObject);
		}

		public PrefabPool CreatePrefabPool(PrefabPool prefabPool) {
			PrefabPool existing;
			if(prefabPools.TryGetValue(prefabPool.prefab.name, out existing)) return existing;
			prefabPool.pool = this;
			prefabPools[prefabPool.prefab.name] = prefabPool;
			prefabPool.Preload();
			return prefabPool;
		}

		PrefabPool PoolOf(Transform prefab) {
			PrefabPool p;
			if(!prefabPools.TryGetValue(prefab.name, out p)) p = CreatePrefabPool(new PrefabPool(prefab) { preloadAmount = 0 });
			return p;
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, prefab.position, prefab.rotation); }
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) {
			PrefabPool p = PoolOf(prefab);
			Transform inst = null;
			while(p.despawned.Count > 0 && inst == null) {
				inst = p.despawned[0];
				p.despawned.RemoveAt(0);
			}
			if(inst == null) inst = p.Make();
			inst.position = pos;
			inst.rotation = rot;
			p.spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance) {
			foreach(PrefabPool p in prefabPools.Values) {
				if(!p.spawned.Remove(instance)) continue;
				p.despawned.Add(instance);
				instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
				instance.gameObject.SetActive(false);
				return;
			}
			Debug.LogError(poolName + " SpawnPool: " + instance.name + " is not a spawned instance; destroying it.");
			Destroy(instance.gameObject);
		}
		public void Despawn(Transform instance, float seconds) {
			timed.Add(new KeyValuePair<Transform, float>(instance, Time.time + seconds));
		}

		public bool IsSpawned(Transform instance) {
			foreach(PrefabPool p in prefabPools.Values) if(p.spawned.Contains(instance)) return true;
			return false;
		}

		void Update() {
			foreach(KeyValuePair<Transform, float> d in timed.ToArray()) {
				if(d.Value > Time.time + 1e-4f) continue;
				timed.Remove(d);
				if(d.Key != null && IsSpawned(d.Key)) Despawn(d.Key);
			}
		}
	}
}
