using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Commands handed from one scene load to the next; each is read once.
/// </summary>
public class DataHolder : MonoBehaviour
{
	public static DataHolder instance;

	private Dictionary<string, string> commands = new Dictionary<string, string>();

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}

	public void SetCommand(string key, string value)
	{
		commands[key] = value;
	}

	public string GetCommand(string key)
	{
		string value;
		if (commands.TryGetValue(key, out value))
		{
			commands.Remove(key);
			return value;
		}
		return null;
	}
}
