using UnityEngine;
using BravaRel.Data;
using BravaRel.Utils;

using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;


/// <summary>
/// Stats object saved as XML; fields marked XmlIgnore are per-round state rebuilt by NewGame and
/// never saved.
/// </summary>
public class GameStats : MJPersists<GameStats> {
	
	public int iTotalScore_LT = 0;
	public int iHighestScoreOnline_LT = 0;
	public int iHighestScoreOffline_LT = 0;
	
	
	//================================================ GAME RELATED STATS
	public int iMonstersDestroyed_LT = 0;
	public int iCubesDestroyed_LT = 0;
	[XmlArray("arrMonstersDestroyedByType")]
	[XmlArrayItem("Monsters")]
	public int[] arrMonsterDestroyedByType_LT = new int[]{0,0,0,0,0,0,0,0};
	public int iBiggestMatch_LT = 0;
	public int iBiggestCombo_LT = 0;
	public int iDoorsOpen_LT = 0;
	public int iTotalMoves_LT = 0;
	public int iBiggestMovesInOneGame_LT = 0;
	public float fAPM_LT = 0;
	public int iFeverActivated_LT = 0;
	public float fTotalTimePlayed_LT = 0;
	public float fAverageCubeTime_LT = 0;
	public float fTotalCubeTime_LT = 0;
	public int iMatchCount_LT = 0;
	public float fFastestCube_LT = 0;
	public int iDaysInARow_LT = 0;
	public int iLastDayPlayed_LT = 0;
	public float fTotalRotation_LF = 0;
	public int iGamesPlayed_LT = 0;
	public int iGamePlayCountRating_LT = 0;//used for rating prompt
	
	
	//================================================ ADITIONAL STATS
	//this is stats, if this true it appers in the level up bar, if not it doest appear.
	
	[XmlIgnore]
	public bool bNewBestiMatchCount_AG = false;  //matchcount
	[XmlIgnore]
	public bool bNewBestiBiggestMatch_AG = false; //maior match
	[XmlIgnore]
	public bool bNewBestiBiggestCombo_AG = false; //combo
	[XmlIgnore]
	public bool bNewBestiFeverActivated_AG = false; //fever
	[XmlIgnore]
	public bool bNewBestfAverageCubeTime_AG = false; //tempo medio jogada
	[XmlIgnore]
	public bool bNewBestiTotalMoves_AG = false;
	[XmlIgnore]
	public bool bNewBestiMonstersDestroyed_AG = false; //monstros destruidos
	[XmlIgnore]
	public bool bNewBestiCubesDestroyed_AG = false; //cubos destruido
	[XmlIgnore]
	public bool bNewBestfFastestCube_AG = false; //tempo da jogada mais rapida
	[XmlIgnore]
	public bool bNewBestfAPM_AG = false; //apm
	
	
	
	//========================================== IN GAME STATS - Current Play				================================================================================================================================
	[XmlIgnore]
	public int iScore_AG = 0; //current game score
	[XmlIgnore]
	public int iMonstersDestroyed_AG = 0;
	[XmlIgnore]
	public int iCubesDestroyed_AG = 0;
	[XmlIgnore]
	public Dictionary<Cube.Type, int> arrMonsterDestroyed_AG = new Dictionary<Cube.Type, int>(); //cubetype,amount
	[XmlIgnore]
	public int iBiggestMatch_AG = 0;
	[XmlIgnore]
	public int iBiggestCombo_AG = 0;
	[XmlIgnore]
	public int iTotalMoves_AG = 0;
	[XmlIgnore]
	public float fAPM_AG = 0;
	[XmlIgnore]
	public List<float> arrCubesTime_AG = new List<float>(); // the time of each cube
	[XmlIgnore]
	public float fFastestCube_AG = 0;
	[XmlIgnore]
	public int iFeverActivated_AG = 0;
	[XmlIgnore]
	public float fTotalGameTime_AG = 0;
	[XmlIgnore]
	public float fTotalCubeTime_AG = 0;
	[XmlIgnore]
	public float fAverageCubeTime_AG = 0; // average time spend per cube
	[XmlIgnore]
	public int iMatchCount_AG = 0;
	[XmlIgnore]
	public float fTotalRotation_AG = 0;
	
	
	//this is used to check if the same monster is matching in a row
	
