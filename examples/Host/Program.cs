// The host's part, as the Unity player would do it: it loads the scene (one GameObject carrying GameManager), then
// reads lines from standard input. "frames N" steps N frames, "prefs" prints every PlayerPrefs key and value, and
// any other line "Method [argument]" is sent to the scene's active objects as a button's click would call it; an
// argument that names a GameObject of the scene is also sent as that object. After each line the screen is printed:
// the active panels and dialogs, with the text of each Text and the sprite of each Image in them, hidden ones marked.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

new GameObject("GameManager").AddComponent<GameManager>();
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] words = line.Trim().Split(' ', 2);
	Console.WriteLine("> " + line);
	try
	{
		if (words[0] == "frames")
		{
			UnityPlayer.Frame(int.Parse(words[1]));
		}
		else if (words[0] == "prefs")
		{
			foreach (var pref in PlayerPrefs.All) Console.WriteLine(pref.Key + " = " + pref.Value);
		}
		else if (words[0].Length > 0)
		{
			string argument = words.Length > 1 ? words[1] : null;
			var named = argument == null ? null : GameObject.Find(argument);
			foreach (var root in UnityPlayer.Roots.ToList())
			{
				root.BroadcastMessage(words[0], argument);
				if (named != null) root.BroadcastMessage(words[0], named);
			}
		}
	}
	catch (Exception e)
	{
		Console.WriteLine("Exception: " + e);
	}
	var scene = GameManager.Instance.transform;
	for (int i = 0; i < scene.childCount; i++)
	{
		var panel = scene.GetChild(i).gameObject;
		if (!panel.activeSelf) continue;
		Console.WriteLine("[" + panel.name + "]");
		foreach (var shown in panel.GetComponentsInChildren<Behaviour>(true))
		{
			string hidden = shown.gameObject.activeInHierarchy ? "" : " (hidden)";
			if (shown is Text text) Console.WriteLine("  " + text.gameObject.name + ": " + text.text + hidden);
			if (shown is Image image) Console.WriteLine("  " + image.gameObject.name + " (image): " + (image.sprite?.name ?? "none") + hidden);
		}
	}
}
