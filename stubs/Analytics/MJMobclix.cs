// Stand-in for the Mobclix ad service (the game's MJMobclix wrapper): Init prints one line
// `MOBCLIX Init <id>`; no ads are shown.
using UnityEngine;

namespace BravaRel.Utils
{
	public class MJMobclix
	{
		static MJMobclix _instance;

		public static MJMobclix instance {
			get {
				if (_instance == null)
					_instance = new MJMobclix();
				return _instance;
			}
		}

		public void Init(string appId)
		{
			Debug.Log("MOBCLIX Init " + appId);
		}
	}
}
