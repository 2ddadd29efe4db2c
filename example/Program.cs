// The start: dotnet run --project example [-- FILE] [--screen WxH] [--prefs FILE]
using System;
using System.IO;
using UnityEngine;

public static class Scenes
{
	public const string Boot = "boot";	// the first scene: the store, then the menu
	public const string Menu = "menu";

	// Seeds Random (a session plays the same every time), sets the screen, registers the scenes (the menu, then the levels),
	// loads the first scene, one frame later the menu, and lets it settle.
	public static void Start(int width = 320, int height = 480)
	{
		UnityEngine.Random.InitState(7);
		Screen.SetResolution(width, height);
		MenuScene.Register();
		Levels.Register();
		Engine.LoadScene(Boot);
		Engine.Frame();
		Engine.LoadScene(Menu);
		Engine.Run(1f);
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		string file = null;
		int width = 320, height = 480;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--screen" && i + 1 < args.Length)
			{
				string[] wh = args[++i].ToLowerInvariant().Split('x');
				if (wh.Length != 2 || !int.TryParse(wh[0], out width) || !int.TryParse(wh[1], out height))
				{
					Console.Error.WriteLine("--screen wants WIDTHxHEIGHT, e.g. 480x800");
					return 2;
				}
			}
			else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
			else if (file == null) file = args[i];
			else { Console.Error.WriteLine("usage: dotnet run --project example [-- FILE] [--screen WxH] [--prefs FILE]"); return 2; }
		}
		TextReader input = Console.In;
		if (file != null)
		{
			if (!File.Exists(file)) { Console.Error.WriteLine("no file " + file); return 2; }
			input = new StreamReader(file);
		}
		Scenes.Start(width, height);
		new Host().Run(input);
		return 0;
	}
}
