using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Runs the host program as a user does: a child process fed a command script, with its own save folder, so
/// the game's static state starts fresh as on a device. Also starts the score server stand-in.
/// </summary>
public static class HostRun
{
	public static string NewSaveDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Runs the commands (one a line; "quit" is appended) and returns everything the host printed, which
	/// must hold no error: an ERROR line in it is a defect.</summary>
	public static string Run(string commands, string saveDir = null, IDictionary<string, string> env = null)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.WorkingDirectory = saveDir ?? NewSaveDir();
		info.Environment["GAME_SAVE_DIR"] = info.WorkingDirectory;
		info.Environment["SCORE_SERVER_URL"] = "http://127.0.0.1:9/";
		if (env != null)
			foreach (KeyValuePair<string, string> pair in env) info.Environment[pair.Key] = pair.Value;
		using (Process host = Process.Start(info))
		{
			string error = null;
			Thread errors = new Thread(() => error = host.StandardError.ReadToEnd());
			errors.Start();
			host.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
			host.StandardInput.Close();
			string output = host.StandardOutput.ReadToEnd();
			if (!host.WaitForExit(120000)) host.Kill();
			errors.Join();
			output += error;
			Assert.DoesNotContain("ERROR", output);
			Assert.DoesNotContain("host error", output);
			return output;
		}
	}

	/// <summary>What the host printed for the nth (0-based) run of a command, up to the next command.</summary>
	public static string After(string output, string command, int nth = 0)
	{
		int at = -1;
		for (int i = 0; i <= nth; i++)
		{
			at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
			Assert.True(at >= 0, "no output for '" + command + "' #" + nth + " in:\n" + output);
		}
		int end = output.IndexOf("\n> ", at + 2, StringComparison.Ordinal);
		return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
	}

	/// <summary>The font texts of the objects whose names match `namePattern` in a `show` listing.</summary>
	public static string[] Texts(string show, string namePattern)
	{
		return Regex.Matches(show, namePattern + " active=\\w+ pos=\\([^)]*\\) text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Starts the score server stand-in on a free loopback port; dispose to stop it.</summary>
	public sealed class ScoreServer : IDisposable
	{
		readonly Process process;
		public readonly string Url;

		public ScoreServer()
		{
			int port = FreePort();
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll") + "\" " + port);
			info.RedirectStandardOutput = true;
			process = Process.Start(info);
			process.StandardOutput.ReadLine();
			Url = "http://127.0.0.1:" + port + "/";
		}

		/// <summary>Posts a score as the game does.</summary>
		public void Post(string id, int score)
		{
			Ask("post_score_weekly.php", new Dictionary<string, string> { { "user_id", id }, { "score", score.ToString() } });
		}

		/// <summary>The weekly score the server keeps for the id, as the game asks for it ("id:score").</summary>
		public string Request(string id)
		{
			return Ask("request_score_weekly.php", new Dictionary<string, string> { { "user_id", id }, { "arrIDs", id } });
		}

		string Ask(string page, Dictionary<string, string> fields)
		{
			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
			{
				var answer = client.PostAsync(Url + page, new System.Net.Http.FormUrlEncodedContent(fields)).Result.EnsureSuccessStatusCode();
				return answer.Content.ReadAsStringAsync().Result;
			}
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}

/// <summary>The in-process tests share the engine's and the game's static state: they run one at a time, with
/// the host's scenes registered and a save folder of their own.</summary>
[CollectionDefinition("InProcess")]
public class InProcess : ICollectionFixture<InProcess.Setup>
{
	public class Setup
	{
		public Setup()
		{
			Environment.SetEnvironmentVariable("GAME_SAVE_DIR", HostRun.NewSaveDir());
			SceneBuilders.Register();
		}
	}
}
