// Stand-in for the Unity engine's runtime services: Time, Random, Debug, Input (set by the host), KeyCode,
// Screen, SleepTimeout, Application (scene loading, settings) and AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Frames.DeltaTime; } }
		public static float time { get { return (float)Frames.now; } }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		// max excluded
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		// max included
		public static float Range(float min, float max) { return min + (float)(rng.NextDouble() * (max - min)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("WARNING: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + Text(message)); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	// the keys the game reads
	public enum KeyCode { Escape = 27, A = 97, R = 114 }

	public static class Input
	{
		static Vector3 nextPosition, position;
		static bool nextPressed, pressed, down, up;
		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		static string nextString = "", current = "";

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static string inputString { get { return current; } }

		// host side: the state the next frames see
		public static void SetMouse(float x, float y, bool pressed) { nextPosition = new Vector3(x, y, 0); nextPressed = pressed; }
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }
		public static void SetInputString(string s) { nextString = s ?? ""; }

		internal static void NextFrame()
		{
			down = nextPressed && !pressed;
			up = !nextPressed && pressed;
			pressed = nextPressed;
			position = nextPosition;
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
			current = nextString;
			nextString = "";
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 320 by 480 screen here, while Unity reports the real window or device size.
		/// </summary>
		public static int width { get; } = 320;
		public static int height { get; } = 480;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class AsyncOperation
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// Always true here; Unity gives true only inside the editor.
		/// </summary>
		public static bool isEditor { get { return true; } }
		public static int loadedLevel { get { return Frames.loadedLevel; } }
		public static string loadedLevelName { get { return Frames.loadedLevelName; } }

		public static string persistentDataPath
		{
			get
			{
				// Unity gives a fixed per-platform folder; here it is GAME_SAVE_DIR, or a saves
				// folder under the working directory, created on each read.
				string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "saves" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>
		/// Only prints the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OPENURL " + url); }

		// loads at the end of the current frame
		public static AsyncOperation LoadLevelAsync(string name) { return Frames.RequestLoad(name); }
	}
}
