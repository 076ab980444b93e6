/*
 * Drives the game from text commands. Start resets the Engine and makes each scene load call the
 * public static Scenes method of the same name. Run then turns one line at a time into input: taps
 * and drags become mouse states held over several frames, keys are held for one frame, and gui
 * clicks a button that GUI.Drawn recorded. Each input ends with Settle's extra frames. Run reports
 * false once quit is requested, whether by the quit command or by the game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the part of the Unity player: loads the scenes that Scenes builds, runs frames of 1/30 s and turns typed commands
/// into mouse, key and GUI input.
/// </summary>
public static class Host
{
	/// <summary>
	/// Number of intermediate frames a drag moves the held mouse through.
	/// </summary>
	const int DragFrames = 6;

	public static void Start(string scene = "scMenu")
	{
		Engine.Reset();
		Engine.BuildScene = name =>
		{
			// The method is found by reflection on the scene name, so a name with no matching
			// method builds nothing and leaves an empty scene.
			MethodInfo m = typeof(Scenes).GetMethod(name, BindingFlags.Public | BindingFlags.Static);
			if (m != null)
			{
				m.Invoke(null, null);
			}
		};
		Engine.LoadScene(scene);
		// One frame runs so the new scene is live before the first command.
		Engine.Frame();
	}

	public static void Wait(float seconds)
	{
		// Frames are seconds divided by Time.FrameStep, rounded: with 1/30 s frames, "wait 0.5"
		// runs 15 frames. The loop stops early once quit is requested.
		for (int i = (int)Math.Round(seconds / Time.FrameStep); i > 0 && !Engine.QuitRequested; i--)
		{
			Engine.Frame();
		}
	}

	/// <summary>
	/// Runs one command line; false once the run should stop.
	/// </summary>
	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		// Everything after the first space, trimmed, is the argument, so "drag a b" gives command
		// drag and argument "a b".
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
		case "wait":
			Wait(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "tap":
			// A tap is a press and release at the same point, so Press skips the drag frames.
			Press(ScreenPoint(arg), ScreenPoint(arg));
			break;
		case "drag":
			string[] ends = arg.Split(' ');
			Press(ScreenPoint(ends[0]), ScreenPoint(ends[1]));
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg);
			// The key is down for exactly one frame and released before Settle.
			Input.SetKey(key, true);
			Engine.Frame();
			Input.SetKey(key, false);
			Settle();
			break;
		case "gui":
			List<GUI.Item> buttons = GUI.Drawn.Where(i => i.Kind == "button").ToList();
			// "#N" picks the Nth drawn button counting from 1, and an out-of-range N gives null.
			// Any other argument must match a button's text exactly.
			GUI.Item item = arg.StartsWith("#") ? buttons.ElementAtOrDefault(int.Parse(arg.Substring(1)) - 1) : buttons.FirstOrDefault(i => i.Text == arg);
			if (item == null)
			{
				Engine.Output("no gui button: " + arg);
				break;
			}
			GUI.Click = item.Screen.center;
			Settle();
			break;
		case "type":
			GUI.Typed = arg;
			Engine.Frame();
			break;
		case "show":
			foreach (string s in Show())
			{
				Engine.Output(s);
			}
			break;
		case "load":
			Application.LoadLevel(arg);
			Settle();
			break;
		case "quit":
			return false;
		default:
			Engine.Output("unknown command: " + line);
			break;
		}
		// Also false when the game asked to quit during this command.
		return !Engine.QuitRequested;
	}

	static void Settle()
	{
		// Runs up to two frames, skipping the second once quit is requested.
		Engine.Frame();
		if (!Engine.QuitRequested)
		{
			Engine.Frame();
		}
	}

	static void Press(Vector3 from, Vector3 to)
	{
		// The button is down at from for one frame before any movement.
		Input.SetMouse(from, true);
		Engine.Frame();
		if (from != to)
		{
			// With DragFrames 6, the held mouse moves through 1/6, 2/6 and so on to 6/6 of the
			// way, so the last held frame is already at to.
			for (int i = 1; i <= DragFrames; i++)
			{
				Input.SetMouse(Vector3.Lerp(from, to, (float)i / DragFrames), true);
				Engine.Frame();
			}
		}
		Input.SetMouse(to, false);
		Settle();
	}

	/// <summary>
	/// TARGET is "X,Y" in world units, or an object's name (the first active one, "NAME#N" for the Nth).
	/// </summary>
	public static GameObject Find(string target)
	{
		string[] parts = target.Split('#');
		// "Soul_Fat#3" picks the third active object named Soul_Fat; without # n is 1. Inactive
		// objects are not counted.
		int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		return Engine.SceneObjects().Where(g => g.name == parts[0] && g.activeInHierarchy).ElementAtOrDefault(n - 1);
	}

	static Vector3 ScreenPoint(string target)
	{
		string[] xy = target.Split(',');
		Vector3 world;
		// Only two comma-separated parts whose first parses as an invariant float count as world
		// coordinates: "100,-50" gives (100, -50, 0). Anything else is looked up by name with
		// Find.
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out world.x))
		{
			world.y = float.Parse(xy[1], CultureInfo.InvariantCulture);
			world.z = 0;
		}
		else
		{
			GameObject go = Find(target);
			if (go == null)
			{
				Engine.Output("no object: " + target);
				// This value is already a screen point and is returned without conversion; (-1,
				// -1) lies outside the screen.
				return new Vector3(-1, -1, 0);
			}
			world = go.transform.position;
		}
		// World positions become screen positions through the main camera, since Input holds
		// screen coordinates.
		return Camera.main.WorldToScreenPoint(world);
	}

	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
		{
			string path = go.name;
			// Walks up the parents, prefixing each name, to give paths such as "Menu/btnPlay".
			for (Transform p = go.transform.parent; p != null; p = p.parent)
			{
				path = p.name + "/" + path;
			}
			Vector3 pos = go.transform.position;
			Renderer r = go.renderer;
			TextMesh t = go.GetComponent<TextMesh>();
			// One line per active object, for example: Menu/btnPlay [Untagged] (0, -300) on. The
			// "0.#" format keeps at most one decimal. The renderer shows as "-" when absent, and a
			// TextMesh's text follows in quotes.
			lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1}] ({2:0.#}, {3:0.#}) {4}{5}", path, go.tag, pos.x, pos.y,
				r == null ? "-" : r.enabled ? "on" : "off", t == null ? "" : " \"" + t.text + "\""));
		}
		// GUI items drawn in the last frame follow the objects.
		foreach (GUI.Item i in GUI.Drawn)
		{
			lines.Add(string.Format("gui {0} \"{1}\"", i.Kind, i.Text));
		}
		return lines;
	}
}

static partial class Scenes
{
}
