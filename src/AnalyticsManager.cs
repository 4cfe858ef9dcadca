/*
 * Sends custom analytics events, copying the string data into the object-valued dictionary that
 * Analytics.CustomEvent takes. With no data it passes null.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;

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

	public void LogEvent(string eventName, Dictionary<string, string> data = null)
	{
		Dictionary<string, object> eventData = null;
		if (data != null)
		{
			eventData = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> pair in data)
			{
				eventData[pair.Key] = pair.Value;
			}
		}
		Analytics.CustomEvent(eventName, eventData);
	}
}