	[XmlIgnore]
	public bool bSameMonsterInARow_AG = false; // this is used to check if the same monster is matching in a row.
	
	//mission if gamestat destroy m monsters in a row
	[XmlIgnore]
	public Cube.Type lastCubeTypeMatch_AG = Cube.Type.NONE; //stores the last cubetype that match
	
	//finalize hammer time
	[XmlIgnore]
	public bool bLastCubeDontUseCombo = true; //if last match is more than 0 change this variable to false
	
	//finalize hammer time
	[XmlIgnore]
	public bool bFirstMatchOfGame_AG = true;
	
	//destroy all monsters without stopping below 3
	[XmlIgnore]
	public Cube.Type cubeProgressiveType_AG = Cube.Type.NONE;
	
	//matcha monsters without using rotation in three cubes in a row
	[XmlIgnore]
	public bool bFirstHoldMonster_AG = true;
	[XmlIgnore]
	public Cube.Type lastMonsterType_AG = Cube.Type.NONE;
	[XmlIgnore]
	public Cube lastMonsterHolded_AG = null;
	
	[XmlIgnore]
	public bool bUseRotationInActualCube = false;
	
	
	
	
	
	//make three matches between 7x7 and 10x10 cubes
	//make three matches of n monsters
	//make matches with 3 or more cubes without
	[XmlIgnore]
	public bool bMakeMatchesInFeverMode = false; //set this to true if the player make a match in feverm ode.
	[XmlIgnore]
	public int iSameMatchCount = 0;
	[XmlIgnore]
	public int iLastMatchSize = 0; //last match size
	
	
	[XmlIgnore]
	public bool bThisCubeHaveTheDesiredType = false;
	
	//complete a game with X Robot cubes whithinout using fever
	[XmlIgnore]
	public bool bUsedFeverModInGame = false;
	
	/// <summary>
	/// Saves tagged with an older version are discarded when loading.
	/// </summary>
	public static float lastCompatibleVersion = 0.95f; //if the game had a prior save from a this version it resets.
	
	//hold monsters for higher than x seconds.
	private static GameStats	_instance;
	[XmlIgnore]
	public bool bHoldingMonster = false; // if the player is holding a monster set this to true, was used to hold the monster high for x seconds
	[XmlIgnore]
	public float fHoldingMonsterTime = 0;
	
	/// <summary>
	/// Fills the collections again so a new object starts with eight zero slots.
	/// </summary>
	public GameStats ()
	{
		arrMonsterDestroyedByType_LT = new int[]	{	0,0,0,0,0,0,0,0	};
		arrMonsterDestroyed_AG = new Dictionary<Cube.Type, int>();
		arrCubesTime_AG = new List<float>();
	}
	
	public static GameStats instance
	{
		get
		{
			if ( _instance == null ) {
				
				// The path must be set before Load reads it.
				defaultPath = Path.Combine (storagePath, "gamestats.xml");
				
				_instance = Load ();
				
				// A save from a version below lastCompatibleVersion, or with version -1, is
				// replaced by fresh stats; the daily check then runs on the new object.
				if( GameData.instance.fVersion == -1  ||  GameData.instance.fVersion < lastCompatibleVersion) {
					
					Debug.Log ("GameStats: versao antiga removida: " + GameData.instance.fVersion  );
					
					_instance = new GameStats();
				}
				_instance.CheckDailyBonus();
			}
			
			return _instance;
		}
	}
	
	
	
