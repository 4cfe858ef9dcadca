using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on the scene object "Obstacles": while a run lasts it stacks random chunks of the current
/// chunk type above the top of the camera view, as its children.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;

	public eChunkType _chunkType;
	public GameObject[] normalChunks;
	public GameObject[] giftyChunks;
	public float chunkHeight = 10f;

	private GameObject[] currentChunks;
	private List<GameObject> levels = new List<GameObject>();
	private float nextLevelY;
	private IEnumerator spawnRoutine;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}

	IEnumerator Start()
	{
		while (GameManager.instance == null)
		{
			yield return null;
		}

		GameManager.instance.StartGameEvent += StartLevels;
		GameManager.instance.FinishGameEvent += StopLevels;
	}

	public void SetCurrentChunks()
	{
		currentChunks = _chunkType == eChunkType.Gifty ? giftyChunks : normalChunks;
	}

	void StartLevels()
	{
		nextLevelY = ViewTop() + chunkHeight / 2;
		spawnRoutine = SpawnLevelsRutine();
		StartCoroutine(spawnRoutine);
	}

	void StopLevels()
	{
		StopCoroutine(spawnRoutine);
	}

	float ViewTop()
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
	}

	IEnumerator SpawnLevelsRutine()
	{
		while (true)
		{
			while (nextLevelY - chunkHeight / 2 < ViewTop() + chunkHeight)
			{
				GameObject level = Instantiate(currentChunks[Random.Range(0, currentChunks.Length)], new Vector3(0, nextLevelY, 0), Quaternion.identity);
				level.transform.parent = transform;
				levels.Add(level);
				nextLevelY += chunkHeight;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Removes the chunks around the balloon, so a continued balloon does not reappear in a hazard.
	/// </summary>
	public void RemoveNearLevels()
	{
		float playerY = PlayerController.instance.transform.position.y;
		for (int i = levels.Count - 1; i >= 0; i--)
		{
			if (levels[i] != null && Mathf.Abs(levels[i].transform.position.y - playerY) < chunkHeight)
			{
				Destroy(levels[i]);
				levels.RemoveAt(i);
			}
		}
	}
}
