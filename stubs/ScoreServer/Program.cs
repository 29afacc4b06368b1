// Stands in for the game's weekly high-score web server (request_score_weekly.php, post_score_weekly.php).
// Usage: dotnet ScoreServer.dll <port>   (listens on http://127.0.0.1:<port>/, any base path)
// POST request_score_weekly.php  user_id, arrIDs (comma-separated ids) -> "id:score" pairs joined by commas
//                                for the ids that have a score (empty body when none).
// POST post_score_weekly.php     user_id, score -> keeps each id's best score, answers "OK".
// Scores are kept in memory; one line is printed per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

class Program
{
	static Dictionary<string, int> bestScores = new Dictionary<string, int>();

	static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: dotnet ScoreServer.dll <port>");
			return 1;
		}

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("ScoreServer listening on http://127.0.0.1:" + port + "/");

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath;
			Dictionary<string, string> form = ReadForm(context.Request);
			string userId = Field(form, "user_id");
			int status = 200;
			string answer;

			if (path.EndsWith("/request_score_weekly.php"))
			{
				List<string> pairs = new List<string>();
				foreach (string id in Field(form, "arrIDs").Split(','))
				{
					if (bestScores.ContainsKey(id) && !pairs.Contains(id + ":" + bestScores[id]))
						pairs.Add(id + ":" + bestScores[id]);
				}
				answer = string.Join(",", pairs);
				Console.WriteLine("request_score_weekly user_id=" + userId + " arrIDs=" + Field(form, "arrIDs") + " -> " + answer);
			}
			else if (path.EndsWith("/post_score_weekly.php"))
			{
				int score;
				if (userId.Length > 0 && int.TryParse(Field(form, "score"), out score))
				{
					if (!bestScores.ContainsKey(userId) || bestScores[userId] < score)
						bestScores[userId] = score;
					answer = "OK";
				}
				else
				{
					status = 400;
					answer = "ERROR";
				}
				Console.WriteLine("post_score_weekly user_id=" + userId + " score=" + Field(form, "score") + " -> " + answer);
			}
			else
			{
				status = 404;
				answer = "Not Found";
				Console.WriteLine(context.Request.HttpMethod + " " + path + " -> 404");
			}

			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		return form.ContainsKey(name) ? form[name] : "";
	}

	/// <summary>
	/// Reads the posted url-encoded form.
	/// </summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		var fields = HttpUtility.ParseQueryString(body);
		foreach (string name in fields.AllKeys)
		{
			if (name != null)
				form[name] = fields[name];
		}
		return form;
	}
}
