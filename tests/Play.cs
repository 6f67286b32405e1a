// Test helpers: each test starts a fresh player through the host, as the start command does,
// and reads what the game printed. Tests share the engine's static state, so they run one at a time.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static StringWriter log = new StringWriter();

	public static string Printed { get { return log.ToString(); } }

	/// <summary>
	/// Boots the Menu, with prefs stored in the given file or only in memory.
	/// </summary>
	public static void Boot(string prefsFile = null)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
		log = new StringWriter();
		Console.SetOut(log);
		Host.Boot();
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Host.Run(line);
	}

	/// <summary>
	/// From the Menu into a running game, as after the session's first countdown.
	/// </summary>
	public static GameplayManager Game()
	{
		SetStatic(typeof(BootstrapGameplay), "hasCountedDown", true);
		Boot();
		Run("press MenuManager TapAnywhere", "wait 5");
		return GameplayManager.Instance;
	}

	public static T Get<T>(string objectName) { return GameObject.Find(objectName).GetComponent<T>(); }

	public static Vector2 Pixel(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

	public static Ship Ship { get { return GameObject.FindWithTag("Player").GetComponent<Ship>(); } }

	public static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	public static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	public static string TempFile()
	{
		string file = Path.GetTempFileName();
		File.Delete(file);
		return file;
	}
}