	/// <summary>
	/// Flushes and refreshes missions before the per-round stats are zeroed; NewCube at the end
	/// also reads the current level.
	/// </summary>
	public void NewGame() {
		
		Missions.AutoFlushCurrentMissions();
		
			Missions.RefreshCurrentLevel ();
			Missions.RefreshCurrentAvailableGoals ();
			Missions.StartBufferAllCurrentMissions ();
		
		
		iScore_AG = 0;
		
		iMonstersDestroyed_AG = 0;
		
		iCubesDestroyed_AG = 0;
		
		arrMonsterDestroyed_AG = new Dictionary<Cube.Type, int>();
		
		iBiggestMatch_AG = 0;
		iBiggestCombo_AG = 0;
		
		iTotalMoves_AG = 0;
		
		fAPM_AG = 0;
		
		arrCubesTime_AG = new List<float>();
		
		// Starts high so the first finished cube always becomes the fastest; EndGame resets it to
		// 0 when no cube was finished.
		fFastestCube_AG = 10000;
		
		iFeverActivated_AG = 0;
		
		fTotalGameTime_AG = 0;
		
		fTotalCubeTime_AG = 0;
		
		fAverageCubeTime_AG = 0;
		
		iMatchCount_AG = 0;
		
		fTotalRotation_AG = 0;
	
		lastCubeTypeMatch_AG = Cube.Type.NONE;
		bLastCubeDontUseCombo = true;
		cubeProgressiveType_AG = Cube.Type.NONE;
		bFirstMatchOfGame_AG = true;
		bFirstHoldMonster_AG = true;
		lastMonsterType_AG = Cube.Type.NONE;
		lastMonsterHolded_AG = null;
		bFirstHoldMonster_AG = true;
		
		
		
		bNewBestiMatchCount_AG = false; //matchcount
		bNewBestiBiggestMatch_AG = false; //maior match
		bNewBestiBiggestCombo_AG = false; //combo
		bNewBestiFeverActivated_AG = false; //fever
		bNewBestfAverageCubeTime_AG = false; //tempo medio jogada
		bNewBestiTotalMoves_AG = false;
		bNewBestiMonstersDestroyed_AG = false; //monstros destruidos
		bNewBestiCubesDestroyed_AG = false; //cubos destruido
		bNewBestfFastestCube_AG = false; //tempo da jogada mais rapida
		bNewBestfAPM_AG = false; //apm
		
		bMakeMatchesInFeverMode = false; //set this to true if the player make a match in feverm ode.
		bUsedFeverModInGame = false;
		
		NewCube();
		
	}
	
	/// <summary>
	/// Resets per-cube mission tracking; called at the start of a game and after each finished
	/// cube.
	/// </summary>
	public void NewCube() {
		
		bLastCubeDontUseCombo = true;
		
		//finalize hammer time
		bFirstMatchOfGame_AG = true;
		
		//destroy all monsters without stopping below 3
		cubeProgressiveType_AG = Cube.Type.NONE;
		
		
		
		//matcha monsters without using rotation in three cubes in a row
		lastCubeTypeMatch_AG = Cube.Type.NONE;
		bFirstHoldMonster_AG = true;
		bSameMonsterInARow_AG = false;
		lastMonsterType_AG = Cube.Type.NONE;
		lastMonsterHolded_AG = null;
		bUseRotationInActualCube = false;
		
		
		
		
		bThisCubeHaveTheDesiredType = false;
		// Marks the cube as eligible when the mission's type is among the types available for it.
		foreach(Cube.Type type in GameController.instance.arrAvaliableCubeTypes) {
			if((int)type == Missions.currentLevel.destroyCubesOfTypeType) {
				bThisCubeHaveTheDesiredType = true;
			}
		}
		
		
		
	}
	
	/// <summary>
	/// pTime is this cube's play time; the fastest and average stats are derived from it.
	/// </summary>
	public void EndCube(float pTime) {
		
		Missions.currentLevel.oneGameCubesDestroyed.iCurrentAmount ++;
		
		Missions.currentLevel.cubesDestroyed.iCurrentAmount ++;
		
		iCubesDestroyed_AG ++;
		
		fTotalCubeTime_LT += pTime;
		fTotalCubeTime_AG += pTime;
		
		arrCubesTime_AG.Add(pTime);
		
		if(pTime < fFastestCube_AG) {
			fFastestCube_AG = pTime;
		}
		
		//destroy a cube in 2 or less seconds 
		
		if(pTime <= Missions.currentLevel.cubeDestroyedInTimeSeconds) {
			// Time goals are set straight to their goal amount, completing them at once rather
			// than counting up.
			Missions.currentLevel.cubeDestroyedInTime.iCurrentAmount = Missions.currentLevel.cubeDestroyedInTime.iGoalAmount;
		}
		
		//complete 3 cubes in 3 seconds or less
		
		if(pTime <= Missions.currentLevel.fcubesDestroyedInTimeTargetTime) {
			Missions.currentLevel.cubesDestroyedInTime.iCurrentAmount ++;
		}
		
		//complete 5 cubes without combo //finalize hammer time
		if(bLastCubeDontUseCombo == true) {
			Missions.currentLevel.completeCubesWithNoCombo.iCurrentAmount ++;
		}
		
		//destroy l monsters and after destroy the last m monsters in a row..
		if((int)lastCubeTypeMatch_AG == Missions.currentLevel.finishDestroyingMonsterTargetType) {
			Missions.currentLevel.finishDestroyingMonsterType.iCurrentAmount ++;
		}
		
		//destroy the last monsters in less than 1 second
		
		Debug.Log ("TimeController.instance.RemainingTime: " + TimeController.instance.RemainingTime );
		
		// Counts cubes finished while fewer than 2 seconds remain on the timer.
		if(TimeController.instance.RemainingTime < 2f) {
			Missions.currentLevel.oneSecondLeft.iCurrentAmount ++;
		}
		
		if(GameController.instance.bMultiplyPowerup) {
			Missions.currentLevel.finishXCubesInFeverMode.iCurrentAmount ++;
		}
		
		//complete X local cubes without rotating
		if(bUseRotationInActualCube == false) {
			Missions.currentLevel.finishXCubesWithoutRotating.iCurrentAmount ++;
		}
		
		//destroy the each type of monster ..
		if(bThisCubeHaveTheDesiredType == true) {
			Missions.currentLevel.destroyCubesOfType.iCurrentAmount ++;
		}
		
		NewCube();
	}
	
