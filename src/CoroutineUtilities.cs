using UnityEngine;
using System.Collections;

public static class CoroutineUtilities
{
	/// <summary>
	/// Waits in real time, so it runs on while the game is paused (timeScale 0).
	/// </summary>
	public static IEnumerator WaitForRealTime(float delay)
	{
		float pauseEndTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return null;
		}
	}
}
