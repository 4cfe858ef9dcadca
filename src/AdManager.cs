/*
 * Shows rewarded video ads through Unity Ads and reports the outcome through three events.
 * InitializeAds, also reached through startFyberSDK, initializes with gameId. showVideoButton
 * shows the "rewardedVideo" placement, and HandleShowResult raises the event that matches
 * Finished, Skipped or Failed, doing nothing when that event has no handler.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
	public static AdManager Instance;

	public string gameId;

	public delegate void AdEvent();
	public event AdEvent VideoWatchedEvent;
	public event AdEvent VideoSkipedEvent;
	public event AdEvent VideoFailedEvent;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			// A second copy destroys only this component, not its GameObject.
			Destroy(this);
		}
	}

	public void InitializeAds()
	{
		Advertisement.Initialize(gameId);
	}

	public void startFyberSDK()
	{
		InitializeAds();
	}

	public void showVideoButton()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show("rewardedVideo", options);
	}

	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				if (VideoWatchedEvent != null)
					VideoWatchedEvent.Invoke();
				break;
			case ShowResult.Skipped:
				if (VideoSkipedEvent != null)
					VideoSkipedEvent.Invoke();
				break;
			case ShowResult.Failed:
				if (VideoFailedEvent != null)
					VideoFailedEvent.Invoke();
				break;
		}
	}
}
