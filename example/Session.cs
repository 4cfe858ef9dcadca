/*
 * Turns text commands into host actions for the game. Execute trims and splits a line on spaces,
 * skips blank lines and lines that start with "#", and dispatches on the first word. Touch,
 * release, key and press each advance one engine frame after acting, while wait runs time forward.
 * Press calls a game method by reflection on the object FindObjectOfType returns, and Show prints
 * the game state, the active canvas tree and the sounds now playing. Building a Session builds the
 * scene through Scene.Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part for one run of the game: time, touches, keys, button presses, saved data and
/// the app's pause, one command a line.
/// </summary>
public class Session
{
	public Session()
	{
		Scene.Start();
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
			Execute(line);
	}

	public void Execute(string line)
	{
		// RemoveEmptyEntries lets repeated spaces act as one separator.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		switch (words[0])
		{
			case "wait":
				Engine.RunSeconds(Number(words[1]));
				break;
			case "touch":
				Engine.Touch(Number(words[1]), Number(words[2]));
				Engine.Frame();
				break;
			case "release":
				Engine.Release();
				Engine.Frame();
				break;
			case "tap":
				// A tap is a touch followed by a release, so it takes two frames.
				Execute("touch " + words[1] + " " + words[2]);
				Execute("release");
				break;
			case "key":
				Engine.Key(words[1]);
				Engine.Frame();
				break;
			case "press":
				// Words from the fourth onward are rejoined with single spaces into one argument,
				// so "press T M a b" passes "a b".
				Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
				Engine.Frame();
				break;
			case "pref":
				// The last word is the value and the words between are the key, so "pref Best
				// Score 12" stores the int 12 under "Best Score". A value that is not an integer
				// is stored as a string.
				string key = string.Join(" ", words, 1, words.Length - 2), value = words[words.Length - 1];
				if (int.TryParse(value, out int number))
					PlayerPrefs.SetInt(key, number);
				else
					PlayerPrefs.SetString(key, value);
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				break;
		}
	}

	static float Number(string word)
	{
		// Invariant culture makes "0.5" parse the same under any locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static void Press(string typeName, string methodName, string argument)
	{
		// Looks in the game's assembly first, then in the engine's.
		Type type = typeof(GameManager).Assembly.GetType(typeName) ?? typeof(Engine).Assembly.GetType(typeName);
		MethodInfo find = typeof(UnityEngine.Object).GetMethod("FindObjectOfType").MakeGenericMethod(type);
		object target = type == null ? null : find.Invoke(null, null);
		if (target == null)
		{
			Console.WriteLine("No active " + typeName + " in the scene");
			return;
		}
		MethodInfo method = type.GetMethod(methodName);
		ParameterInfo[] parameters = method.GetParameters();
		// Only the first parameter gets a value, converted from the argument text. A method with
		// no parameters gets null arguments.
		object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
		method.Invoke(target, args);
	}

	static void Show()
	{
		GameManager gm = GameManager.instance;
		if (gm != null)
			Console.WriteLine("state " + gm._gameState + " | score " + gm.score + " | coins " + gm.coins + " | best " + gm.bestScoreText.text + (Time.timeScale == 0 ? " | paused" : ""));
		PlayerController balloon = PlayerController.instance;
		Console.WriteLine(balloon == null ? "balloon: none" : "balloon " + balloon._skinName + " at " + (Vector2)balloon.transform.position + (balloon.die ? " (exploded)" : ""));
		List<string> ui = new List<string>();
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null)
			Describe(canvas.transform, ui);
		Console.WriteLine("ui: " + string.Join(", ", ui));
		List<string> sounds = new List<string>();
		foreach (AudioSource source in Sources())
		{
			if (source.isPlaying)
				sounds.Add(source.clip.name);
		}
		Console.WriteLine("sounds: " + string.Join(", ", sounds));
	}

	/// <summary>
	/// Depth-first. An inactive object is skipped together with its whole subtree. Text appears in
	/// quotes and an Image's sprite name in brackets.
	/// </summary>
	static void Describe(Transform parent, List<string> ui)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			string entry = child.name;
			Text text = child.GetComponent<Text>();
			Image image = child.GetComponent<Image>();
			if (text != null)
				entry += " \"" + text.text + "\"";
			if (image != null && image.sprite != null)
				entry += " [" + image.sprite.name + "]";
			ui.Add(entry);
			Describe(child, ui);
		}
	}

	/// <summary>
	/// Only sources on the objects named "Singletons" and "Player" are gathered.
	/// </summary>
	static List<AudioSource> Sources()
	{
		List<AudioSource> sources = new List<AudioSource>();
		foreach (string name in new[] { "Singletons", "Player" })
		{
			GameObject go = GameObject.Find(name);
			if (go != null)
				sources.AddRange(go.GetComponents<AudioSource>());
		}
		return sources;
	}
}