	public void UseFever() {
		BravaRel.Utils.MJFlurry.EndTimedEvent("Gameplay - Fever Activated");
		
		iFeverActivated_AG ++;
		
		Missions.currentLevel.totalPowerUp.iCurrentAmount ++;
		Missions.currentLevel.oneGamePowerUp.iCurrentAmount ++;
		
		bUsedFeverModInGame = true;
		
		if((int)lastMonsterType_AG == Missions.currentLevel.activateFeverUsingMonsterType) {
			Missions.currentLevel.activateFeverUsingMonster.iCurrentAmount ++;
		}
		
		
	}
	
	/// <summary>
	/// Updates the online or offline best score before writing, so any save keeps the current
	/// record.
	/// </summary>
	public override void Save() {
		if(Global.bIsPlayingOnline) {
					
					if(iScore_AG > iHighestScoreOnline_LT) {
						iHighestScoreOnline_LT = iScore_AG;
					}
					
				}else {
					
					if(iScore_AG > iHighestScoreOffline_LT) {
						iHighestScoreOffline_LT = iScore_AG;
					}
					
				}
		base.Save ();
	}
	
	public void EndGame() {
		
		//verificar recorde
		if(Global.bIsPlayingOnline) {
			
			if(iScore_AG > iHighestScoreOnline_LT) {
				iHighestScoreOnline_LT = iScore_AG;
			}
			
		}else {
			
			if(iScore_AG > iHighestScoreOffline_LT) {
				iHighestScoreOffline_LT = iScore_AG;
			}
			
		}
		
		// Fever was used but no match was made during it.
		if(bUsedFeverModInGame == true && bMakeMatchesInFeverMode == false) {
		//destroy no monsters while in feverm ode
		Missions.currentLevel.dontMakeAnyMatchesInsideFeverMode.iCurrentAmount = Missions.currentLevel.dontMakeAnyMatchesInsideFeverMode.iGoalAmount;
		}
		
		
		
		//do an average of cube time for three cubes, of 3 seconds foreach.
		fAverageCubeTime_AG = fTotalCubeTime_AG/arrCubesTime_AG.Count;
		
		if(fAverageCubeTime_AG <= Missions.currentLevel.finalAverage.iGoalAmount) {
			Missions.currentLevel.finalAverage.iCurrentAmount = Missions.currentLevel.finalAverage.iGoalAmount;
		}
		
		// Moves per minute from elapsed seconds: 30 moves over 90 seconds gives 30/(90/60) = 20.
		fAPM_AG = iTotalMoves_AG/(TimeController.instance.fTimePassSinceStart/60);
		
		//reach more than x APM in a game
		if(fAPM_AG >= Missions.currentLevel.actionsPerMinute.iGoalAmount) {
			Missions.currentLevel.actionsPerMinute.iCurrentAmount = Missions.currentLevel.actionsPerMinute.iGoalAmount;
		}
		
		
		
		
		fTotalGameTime_AG = TimeController.instance.fTimePassSinceStart;
		
		fTotalTimePlayed_LT += TimeController.instance.fTimePassSinceStart;
		
		
		
		
		//set all stats to zero if non cube were played in this run
		if(iCubesDestroyed_AG == 0) {
			
			fFastestCube_AG = 0;
			fAverageCubeTime_AG = 0;
			
		}
		
		
		//compare new stats with old ones..
		
		if(fAPM_AG > fAPM_LT) {
			fAPM_LT = fAPM_AG;
			bNewBestfAPM_AG = true;
		}
		
		if(iMatchCount_AG > iMatchCount_LT) {
			iMatchCount_LT = iMatchCount_AG;
			bNewBestiMatchCount_AG = true;
		}
		
		if(iBiggestMatch_AG > iBiggestMatch_LT) {
			iBiggestMatch_LT = iBiggestMatch_AG;
			bNewBestiBiggestMatch_AG = true;
		}
		
		if(iBiggestCombo_AG > iBiggestCombo_LT) {
			iBiggestCombo_LT = iBiggestCombo_AG;
			bNewBestiBiggestCombo_AG = true;
			
		}
		
		if(iFeverActivated_AG > iFeverActivated_LT) {
			iFeverActivated_LT = iFeverActivated_AG;
			bNewBestiFeverActivated_AG = true;
		}
		
		//faster avarege monster destroyed; a lifetime 0 means no cube was ever finished
		if(iCubesDestroyed_AG > 0 && (fAverageCubeTime_LT == 0 || fAverageCubeTime_AG < fAverageCubeTime_LT)) {
			fAverageCubeTime_LT = fAverageCubeTime_AG;
			bNewBestfAverageCubeTime_AG = true;
		}
		
		if(iTotalMoves_AG > iTotalMoves_LT) {
			iTotalMoves_LT = iTotalMoves_AG;
			bNewBestiTotalMoves_AG = true;
		}
		
		if(iMonstersDestroyed_AG > iMonstersDestroyed_LT) {
			iMonstersDestroyed_LT = iMonstersDestroyed_AG;
			bNewBestiMonstersDestroyed_AG = true;
		}
		
		if(iCubesDestroyed_AG > iCubesDestroyed_LT) {
			iCubesDestroyed_LT = iCubesDestroyed_AG;
			bNewBestiCubesDestroyed_AG = true;
		}
		
		// Same as the average: only a game with a finished cube counts, and it beats a lifetime 0.
		if(iCubesDestroyed_AG > 0 && (fFastestCube_LT == 0 || fFastestCube_AG < fFastestCube_LT)) {
			fFastestCube_LT = fFastestCube_AG;
			bNewBestfFastestCube_AG = true;
		}
		
		// Also writes the fever flags, streak and rating counters stored on the shared instance.
		instance.Save ();
		
	}
	
