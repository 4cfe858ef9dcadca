using System;
using UnityEngine;

/// <summary>
/// Starts the game: loads the scene and plays the commands read from standard input, one a line.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Session session = new Session();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			session.Execute(line);
		}
		Engine.Quit();
	}
}
