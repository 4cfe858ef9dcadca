/*
 * Plays clips on AudioSources it reuses. The main Play picks the first idle source on the target,
 * or on its own object when the target is null, and adds a source only when all of them are busy.
 * The other overloads build on it, randomising pitch and then volume after the defaults of 1 are
 * set. Each returns null when effects are off or the clip is null.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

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

	public AudioSource Play(AudioClip clip, bool loop, GameObject target)
	{
		// A stored 1 means the sound effects are off (SettingsManager).
		if (PlayerPrefs.GetInt("FX") == 1 || clip == null)
		{
			return null;
		}

		GameObject owner = target != null ? target : gameObject;
		AudioSource source = null;
		foreach (AudioSource free in owner.GetComponents<AudioSource>())
		{
			if (!free.isPlaying)
			{
				source = free;
				break;
			}
		}
		if (source == null)
		{
			source = owner.AddComponent<AudioSource>();
		}

		source.clip = clip;
		source.loop = loop;
		source.pitch = 1f;
		source.volume = 1f;
		source.Play();
		return source;
	}

	public AudioSource Play(AudioClip clip, bool loop)
	{
		return Play(clip, loop, null);
	}

	public AudioSource Play(AudioClip clip, float minPitch, float maxPitch, bool loop)
	{
		AudioSource source = Play(clip, loop, null);
		if (source != null)
		{
			source.pitch = Random.Range(minPitch, maxPitch);
		}
		return source;
	}

	public AudioSource Play(AudioClip clip, float minPitch, float maxPitch, float minVolume, float maxVolume)
	{
		AudioSource source = Play(clip, minPitch, maxPitch, false);
		if (source != null)
		{
			source.volume = Random.Range(minVolume, maxVolume);
		}
		return source;
	}

	public void StopMusic()
	{
		if (MusicManager._instance != null)
		{
			MusicManager._instance.GetComponent<AudioSource>().Stop();
		}
	}
}
