/*
 * Loads the menu scene and runs one frame, then feeds each trimmed line of standard input to Run
 * until input ends or Engine.running is false; a first word that no case names does nothing.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: plays Unity's part. Loads the menu, then reads a command a line from standard input until quit.
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Engine.Load("menu");
		Engine.Frame();
		string line;
		while (Engine.running && (line = Console.ReadLine()) != null)
		{
			Run(line.Trim());
		}
		Engine.Quit();
	}

	static void Run(string line)
	{
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		// slide and axis split rest at its last space into a name and an invariant-culture number,
		// so "slide Speed 2.5" gives cut 5, name "Speed", value 2.5.
		int cut = rest.LastIndexOf(' ');
		switch (words[0])
		{
			case "click":
				Engine.Click(rest);
				break;
			case "slide":
				Engine.Slide(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
				break;
			case "key":
				Engine.Key(rest);
				break;
			case "axis":
				Engine.Axis(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
				break;
			case "mouse":
				Engine.Mouse(rest);
				break;
			case "wait":
				Engine.Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "screen":
				Console.WriteLine(string.Join(Environment.NewLine, Engine.screen));
				break;
			case "quit":
				Engine.Quit();
				break;
		}
	}
}
