/*
 * Gives each test a freshly started program on empty PlayerPrefs, plus helpers that run text
 * commands and find live objects by name. The static constructor points PLAYERPREFS_FILE at a
 * temporary file once for the whole run. Test parallelism is turned off because every test shares
 * Engine, PlayerPrefs and Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the start afresh on an empty PlayerPrefs file and drives it with its commands.</summary>
public abstract class Session
{
	static Session() => Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());

	protected Session()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		// This static flag is outside the wiped PlayerPrefs, so it is cleared by hand.
		MainMenuController.Game_Complete = false;
		Program.Start();
	}

	protected static void Run(params string[] commands)
	{
		foreach (var command in commands) Program.Execute(command);
	}

	/// <summary>
	/// First throws when no live object has the name.
	/// </summary>
	protected static GameObject Obj(string name) => Engine.Live.First(g => g.name == name);
	protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
	protected static string Text(string name) => Get<Text>(name).text;
	/// <summary>
	/// Matches on the direct parent's name as well, for child names that repeat under several
	/// cards.
	/// </summary>
	protected static GameObject Child(string parent, string name) => Engine.Live.First(g => g.name == name && g.transform.parent && g.transform.parent.name == parent);
	/// <summary>
	/// activeInHierarchy is false when any parent is hidden, even if the object itself is active.
	/// </summary>
	protected static bool Shown(string name) => Obj(name).activeInHierarchy;

	/// <summary>What the commands print.</summary>
	protected static string Output(params string[] commands)
	{
		var writer = new StringWriter();
		TextWriter old = Console.Out;
		// Console.Out is swapped only while the commands run; finally puts the old writer back
		// even if a command throws.
		Console.SetOut(writer);
		try { Run(commands); }
		finally { Console.SetOut(old); }
		return writer.ToString();
	}
}
