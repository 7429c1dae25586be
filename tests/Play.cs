using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a level as the example does, in a data folder (and working directory) of its own, and
/// runs its first frame.
/// </summary>
public static class Play
{
	public static string Start(Action level = null, string dataPath = null)
	{
		Host.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		Directory.SetCurrentDirectory(Host.dataPath);
		Host.levels.Clear();
		Host.levels.Add(level ?? Level0.Build);
		GameManager.state = eGameState.MENU;
		TouchController.doubleClickEnabled = false;
		Host.Start();
		Host.Frame();
		return Host.dataPath;
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>What the action writes to the console.</summary>
	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
