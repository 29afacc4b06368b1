using UnityEngine;
using BravaRel.Data;

using System.IO;

/// <summary>
/// Settings, purchase state and mission progress, saved as gamedata.xml.
/// </summary>
public class GameData : MJPersists<GameData> {
	
	/// <summary>
	/// Written into every save. Must stay at or above GameStats.lastCompatibleVersion.
	/// </summary>
	private const float CURRENT_VERSION = 1.0f;
	
	/// <summary>
	/// -1 until the first save: no version. GameStats resets its stats when it is -1 or below
	/// GameStats.lastCompatibleVersion.
	/// </summary>
	public float fVersion = -1;
	public bool bGamePurchased = false;
	public bool bNewInstall = true;
	public bool bNeverCallRateAgain = false;
	
	//================================================ GAMEPLAY (raised by Rewards)
	public int iGameTime = 60;
	public int iTimeBetweenCubes = 5;
	public int iFeverTime = 8;
	public bool bShowTutorial = true;
	public bool bStartMissingOnePiece = false;
	
	public float fFXVolume = 1;
	public float fMusicVolume = 0.5f;
	
	//================================================ MISSIONS
	// Monster type ids (1 to 7) of each tier's level specific goals, drawn on a new install.
	public int[] arrLevel1CubeTypes = RandomCubeTypes();
	public int[] arrLevel2CubeTypes = RandomCubeTypes();
	public int[] arrLevel3CubeTypes = RandomCubeTypes();
	public int[] arrLevel4CubeTypes = RandomCubeTypes();
	public int[] arrLevel5CubeTypes = RandomCubeTypes();
	public int[] arrLevel6CubeTypes = RandomCubeTypes();
	// Every goal's count, as Missions.GetMissions writes them.
	public int[] arrMissions = new int[Missions.TOTAL_OBJECTIVES];
	
	private static GameData _instance;
	
	/// <summary>
	/// Loaded once per run; a save older than GameStats.lastCompatibleVersion is replaced by a new
	/// GameData. The missions then take their saved counts.
	/// </summary>
	public static GameData instance
	{
		get
		{
			if ( _instance == null ) {
				
				defaultPath = Path.Combine (storagePath, "gamedata.xml");
				
				_instance = Load ();
				
				if( _instance.fVersion < GameStats.lastCompatibleVersion ) {
					_instance = new GameData();
				}
				
				Missions.BindMissions(_instance.arrMissions);
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Stamps the current version and stores the missions' progress before writing. The first save
	/// of a new GameData also writes the stats GameStats reset for it, so no older stats file is
	/// taken as current once the version is stamped.
	/// </summary>
	public override void Save() {
		if(fVersion < GameStats.lastCompatibleVersion)
			GameStats.instance.Save();
		fVersion = CURRENT_VERSION;
		arrMissions = Missions.GetMissions();
		base.Save ();
	}
	
	private static int[] RandomCubeTypes() {
		int[] lTypes = new int[Missions.MISSIONS_TYPE_SIZE];
		for(int i = 0; i < lTypes.Length; i++) {
			lTypes[i] = Random.Range(1, 8);
		}
		return lTypes;
	}
}
