using UnityEngine;

public class PauseManager : MonoBehaviour
{
	public static PauseManager instance;

	public GameObject pauseMenu;

	void Awake()
	{
		Time.timeScale = 1f;
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}

	public void SetPause(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
		pauseMenu.SetActive(pause);
	}

	public void UnPauseWithoutMenu()
	{
		Time.timeScale = 1f;
		pauseMenu.SetActive(false);
	}
}
