// Stand-in for the Unity engine's assets and media: Resources.LoadAll, AudioClip, AudioSource (playing prints a
// line), Texture2D, WWW/WWWForm (a real HTTP POST) and the TouchScreenKeyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		// the clips are the files in <program folder>/Resources/<path>/, named without extension
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type == typeof(AudioClip) && Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					AudioClip clip;
					if (!clips.TryGetValue(file, out clip))
					{
						clip = new AudioClip();
						clip.name = Path.GetFileNameWithoutExtension(file);
						clips[file] = clip;
					}
					found.Add(clip);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		double startedAt;

		// the clips are blank, so a one-shot is over by the next frame; a loop plays until stopped
		public bool isPlaying { get { return playing && (loop || Frames.now <= startedAt); } }

		public void Play()
		{
			playing = true;
			startedAt = Frames.now;
			Console.WriteLine("AUDIO " + (clip != null ? clip.name : "null") + " volume=" + volume.ToString("0.##", CultureInfo.InvariantCulture)
				+ " pitch=" + pitch.ToString("0.##", CultureInfo.InvariantCulture));
		}

		public void Stop() { playing = false; }
	}

	public class Texture2D : Object { }

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// the request is done synchronously when the WWW is made; a coroutine yielding it resumes the next frame;
	// text is the body, or "" when the request fails; error is null, or what failed
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			text = "";
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
				using (HttpResponseMessage response = client.Send(request))
				using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
					if (response.IsSuccessStatusCode) text = reader.ReadToEnd();
					else error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }	// refused, unreachable or timed out: text stays empty
		}
	}

	public enum TouchScreenKeyboardType { Default }

	// the on-screen keyboard holds the text it was opened with; in the editor the game reads Input.inputString instead
	public class TouchScreenKeyboard
	{
		public static bool hideInput;
		public string text;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text ?? "";
			return keyboard;
		}
	}
}
