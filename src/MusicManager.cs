using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public static MusicManager _instance;

	public AudioClip menuMusic;
	public AudioClip gameMusic;

	private AudioSource source;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(this);
			return;
		}

		source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
	}

	public void PlayMenuMusic()
	{
		PlayMusic(menuMusic);
	}

	public void PlayGameMusic()
	{
		PlayMusic(gameMusic);
	}

	void PlayMusic(AudioClip clip)
	{
		// A stored 1 means the music is off (SettingsManager).
		if (PlayerPrefs.GetInt("MUSIC") == 1)
		{
			source.Stop();
			return;
		}
		if (source.clip == clip && source.isPlaying)
		{
			return;
		}

		source.clip = clip;
		source.loop = true;
		source.Play();
	}
}
