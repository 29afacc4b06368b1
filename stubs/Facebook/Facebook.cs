// Stands in for the Prime31 Facebook plug-in (the native Facebook sign-in, friends list and profile photos).
// Signs in as the first profile of a plain data file named by the FACEBOOK_PROFILES setting (default
// facebook_profiles.txt in the current directory): one "id,name" a line, the first line the player, the next
// lines the friends. No file, or an empty one, makes sign-in fail. Photos are blank textures. Every call
// answers synchronously with its return value.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class FacebookProfile
	{
		public string id;
		public string name;

		public FacebookProfile(string pID, string pName)
		{
			id = pID;
			name = pName;
		}
	}

	public static class Facebook
	{
		private static string _strProfilesPath;
		private static FacebookProfile _me;
		private static List<FacebookProfile> _arrFriends = new List<FacebookProfile>();

		/// <summary>
		/// Takes the data file named by the setting; it is read at each login.
		/// </summary>
		public static void init()
		{
			_strProfilesPath = Environment.GetEnvironmentVariable("FACEBOOK_PROFILES");
			if (string.IsNullOrEmpty(_strProfilesPath))
				_strProfilesPath = "facebook_profiles.txt";
			_strProfilesPath = Path.GetFullPath(_strProfilesPath);
		}

		/// <summary>
		/// Returns true when signed in; false (and signed out) when the file is missing or has no profile.
		/// </summary>
		public static bool login()
		{
			logout();

			if (!File.Exists(_strProfilesPath))
				return false;

			foreach (string line in File.ReadAllLines(_strProfilesPath))
			{
				if (line.Trim().Length == 0)
					continue;

				int iComma = line.IndexOf(',');
				FacebookProfile profile = iComma < 0
					? new FacebookProfile(line.Trim(), line.Trim())
					: new FacebookProfile(line.Substring(0, iComma).Trim(), line.Substring(iComma + 1).Trim());

				if (_me == null)
					_me = profile;
				else
					_arrFriends.Add(profile);
			}

			return _me != null;
		}

		public static void logout()
		{
			_me = null;
			_arrFriends = new List<FacebookProfile>();
		}

		/// <summary>
		/// The signed-in player, or null when signed out.
		/// </summary>
		public static FacebookProfile getMe()
		{
			return _me;
		}

		/// <summary>
		/// The signed-in player's friends (empty when signed out).
		/// </summary>
		public static List<FacebookProfile> getFriends()
		{
			return _arrFriends;
		}

		/// <summary>
		/// The profile photo of an id: a blank texture.
		/// </summary>
		public static Texture2D getProfilePhoto(string pID)
		{
			return new Texture2D();
		}
	}
}
