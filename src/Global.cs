using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings and state, kept across scene loads: screen layout, pause and online flags,
/// cube rules, and the Facebook friends with their weekly scores.
/// </summary>
public class Global : MonoBehaviour {

	private static Global _instance = null;

	public static Global instance
	{
		get
		{
			MJSingletonManager.FindOrCreateSingletonFor(ref _instance, true);
			return _instance;
		}
	}

	public enum Resolutions {
		_320x480,
		_480x800,
		_480x854,
		_640x960,
		_inexistent,
	}

	/// <summary>
	/// The layout for the current screen size; any other size is _inexistent.
	/// </summary>
	public static Resolutions currentRes
	{
		get
		{
			if (Screen.width == 320 && Screen.height == 480)
				return Resolutions._320x480;
			if (Screen.width == 480 && Screen.height == 800)
				return Resolutions._480x800;
			if (Screen.width == 480 && Screen.height == 854)
				return Resolutions._480x854;
			if (Screen.width == 640 && Screen.height == 960)
				return Resolutions._640x960;
			return Resolutions._inexistent;
		}
	}

	public static bool bIsPaused = false;
	public static bool bIsPlayingOnline = false;

	/// <summary>
	/// Pieces per edge: a 4x4x4 cube.
	/// </summary>
	public const int TOTAL_CUBES_PER_LEVEL = 4;
	/// <summary>
	/// Colours per cube. A new piece has at most three placed neighbours, so five colours always
	/// leave CreateCube's recolouring loop a colour that forms no group of three.
	/// </summary>
	public const int TOTAL_COLORS_PER_LEVEL = 5;

	public static Cube.Type[] arrCubeTypes = new Cube.Type[] {
		Cube.Type.CYCLOPS,
		Cube.Type.GHOST,
		Cube.Type.MUMMY,
		Cube.Type.OGRE,
		Cube.Type.SLIME,
		Cube.Type.TROLL,
		Cube.Type.VAMPIRE,
	};

	/// <summary>
	/// True on the first menu of a run only; MainMenuController clears it.
	/// </summary>
	public bool bFirstLoad = true;

	#region Online
	/// <summary>
	/// Seconds the menu waits for the weekly scores.
	/// </summary>
	public const float TIMEOUT = 10f;

	public static List<FacebookFriend> arrFacebookFriends = new List<FacebookFriend>();
	public static FacebookFriend currentPlayerFacebookInfos = null;

	/// <summary>
	/// The score server's base address, from the SCORE_SERVER_URL setting; page names are added to
	/// it.
	/// </summary>
	public static string ScoreServerURL
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("SCORE_SERVER_URL");
			if (string.IsNullOrEmpty(url))
				url = "http://scores.example/api/";
			return url;
		}
	}

	public static void DestroyFriends()
	{
		arrFacebookFriends.Clear();
	}

	/// <summary>
	/// Best score first; a friend with no score ("-1") sorts after every score.
	/// </summary>
	public static int ScoreComparison(FacebookFriend a, FacebookFriend b)
	{
		return int.Parse(b.GetScore()).CompareTo(int.Parse(a.GetScore()));
	}

	public void PostScore(string pScore)
	{
		StartCoroutine(SendScore(pScore));
	}

	private IEnumerator SendScore(string pScore)
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", currentPlayerFacebookInfos.GetID());
		form.AddField("score", pScore);

		WWW www = new WWW(ScoreServerURL + "post_score_weekly.php", form);

		yield return www;

		Debug.Log("PostScore: " + www.text);
	}

	/// <summary>
	/// Fetches the weekly scores of the player and the friends again and applies them as
	/// MainMenuController.RetrieveScores does, so the score screen ranks against fresh scores.
	/// </summary>
	public void ReloadScores()
	{
		StartCoroutine(RequestScores());
	}

	private IEnumerator RequestScores()
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", currentPlayerFacebookInfos.GetID());

		string arrIDs = currentPlayerFacebookInfos.GetID();
		foreach (FacebookFriend fbf in arrFacebookFriends)
		{
			arrIDs += "," + fbf.GetID();
		}
		form.AddField("arrIDs", arrIDs);

		WWW www = new WWW(ScoreServerURL + "request_score_weekly.php", form);

		yield return www;

		Debug.Log("ReloadScores: " + www.text);

		int iFriendsWithScoreCount = 0;

		// Same reading as RetrieveScores: "id:score" pairs joined by commas.
		string[] arrStrFriends = www.text.Split(',');
		foreach (string s in arrStrFriends)
		{
			string[] strScore = s.Split(':');

			foreach (FacebookFriend fbf in arrFacebookFriends)
			{
				if (fbf.GetID() == strScore[0])
				{
					fbf.SetScore(strScore[1]);
					if (fbf.GetID() != currentPlayerFacebookInfos.GetID())
						iFriendsWithScoreCount++;
					else
						GameStats.instance.iHighestScoreOnline_LT = int.Parse(strScore[1]);
				}
			}
		}

		// Kept in the order RetrieveScores gives: by score, a player with no score after the
		// friends with one.
		arrFacebookFriends.Sort(ScoreComparison);
		if (int.Parse(currentPlayerFacebookInfos.GetScore()) < 0)
		{
			arrFacebookFriends.Remove(currentPlayerFacebookInfos);
			arrFacebookFriends.Insert(iFriendsWithScoreCount, currentPlayerFacebookInfos);
		}
	}
	#endregion
}
