using UnityEngine;
using System.Collections.Generic;

public static class ObjectPoolExtensions
{
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Makes an inactive copy of the prefab active again at the position, else a new copy.
	/// </summary>
	public static GameObject Spawn(GameObject prefab, Vector3 position)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		pool.RemoveAll(item => item == null);

		GameObject spawned = pool.Find(item => !item.activeSelf);
		if (spawned == null)
		{
			spawned = Object.Instantiate(prefab, position, Quaternion.identity);
			pool.Add(spawned);
		}

		spawned.transform.position = position;
		spawned.transform.localScale = prefab.transform.localScale;
		PoolGameObject pooled = spawned.GetComponent<PoolGameObject>();
		if (pooled != null)
		{
			pooled.spawnTime = Time.time;
		}
		spawned.SetActive(true);
		return spawned;
	}
}
