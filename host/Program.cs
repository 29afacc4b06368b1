// The engine's host part: registers the scenes, loads SceneMenu first, then runs frames and passes input
// typed on standard input, one command a line (see README).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
	/// <summary>
	/// Look samples a 24 x 32 grid of points on the screen and casts one ray through the centre of
	/// each cell.
	/// </summary>
	const int LookColumns = 24, LookRows = 32;

	public static int Main()
	{
		// Invariant culture makes Number's float.Parse and ShowTree's "0.##" read and write '.' as
		// the decimal mark, whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The scenes must be registered before Frames.Start loads SceneMenu by name.
		SceneBuilders.Register();
		Frames.Start("SceneMenu");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			// Echoing each command lets the output that follows be matched to it; a command that
			// throws prints "host error" and the loop goes on.
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("host error: " + e.Message); }
		}
		// Reached both on "quit" and at the end of input.
		Frames.Quit();
		return 0;
	}

	static void Run(string line)
	{
		string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Everything after the first word and its space, so a name with spaces stays whole; for
		// example "tap btnPlay" gives "btnPlay".
		string rest = line.Length > args[0].Length ? line.Substring(args[0].Length + 1) : "";
		switch (args[0])
		{
			case "wait": Frames.Run(Number(args, 1)); break;
			case "tap":
				// Exactly two numbers after "tap" are screen coordinates; any other count is an
				// object name, so "tap 10" looks for an object called "10".
				if (args.Length == 3) Tap(Number(args, 1), Number(args, 2));
				else TapObject(rest);
				break;
			case "drag": Drag(Number(args, 1), Number(args, 2), Number(args, 3), Number(args, 4)); break;
			case "key":
				KeyCode key;
				// KeyCode names match case-insensitively, so "key escape" works.
				if (args.Length < 2 || !Enum.TryParse(args[1], true, out key)) throw new ArgumentException("unknown key '" + rest + "'");
				Input.PressKey(key);
				Frames.Step();
				break;
			case "type":
				// Each character becomes the input string of its own frame.
				foreach (char c in rest)
				{
					Input.SetInputString(c.ToString());
					Frames.Step();
				}
				break;
			case "look": Look(); break;
			case "show": Show(rest); break;
			// A fixed seed makes the random pieces repeat from run to run.
			case "seed": Random.seed = int.Parse(args[1], CultureInfo.InvariantCulture); break;
			case "scene": ScenesController.instance.LoadScene(rest); break;
			default: Console.WriteLine("host error: unknown command '" + args[0] + "'"); break;
		}
	}

	static float Number(string[] args, int index)
	{
		if (args.Length <= index) throw new ArgumentException("missing number");
		return float.Parse(args[index], CultureInfo.InvariantCulture);
	}

	// press during one frame, release the next
	static void Tap(float x, float y)
	{
		Input.SetMouse(x, y, true);
		Frames.Step();
		Input.SetMouse(x, y, false);
		Frames.Step();
	}

	/// <summary>
	/// Drag takes twelve frames: a press at the start, ten held steps along the line, then a
	/// release at the end; "drag 0 0 100 0" moves 10 pixels a step.
	/// </summary>
	static void Drag(float x1, float y1, float x2, float y2)
	{
		const int steps = 10;
		Input.SetMouse(x1, y1, true);
		Frames.Step();
		for (int i = 1; i <= steps; i++)
		{
			Input.SetMouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, true);
			Frames.Step();
		}
		Input.SetMouse(x2, y2, false);
		Frames.Step();
	}

	// taps over the object's centre, seen through the first enabled camera whose ray there hits it
	static void TapObject(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) throw new ArgumentException("no active object '" + name + "'");
		BoxCollider box = target.GetComponent<BoxCollider>();
		// Aims at the collider's centre in world space, or at the object's position when it has no
		// BoxCollider.
		Vector3 centre = box != null ? target.transform.TransformPoint(box.center) : target.transform.position;
		foreach (Camera cam in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
		{
			if (!cam.enabled) continue;
			Vector3 point = cam.WorldToScreenPoint(centre);
			RaycastHit hit;
			// A hit on the target or on any of its descendants counts, so a button is reached
			// through its state children's colliders; the ray uses the camera's culling mask, and
			// when several cameras hit, the first one FindObjectsOfType returns is used.
			if (Physics.Raycast(cam.ScreenPointToRay(point), out hit, Mathf.Infinity, cam.cullingMask) && IsWithin(hit.transform, target.transform))
			{
				Tap(point.x, point.y);
				return;
			}
		}
		throw new ArgumentException("no camera's ray hits '" + name + "'");
	}

	static bool IsWithin(Transform t, Transform ancestor)
	{
		for (; t != null; t = t.parent) if (t == ancestor) return true;
		return false;
	}

	// the main camera's view: each cell the type number of the piece hit there, or '.'
	static void Look()
	{
		Camera cam = Camera.main;
		if (cam == null) throw new InvalidOperationException("no main camera");
		// At 320x480 a cell is about 13.3 x 15 pixels, so the header lists column centres 6, 20,
		// 33 and so on, and the first row's y is 472.
		float cellW = (float)Screen.width / LookColumns, cellH = (float)Screen.height / LookRows;
		StringBuilder sb = new StringBuilder("  y\\x");
		for (int c = 0; c < LookColumns; c++) sb.Append(((int)((c + 0.5f) * cellW)).ToString().PadLeft(4));
		Console.WriteLine(sb);
		for (int r = 0; r < LookRows; r++)
		{
			float y = Screen.height - (r + 0.5f) * cellH;
			sb = new StringBuilder(((int)y).ToString().PadLeft(5));
			for (int c = 0; c < LookColumns; c++)
			{
				RaycastHit hit;
				Cube cube = null;
				if (Physics.Raycast(cam.ScreenPointToRay(new Vector3((c + 0.5f) * cellW, y, 0)), out hit, Mathf.Infinity, cam.cullingMask))
					cube = hit.transform.GetComponent<Cube>();
				// A miss and a hit on an object without a Cube both print '.'.
				sb.Append((cube != null ? ((int)cube.GetCubeType()).ToString() : ".").PadLeft(4));
			}
			Console.WriteLine(sb);
		}
	}

	// the named object's subtree, inactive parts included
	static void Show(string name)
	{
		GameObject target = GameObject.Find(name);
		// GameObject.Find only finds active objects, so the search falls back to walking the
		// subtree of each object FindObjectsOfType returns, depth first, which also reaches
		// inactive children.
		if (target == null)
			foreach (GameObject go in (GameObject[])Object.FindObjectsOfType(typeof(GameObject)))
				if ((target = FindInTree(go.transform, name)) != null) break;
		if (target == null) throw new ArgumentException("no object '" + name + "'");
		ShowTree(target.transform, 0);
	}

	static GameObject FindInTree(Transform t, string name)
	{
		if (t.name == name) return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = FindInTree(child, name);
			if (found != null) return found;
		}
		return null;
	}

	static void ShowTree(Transform t, int depth)
	{
		Vector3 p = t.localPosition;
		StringBuilder sb = new StringBuilder(new string(' ', depth * 2));
		sb.Append(t.name).Append(" active=").Append(t.gameObject.active)
			.Append(" pos=(").Append(p.x.ToString("0.##")).Append(", ").Append(p.y.ToString("0.##")).Append(", ").Append(p.z.ToString("0.##")).Append(")");
		exSpriteFont font = t.GetComponent<exSpriteFont>();
		// Escaping newlines keeps each object on one output line.
		if (font != null) sb.Append(" text=\"").Append(font.text.Replace("\n", "\\n")).Append("\"");
		Cube cube = t.GetComponent<Cube>();
		if (cube != null) sb.Append(" cube=").Append((int)cube.GetCubeType());
		Console.WriteLine(sb);
		foreach (Transform child in t) ShowTree(child, depth + 1);
	}
}