	public void AddMove() {
		iTotalMoves_AG ++;
		
		
		Missions.currentLevel.oneGameMoves.iCurrentAmount ++;
		Missions.currentLevel.totalMoves.iCurrentAmount ++;
		
		// Lifetime record updated live, on each move, rather than at EndGame.
		if(iTotalMoves_AG > iBiggestMovesInOneGame_LT) {
			iBiggestMovesInOneGame_LT = iTotalMoves_AG;
		}
	}
	
	public void OpenDoor() {
		iDoorsOpen_LT ++;
		
		
		Missions.currentLevel.doorsOpened.iCurrentAmount ++;
	}
	
	public void UpdateCombo(int pComboSize) {
		
		if(pComboSize > iBiggestCombo_AG) {
			iBiggestCombo_AG = pComboSize;
		}
		
		// Keeps the largest combo in the mission counter rather than a sum.
		if(pComboSize > Missions.currentLevel.oneGameComboAmount.iCurrentAmount) {
			Missions.currentLevel.oneGameComboAmount.iCurrentAmount = pComboSize;
		}
		
		// Any combo above zero fails the no-combo goal for the current cube until NewCube resets
		// it.
		if(pComboSize > 0) {
			bLastCubeDontUseCombo = false; //finalize hammer time
		}
		
	}
	
	public void AddScore(int pAddValue) {
		
		iTotalScore_LT += pAddValue;
		
		iScore_AG += pAddValue;
		
		Missions.currentLevel.totalScore.iCurrentAmount += pAddValue;
		
		Missions.currentLevel.oneGameScore.iCurrentAmount += pAddValue;
		
	}
	
	public void DropCube(Cube pTargetCube) {
		bHoldingMonster = false; // used to hold monster for higher than x seconds
	}
	
