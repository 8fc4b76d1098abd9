// Stand-in for PoolManager's (Path-o-logical Games) PathologicalGames.SpawnPool: a pool of
// instances under its own transform; Spawn reuses a despawned instance of the prefab or clones
// the prefab, Despawn deactivates an instance and keeps it for reuse. The instances hear
// "OnSpawned" and "OnDespawned" (BroadcastMessage, so scripts on their children hear it too).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		// The name in PoolManager.Pools; empty means the GameObject's name.
		public string poolName = "";

		readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake()
		{
			if (poolName == "") poolName = name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool entered;
			if (PoolManager.Pools.TryGetValue(poolName, out entered) && ReferenceEquals(entered, this))
				PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = despawned.Find(t => t != null && prefabOf[t] == prefab);
			if (instance != null)
			{
				despawned.Remove(instance);
			}
			else
			{
				// Clones are numbered per pool: "NoticePlus001", "NoticePlus002", ...
				instance = (Transform)Instantiate(prefab, pos, rot);
				instance.name = prefab.name + (prefabOf.Count + 1).ToString("000");
				prefabOf[instance] = prefab;
			}
			instance.parent = transform;
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			spawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
				return;
			}
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.parent = transform;
			instance.gameObject.SetActive(false);
			despawned.Add(instance);
		}

		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(instance);
		}
	}
}
