// The game's start: a console host that does Unity's part. It builds the two scenes in code
// (Scenes.cs), runs the frames, and plays the commands read from standard input, one a line:
//   wait S                      runs frames for S seconds of game time
//   touch X Y [S] | touch NAME [S]
//                               a finger down at screen pixel (X, Y), or on the active object with
//                               that name or tag, held S seconds (default a frame), then lifted
//   press OBJECT MESSAGE        what a tk2d UI button does: sends MESSAGE to the object
//   show                        prints the screen as text
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	public static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Boot();
		string line;
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	/// <summary>
	/// A fresh player: registers the levels, seeds Random and loads the Menu.
	/// </summary>
	public static void Boot()
	{
		Engine.Reset();
		UnityEngine.Random.seed = 1;
		Engine.RegisterLevel("Menu", Scenes.Menu);
		Engine.RegisterLevel("Gameplay", Scenes.Gameplay);
		Application.LoadLevel("Menu");
		Engine.LoadPending();
	}

	static bool Number(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	public static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y, seconds = 0;
		if (words.Length == 0)
			return;
		if (words[0] == "wait" && words.Length == 2 && Number(words[1], out seconds))
			Wait(seconds);
		else if (words[0] == "press" && words.Length == 3)
			Press(words[1], words[2]);
		else if (words[0] == "show" && words.Length == 1)
			Show();
		else if (words[0] == "touch" && (words.Length == 3 || words.Length == 4) && Number(words[1], out x) && Number(words[2], out y) && (words.Length == 3 || Number(words[3], out seconds)))
			Touch(new Vector2(x, y), seconds);
		else if (words[0] == "touch" && (words.Length == 2 || words.Length == 3 && Number(words[2], out seconds))) {
			GameObject target = GameObject.Find(words[1]) ?? GameObject.FindWithTag(words[1]);
			if (target == null)
				Console.WriteLine("error: no active object named or tagged " + words[1]);
			else
				Touch(Camera.main.WorldToScreenPoint(target.transform.position), seconds);
		} else
			Console.WriteLine("error: unknown command: " + line.Trim());
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Engine.FixedStep); i > 0; i--)
			Engine.Frame();
	}

	/// <summary>
	/// One frame down, then held until S seconds have passed (at least one frame), then lifted.
	/// </summary>
	public static void Touch(Vector2 at, float seconds)
	{
		int frames = Math.Max(2, (int)Math.Round(seconds / Engine.FixedStep));
		for (int i = 0; i <= frames; i++) {
			TouchPhase phase = i == 0 ? TouchPhase.Began : i < frames ? TouchPhase.Stationary : TouchPhase.Ended;
			Engine.touches = new[] { new UnityEngine.Touch { position = at, phase = phase } };
			Engine.Frame();
		}
		Engine.touches = new UnityEngine.Touch[0];
	}

	/// <summary>
	/// The message is sent between two frames, and one frame runs after it.
	/// </summary>
	public static void Press(string objectName, string message)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null) {
			Console.WriteLine("error: no active object named " + objectName);
			return;
		}
		target.SendMessage(message);
		Engine.Frame();
	}

	public static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevelName + ", timeScale " + Time.timeScale + ", volume " + AudioListener.volume);
		foreach (GUIText text in UnityEngine.Object.FindObjectsOfType<GUIText>())
			Console.WriteLine("  text " + text.name + ": " + text.text);
		foreach (tk2dBaseSprite sprite in UnityEngine.Object.FindObjectsOfType<tk2dBaseSprite>()) {
			tk2dClippedSprite clipped = sprite as tk2dClippedSprite;
			Console.WriteLine("  sprite " + sprite.name + ": " + sprite.spriteName + " " + sprite.color + (clipped == null ? "" : " clip " + clipped.ClipRect));
		}
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.tag != "Untagged") {
				Vector3 pixel = Camera.main.WorldToScreenPoint(t.position);
				Console.WriteLine("  " + t.tag + " " + t.name + " at " + t.position + " pixel (" + Math.Round(pixel.x) + ", " + Math.Round(pixel.y) + ")");
			}
	}
}