	public void HoldCube(Cube pTargetCube) {
		bHoldingMonster = true;
		fHoldingMonsterTime = 0;
		
		
			// Picking up the same cube again extends the count only for the mission's type;
			// picking a different cube clears it.
			if(lastMonsterHolded_AG == pTargetCube) {
				if((int)pTargetCube.GetCubeType() == Missions.currentLevel.moveTheSameTargetType) {
					Missions.currentLevel.moveTheSame.iCurrentAmount ++;
				}
			}else {
			
			Missions.currentLevel.moveTheSame.iCurrentAmount = 0;
			
			}
		
		
		lastMonsterHolded_AG = pTargetCube;
		// Remembered so UseFever and DoStep can check which monster type was held last.
		lastMonsterType_AG = lastMonsterHolded_AG.GetCubeType();
		
		// Only the first cube picked up after each NewCube is checked for the begin-with goal.
		if(bFirstHoldMonster_AG == true) {
			bFirstHoldMonster_AG = false;
			if((int)pTargetCube.GetCubeType() == Missions.currentLevel.beginByMonsterTargetType) {
				Missions.currentLevel.beginByMonsterType.iCurrentAmount = Missions.currentLevel.beginByMonsterType.iGoalAmount;
			}
		}
		
	}
	
	
	public void AddMatch(List<Cube> pArrCubes) {
		
		// Matches during the tutorial count toward no stat or mission.
		if(GameData.instance.bShowTutorial) {
			return;
		}
		
		int LTotalmatchAmount = pArrCubes.Count;
		
		// Assumes a non-empty match; an empty list throws here.
		Cube.Type LCubeType = pArrCubes[0].GetCubeType();
		
		iMonstersDestroyed_AG += LTotalmatchAmount;
		
		iMatchCount_AG ++;
		
		if(bSameMonsterInARow_AG == false) { // this is used to check if the same monster is matching in a row.
			
			if(lastCubeTypeMatch_AG == Cube.Type.NONE) {
				lastCubeTypeMatch_AG = LCubeType;
			}else {
				if(lastCubeTypeMatch_AG == LCubeType) {
					//add one more in sequence else stop this check.
					lastCubeTypeMatch_AG = LCubeType;
					bSameMonsterInARow_AG = true;
				}else {
					lastCubeTypeMatch_AG = LCubeType;
				}
			}
			
		}
	
		// Always overwrites the last matched type, whatever the branch above did; EndCube reads it
		// to find the type of the cube's final match.
		lastCubeTypeMatch_AG = LCubeType;
		
		
		if((int)LCubeType == Missions.currentLevel.destroyMonsterTypesInARowType) {
			Missions.currentLevel.destroyMonsterTypesInARow.iCurrentAmount += pArrCubes.Count;
		}else {
			Missions.currentLevel.destroyMonsterTypesInARow.iCurrentAmount = 0;
		}
		
		//edit per monster
		
		if(LTotalmatchAmount > iBiggestMatch_AG) {
			iBiggestMatch_AG = LTotalmatchAmount;
		}
		
		if(arrMonsterDestroyed_AG.ContainsKey(LCubeType)) {
			arrMonsterDestroyed_AG[LCubeType] += LTotalmatchAmount;
		}else {
			arrMonsterDestroyed_AG.Add(LCubeType, LTotalmatchAmount);
		}
		
		// Indexes by the enum value into an eight-slot list, so each type's integer value must be
		// below 8 or this throws.
		arrMonsterDestroyedByType_LT[(int)LCubeType] += LTotalmatchAmount;
		
		//========================================================================
		
		//edit  per times per monster - there is only times per match
		
		Missions.currentLevel.oneGameMatches.iCurrentAmount ++;
		Missions.currentLevel.totalMatches.iCurrentAmount ++;
		
		
		
		
		Missions.currentLevel.oneGameMonstersDestroyed.iCurrentAmount += pArrCubes.Count;
		
		
		if(pArrCubes.Count > 4) {
			Missions.currentLevel.totalMoreThanTreeMatches.iCurrentAmount ++;
		}
		
		if(LTotalmatchAmount >= Missions.currentLevel.matchAmount.iGoalAmount) {
			Missions.currentLevel.matchAmount.iCurrentAmount = Missions.currentLevel.matchAmount.iGoalAmount;
		}
		
		//destroy n monsters
		Missions.currentLevel.totalMonstersDestroyed.iCurrentAmount += pArrCubes.Count;
		
		//explode all birds or...
		if((int)LCubeType == Missions.currentLevel.destroyMonsterTargetType) {
			
			Missions.currentLevel.destroyMonsterType.iCurrentAmount += pArrCubes.Count;
		}
		
		//finalize hammer time
		if(bFirstMatchOfGame_AG == true) {
			bFirstMatchOfGame_AG = false;
			
			if(cubeProgressiveType_AG == Cube.Type.NONE) {
			cubeProgressiveType_AG = LCubeType;
			}
		}
		
		//destroy all monsters without stopping below 3
		if(cubeProgressiveType_AG == LCubeType) {
			
			if((int)LCubeType == Missions.currentLevel.destroyAllMonsterTargetType) {
				
				if(GameController.instance.arrCubesPerType.ContainsKey(LCubeType) == true) {
					
					
					// Cubes of this type left after the match; two or fewer counts as destroying
					// them all.
					int LLeftcubes = GameController.instance.arrCubesPerType[LCubeType].Count - LTotalmatchAmount;
					if(LLeftcubes <= 2) {
						
						Missions.currentLevel.destroyAllMonsterType.iCurrentAmount = Missions.currentLevel.destroyAllMonsterType.iGoalAmount;
						
						//completo
					}
					
					
				}
				
			}
			
		}
		
		
		
		//complete the last cubes of the game , without any other monster type left
		if((GameController.instance.arrCubes.Count - LTotalmatchAmount) == 0) {
			Missions.currentLevel.destroyLastMonster.iCurrentAmount = Missions.currentLevel.destroyLastMonster.iGoalAmount;
		}
		
		//destroy n monsters while in fever
		if(GameController.instance.bMultiplyPowerup) {
			
			bMakeMatchesInFeverMode = true;
			
			Missions.currentLevel.destroyMonsterInFeverMode.iCurrentAmount += pArrCubes.Count;
		}
		
		//only make n cubes match
		if(LTotalmatchAmount >= Missions.currentLevel.make3MatchesOfNMonsters.iGoalAmount) {
			iSameMatchCount ++;
			
			
			
			Debug.Log("iSameMatchCount: "+iSameMatchCount);
			
			if(iSameMatchCount >= 3) {
				
				Missions.currentLevel.make3MatchesOfNMonsters.iCurrentAmount = Missions.currentLevel.make3MatchesOfNMonsters.iGoalAmount;
				
			}
			
			
		}else {
			// A smaller match ends the row.
			iSameMatchCount = 0;
		}
		
		iLastMatchSize = LTotalmatchAmount;
		
		
		
	}
	
