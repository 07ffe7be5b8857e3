// The start: does the engine's part that Unity would. It puts the scene builders in the build list,
// loads scene 0 and turns commands read from standard input into taps, moves and frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Execute(line);
	}

	/// <summary>Fills the build list and loads scene 0.</summary>
	public static void Start()
	{
		Engine.Scenes.Clear();
		Engine.Scenes.AddRange(new Action[] { Scenes.Menu, Scenes.Gameplay, Scenes.Environment, Scenes.Environment });
		SceneManager.LoadScene(0);
		Engine.Frame();
	}

	/// <summary>click OBJECT METHOD [ARG], slide OBJECT VALUE, move OBJECT X Y Z, wait SECONDS, show.</summary>
	public static void Execute(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		GameObject target = w.Length > 1 ? Engine.Live.FirstOrDefault(g => g.name == w[1]) : null;
		if (w[0] != "wait" && w[0] != "show" && !target)
		{
			Console.WriteLine("no object " + (w.Length > 1 ? w[1] : ""));
			return;
		}
		switch (w[0])
		{
			case "click": Engine.Send(target, w[2], w.Skip(3).ToArray()); break;
			case "slide": target.GetComponent<Slider>().value = Number(w[2]); break;
			case "move": target.transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4])); break;
			case "wait": Engine.Run(Number(w[1])); break;
			case "show": Show(); break;
			default: Console.WriteLine("commands: click, slide, move, wait, show"); break;
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The active objects as a tree, each with its offset from its parent, text, fill, slider, health and animator values; then the PlayerPrefs.</summary>
	static void Show()
	{
		foreach (var g in Engine.Live.Where(g => !g.transform.parent)) Show(g.transform, "");
		foreach (var p in PlayerPrefs.All) Console.WriteLine("PlayerPrefs " + p.Key + " = " + p.Value);
	}

	static void Show(Transform t, string indent)
	{
		GameObject g = t.gameObject;
		if (!g.activeSelf) return;
		string line = indent + g.name + (t.localPosition == Vector3.zero ? "" : " at " + t.localPosition);
		if (g.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
		if (g.GetComponent<Image>() is Image image) line += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
		if (g.GetComponent<Slider>() is Slider slider) line += " value " + slider.value.ToString(CultureInfo.InvariantCulture);
		if (g.GetComponent<FPSWeapons.PlayerController>() is FPSWeapons.PlayerController player) line += " health " + player.getHealth();
		if (g.GetComponent<Animator>() is Animator anim && anim.ToString() != "") line += " [" + anim + "]";
		Console.WriteLine(line);
		foreach (Transform child in t) Show(child, indent + "  ");
	}
}
