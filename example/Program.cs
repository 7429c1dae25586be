using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player: loads level 0, then runs one command a line from standard input, each in at least
/// one frame. End of input quits the game, which saves.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.levels.Add(Level0.Build);
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				Run(words);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.Error.WriteLine("usage: frames N | press X Y | release X Y | key NAME | send OBJECT METHOD | dump");
			}
		}
		Host.Quit();
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				Host.Frames(int.Parse(words[1]));
				return;
			case "press":
				Host.Press(Number(words[1]), Number(words[2]));
				break;
			case "release":
				Host.Release(Number(words[1]), Number(words[2]));
				break;
			case "key":
				Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "send":
				Host.Send(words[1], words[2]);
				break;
			case "dump":
				Console.Write(Host.Dump());
				break;
			default:
				throw new ArgumentException(words[0]);
		}
		Host.Frame();
	}

	private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
}
