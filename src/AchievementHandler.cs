/*
 * Keeps one AchievementHandler and records each achievement once in PlayerPrefs under
 * "ACHIEVEMENT_" plus its name, logging it only the first time.
 */
using UnityEngine;

public class AchievementHandler : MonoBehaviour
{
	public static AchievementHandler instance;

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

	public void CheckAchiev(eAchievements achievement)
	{
		string key = "ACHIEVEMENT_" + achievement;
		if (PlayerPrefs.GetInt(key) == 1)
		{
			return;
		}

		PlayerPrefs.SetInt(key, 1);
		Debug.Log("Achievement unlocked: " + achievement);
	}
}
