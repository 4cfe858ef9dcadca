using UnityEngine;

/// <summary>
/// A pooled object: it goes back to its pool (inactive) once its life time is over.
/// </summary>
public class PoolGameObject : MonoBehaviour
{
	public float lifeTime = 0.5f;
	[HideInInspector] public float spawnTime;

	void Update()
	{
		if (Time.time - spawnTime >= lifeTime)
		{
			gameObject.SetActive(false);
		}
	}
}
