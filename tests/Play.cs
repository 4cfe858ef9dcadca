using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example program from a fresh engine state, its commands and what it printed.
/// </summary>
public sealed class Play : IDisposable
{
	static readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	readonly Session session;

	public Play()
	{
		Console.SetOut(output);
		Environment.SetEnvironmentVariable("ADS_READY", null);
		UnityEngine.Random.InitState(3);
		session = new Session();
	}

	public static GameManager Game { get { return GameManager.instance; } }
	public static PlayerController Balloon { get { return PlayerController.instance; } }
	public static GameEvents Events { get { return GameEvents.instance; } }

	/// <summary>Runs the commands and gives back what they printed.</summary>
	public string Run(params string[] lines)
	{
		int from = output.GetStringBuilder().Length;
		session.Run(lines);
		return output.ToString().Substring(from);
	}

	/// <summary>The menu, with the patch notes already seen.</summary>
	public string Menu(params string[] prefs)
	{
		Run(prefs);
		return Run("pref 1.3 1", "wait 1");
	}

	/// <summary>From the menu, a run without the tutorial, started by holding the rope.</summary>
	public string StartRun(params string[] prefs)
	{
		Run(prefs);
		return Run("pref 1.3 1", "pref TutorialDisabled 1", "wait 1", "touch 360 800", "wait 0.3", "release", "wait 0.3");
	}

	public static bool Shown(string name) { return GameObject.Find(name) != null; }

	public static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

	/// <summary>Climbs (the camera follows) until a chunk holding the named part is above, and gives it back.</summary>
	public GameObject Ahead(string part)
	{
		for (int i = 0; i < 20; i++)
		{
			foreach (Collider2D c in GameObject.Find("Obstacles").GetComponentsInChildren<Collider2D>())
			{
				if (c.name == part && c.enabled && c.transform.position.y > Balloon.transform.position.y + 2)
					return c.gameObject;
			}
			Hold(Balloon.transform.position + new Vector3(0, 10, 0));
		}
		return null;
	}

	/// <summary>Brings the balloon just below the point (the camera follows), then to it, still, for a frame each.</summary>
	public void Hold(Vector3 point)
	{
		foreach (float below in new[] { 1.5f, 0f })
		{
			Balloon.transform.position = point - new Vector3(0, below, 0);
			Balloon.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			Engine.Frame();
		}
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("ADS_READY", null);
		Assert.Empty(Engine.Errors);
	}
}
