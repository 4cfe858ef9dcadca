using UnityEngine;
using System.Collections.Generic;

public class SimplePool : MonoBehaviour
{
	public PoolGameObject prefab;

	private List<PoolGameObject> pooled = new List<PoolGameObject>();

	public PoolGameObject Spawn(Transform parent, Vector3 position, Quaternion rotation)
	{
		PoolGameObject item = pooled.Find(free => free != null && !free.gameObject.activeSelf);
		if (item == null)
		{
			item = Instantiate(prefab, position, rotation);
			pooled.Add(item);
		}

		item.transform.parent = parent;
		item.transform.position = position;
		item.spawnTime = Time.time;
		item.gameObject.SetActive(true);
		return item;
	}
}
