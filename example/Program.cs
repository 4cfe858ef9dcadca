using System;
using System.Reflection;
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
			try
			{
				session.Execute(line);
			}
			catch (Exception e)
			{
				Exception cause = e is TargetInvocationException ? e.InnerException : e;
				Console.WriteLine("Command failed: " + cause.GetType().Name + ": " + cause.Message);
			}
		}
		Engine.Quit();
	}
}
