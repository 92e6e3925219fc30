// The start: does the host's part for the game's scripts. It builds the scenes, loads Scene_Menu and
// drives frames from typed commands, one a line (see README.md).
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Engine.Load("Scene_Menu");
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
			case "hold":
				string[] held = rest.Split(' ');
				Input.Hold(held[0], held.Length > 1 ? float.Parse(held[1]) : 1);
				break;
			case "release":
				Input.Release(rest);
				break;
			case "click":
				Engine.Click(rest);
				break;
			case "type":
				Engine.Type(rest);
				break;
			case "run":
				for (int i = rest == "" ? 1 : int.Parse(rest); i > 0 && !Engine.HasQuit; i--)
					Engine.Frame();
				Engine.Lines.ForEach(Console.WriteLine);
				break;
			case "objects":
				foreach (GameObject go in Engine.Objects)
					Console.WriteLine(Describe(go));
				break;
			default:
				Console.WriteLine("commands: hold NAME [VALUE], release NAME, click TEXT, type TEXT, run [N], objects");
				break;
			}
		}
	}

	// Name, position, the components that are switched off and each playing sound with its pitch.
	static string Describe(GameObject go)
	{
		string text = go.name + " " + go.transform.position;
		foreach (Behaviour behaviour in go.GetComponents<Behaviour>())
			if (!behaviour.enabled)
				text += " off:" + behaviour.GetType().Name;
		foreach (AudioSource sound in go.GetComponents<AudioSource>())
			if (sound.isPlaying)
				text += " playing:" + sound.clip.name + " pitch " + sound.pitch.ToString("F2");
		return text;
	}
}
