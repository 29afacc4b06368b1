// Stand-in for the Flurry analytics service (the game's MJFlurry wrapper): every call prints one line
// `FLURRY <Method> <args>`; nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BravaRel.Utils
{
	public static class MJFlurry
	{
		public static void StartSession(string apiKeyA, string apiKeyB)
		{
			Print("StartSession", apiKeyA, apiKeyB);
		}

		public static void SetSessionReportsOnCloseEnabled(bool enabled)
		{
			Print("SetSessionReportsOnCloseEnabled", enabled);
		}

		public static void LogEvent(string eventName)
		{
			Print("LogEvent", eventName);
		}

		public static void LogEvent(string eventName, bool isTimed)
		{
			Print("LogEvent", eventName, isTimed);
		}

		public static void LogEvent(string eventName, bool isTimed, Dictionary<string, string> parameters)
		{
			Print("LogEvent", eventName, isTimed, "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
		}

		public static void EndTimedEvent(string eventName)
		{
			Print("EndTimedEvent", eventName);
		}

		static void Print(string method, params object[] args)
		{
			Debug.Log("FLURRY " + method + " " + string.Join(" ", args));
		}
	}
}
