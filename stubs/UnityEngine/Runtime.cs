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
		static int current;

		public static int seed { get { return current; } set { current = value; rng = new System.Random(value); } }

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

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
	}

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
		public static int width { get; private set; } = 320;
		public static int height { get; private set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class AsyncOperation
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor { get { return true; } }
		public static int loadedLevel { get { return Frames.loadedLevel; } }
		public static string loadedLevelName { get { return Frames.loadedLevelName; } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "saves" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OPENURL " + url); }

		// both load at the end of the current frame
		public static void LoadLevel(string name) { Frames.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Frames.RequestLoad(name); }
	}
}