	public void AddRotation(float fRot) {
		fTotalRotation_AG += fRot;
	
		
		fTotalRotation_LF += fRot;
		// Truncates each call's rotation, so many small rotations below 1 add nothing here while
		// the float totals still grow.
		Missions.currentLevel.rotateTheCube.iCurrentAmount += (int)fRot;
		
		bUseRotationInActualCube = true;
	}
	
	private void CheckDailyBonus() {
		
		// Days since 1 January of year 1, so the days compare across month ends.
		int LToday = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
		
		// A zero day means no stored play yet, so the streak starts at 0 instead of being
		// compared.
		if(iLastDayPlayed_LT == 0) {
			iLastDayPlayed_LT = LToday;
			iDaysInARow_LT = 0;
		}else {
			
			// The day after the last play adds one, another play the same day keeps the streak,
			// a missed day resets it.
			if(LToday - iLastDayPlayed_LT == 1) {
				iDaysInARow_LT ++;
			}else if(LToday != iLastDayPlayed_LT) {
				iDaysInARow_LT = 0;
			}
			
			iLastDayPlayed_LT = LToday;
		}
	}
	
	
	public void DoStep(float ptime) {
		if(bHoldingMonster) {
			fHoldingMonsterTime += ptime;
			
			
			
			if((int)lastMonsterType_AG == Missions.currentLevel.holdAMonsterFor5SecondsType) {
				
				// Whole seconds held, truncated: 4.9 seconds counts as 4.
				Missions.currentLevel.holdAMonsterFor5Seconds.iCurrentAmount = (int)fHoldingMonsterTime;
			}
			
			
		}
	}
	
}
