/*
 * Runs the mission system: a fixed array of six level objects, each holding a list of MJGoalItem
 * goals with targets, plus static state for the current level, the window of up to three goals in
 * play, and completed-mission and reward counts. BindMissions restores saved progress from a flat
 * int array, and GetMissions writes it back in the same level-then-goal order. Goal events arrive
 * through CheckEventsForGoal, which recomputes the level, the window and the counts before raising
 * the static completion events. The buffer methods apply start, flush, clear and end steps to the
 * current window only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BravaRel.Utils;

public class Missions : MJBaseGoalsManager<Missions>
{
	/// <summary>
	/// Size of each reordered level: SetNewOrder receives 18 indices per level, and
	/// RefreshCurrentAvailableGoals scans only this many goals.
	/// </summary>
	public const int MISSIONS_PER_LEVEL 	= 18;
	/// <summary>
	/// Matches the nine per-level type fields in Goals Configs, which BindMissions fills from
	/// indices 0 to 8 of each level's cube-type array.
	/// </summary>
	public const int MISSIONS_TYPE_SIZE 	= 9;

	/// <summary>
	/// Count of MJGoalItem fields declared below. TOTAL_OBJECTIVES is six levels times 38, and
	/// GetMissions sizes its output array with it.
	/// </summary>
	public const int TOTAL_MISSIONS 		= 38;
	public const int TOTAL_OBJECTIVES 		= 228;
	
	/// <summary>
	/// Stays true for the whole of BindMissions, so that CheckEventsForGoal skips its log lines
	/// while saved amounts are restored.
	/// </summary>
	public static bool bBindingMissions = false;
	/// <summary>
	/// This order is both the progression order used by RefreshCurrentLevel and the layout of the
	/// flat save array. Index 0 keeps the default targets from the field initializers below, while
	/// the subclasses overwrite targets in their constructors.
	/// </summary>
	public static Missions[] arrGoalsLevels = new Missions[] {
		new Missions(), 	new Level2Goals(), 	new Level3Goals(), 	new Level4Goals(), 	new Level5Goals(), 	new Level6Goals()
	};
	
	#region Goals Configs
	/// <summary>
	/// Per-level monster type ids. Each stays 0 until BindMissions copies it from GameData.
	/// </summary>
	public int destroyMonsterTargetType					= 0;
	public int destroyAllMonsterTargetType				= 0;
	public int beginByMonsterTargetType					= 0;
	public int finishDestroyingMonsterTargetType		= 0;
	public int moveTheSameTargetType					= 0;
	public int destroyCubesOfTypeType					= 0;
	public int holdAMonsterFor5SecondsType				= 0;
	public int activateFeverUsingMonsterType			= 0;
	public int destroyMonsterTypesInARowType			= 0;
	#endregion


	#region Goals delegates
	public delegate void MissionHandler(MJGoalItem pGoal);
	public delegate void RewardHandler(int pRewardID, string pRewardDescription);
	/// <summary>
	/// These events are static and shared by all levels. Each raise checks for null first, so
	/// subscribing to them is optional.
	/// </summary>
	public static event MissionHandler OnMissionCompleted;
	public static event MissionHandler OnMissionBufferedCompleted;
	public static event RewardHandler OnNewReward;
	/// <summary>
	/// Hooks CheckEventsForGoal to MJGoalItem.OnGoalEvent once, before the type is first used, so
	/// goals of every level report through one handler.
	/// </summary>
	static Missions() { MJGoalItem.OnGoalEvent += CheckEventsForGoal; }
	#endregion

	
	#region Goals Array
	#region Universal goals
	/// <summary>
	/// The level subclasses reassign iGoalAmount on these goals in their constructors. A goal they
	/// skip, such as oneSecondLeft in Level2Goals, keeps what these initializers set.
	/// </summary>
	public MJGoalItem 	oneGameCubesDestroyed					= new MJGoalItem(1,		"Destroy {0} cubes in one game",							true	);
	public MJGoalItem 	oneGameScore							= new MJGoalItem(5000,	"Score {0} Points in one game",								true	);
	public MJGoalItem 	oneGameMatches							= new MJGoalItem(15,	"Make {0} matches in one game",								true	);
	/// <summary>
	/// Default limit for arrGoalsLevels[0]. Level2Goals to Level5Goals lower it (45 down to 30) and
	/// copy it into fcubesDestroyedInTimeTargetTime.
	/// </summary>
	public int			cubeDestroyedInTimeSeconds				= 60;
	public MJGoalItem 	cubeDestroyedInTime						= new MJGoalItem(1,	"Destroy a cube in less than {cubeDestroyedInTimeSeconds}s",	false	);
	public MJGoalItem 	oneGameComboAmount						= new MJGoalItem(6,		"Get a {0} combo in one game",								true	);
	public MJGoalItem 	oneGamePowerUp							= new MJGoalItem(1,		"Enter Fever Mode {0} time[s] in one game",					true	);
	public MJGoalItem 	totalMoves								= new MJGoalItem(200,	"Make {0} Moves",											false	);
	public MJGoalItem 	doorsOpened								= new MJGoalItem(3,		"Load the Monsters {0} times",								false	);
	public MJGoalItem 	oneGameMonstersDestroyed				= new MJGoalItem(50,	"Destroy {0} Monsters in one game",							true	);
	public MJGoalItem 	totalPowerUp							= new MJGoalItem(5,		"Enter Fever Mode {0} time[s]",								false	);
	public MJGoalItem 	totalMoreThanTreeMatches				= new MJGoalItem(30,	"Make {0} matches with 5+ Monsters",						false	);
	public MJGoalItem 	matchAmount								= new MJGoalItem(6,		"Make a single match with {0}+ Monsters",					false	);
	public MJGoalItem 	totalMatches							= new MJGoalItem(70,	"Make {0} Matches",											false	);
	public MJGoalItem 	cubesDestroyed							= new MJGoalItem(5,		"Destroy {0} whole cube[s]",								false	);
	public MJGoalItem 	totalScore								= new MJGoalItem(50000,	"Score {0} Points",											false	);
	public MJGoalItem 	finalAverage							= new MJGoalItem(55,	"Get less than {0} Avg. time per cube",						false	);
	public MJGoalItem 	actionsPerMinute						= new MJGoalItem(30,	"Reach {0}+ Actions per Minute",							false	);
	public MJGoalItem 	oneGameMoves							= new MJGoalItem(50,	"Make {0} moves in one game",								true	);
	
	// PHASE 2 - UNIVERSAL GOALS
	public float		fcubesDestroyedInTimeTargetTime			= 50f;
	public MJGoalItem 	cubesDestroyedInTime					= new MJGoalItem(5,		"Destroy {0} cubes in less than 50s each",					false	);
	public MJGoalItem 	totalMonstersDestroyed					= new MJGoalItem(250,	"Destroy {0} Monsters",										false	);
	public MJGoalItem 	completeCubesWithNoCombo				= new MJGoalItem(1,		"Complete {0} cube[s] without making a combo",				false	);
	#endregion
	#region Level specific goals
	public MJGoalItem 	destroyMonsterType						= new MJGoalItem(20,	"Destroy {0} {destroyMonsterTargetType}",					false	);
	public MJGoalItem 	destroyAllMonsterType					= new MJGoalItem(1,		"Destroy every {destroyAllMonsterTargetType} before other monsters",	false	);
	public MJGoalItem 	rotateTheCube							= new MJGoalItem(2000,	"Rotate the Cube for {0} pixels",							false	);
	public MJGoalItem 	beginByMonsterType						= new MJGoalItem(1,		"Begin a cube by pulling out a {beginByMonsterTargetType}",	false	);
	public MJGoalItem 	finishDestroyingMonsterType				= new MJGoalItem(1,		"Finish a cube with a {finishDestroyingMonsterTargetType}",	false	);
	public MJGoalItem 	oneSecondLeft							= new MJGoalItem(1,		"End {0} cube[s] with 1 second left on the timer",			false	);
	public MJGoalItem 	moveTheSame								= new MJGoalItem(10,	"Move the same {moveTheSameTargetType} 10 times",			false	);
	public MJGoalItem 	destroyLastMonster						= new MJGoalItem(1,		"Destroy the last monster in a cube",						false	);
	public MJGoalItem 	destroyCubesOfType						= new MJGoalItem(2,		"Destroy {0} cubes that have a {destroyCubesOfTypeType} in it",	false	);
	public MJGoalItem 	holdAMonsterFor5Seconds					= new MJGoalItem(5,		"Hold a {holdAMonsterFor5SecondsType} for {0}s",			false	);
	public MJGoalItem 	activateFeverUsingMonster				= new MJGoalItem(1,		"Activate {0} Fever Mode[s] using a {activateFeverUsingMonsterType}",	false	);
	public MJGoalItem 	destroyMonsterInFeverMode				= new MJGoalItem(50,	"Destroy {0} Monsters in fever mode",						false	);
	public MJGoalItem 	finishXCubesInFeverMode					= new MJGoalItem(1,		"Finish {0} cube[s] in Fever Mode",							false	);
	public MJGoalItem 	finishXCubesWithoutRotating				= new MJGoalItem(2,		"Finish {0} cubes without rotating them",					false	);
	public MJGoalItem 	dontMakeAnyMatchesInsideFeverMode		= new MJGoalItem(1,		"Don't make any matches in Fever Mode, in a game",			false	);
	public MJGoalItem 	make3MatchesOfNMonsters					= new MJGoalItem(4,		"Make 3 matches of {0}+ Monsters in a row",					false	);
	public MJGoalItem 	destroyMonsterTypesInARow				= new MJGoalItem(3,		"Destroy {0} {destroyMonsterTypesInARowType}s in a row",	false	);
	#endregion
	#endregion
	
	
	#region Access/Initialisation/Handlings
	[SerializeField]
	protected static List<MJGoalItem> 	_currentAvailableGoals	= null;
	/// <summary>
	/// Cached window of at most three unfinished goals. The getter rebuilds the window when it was
	/// never built, or when it is empty and the game is purchased, since a purchase lets
	/// RefreshCurrentLevel move past a finished first level.
	/// </summary>
	public static List<MJGoalItem> currentAvailableGoals {
		get {
			if(_currentAvailableGoals == null || (_currentAvailableGoals.Count == 0 && GameData.instance.bGamePurchased))
				RefreshCurrentAvailableGoals();
			return _currentAvailableGoals;
		}
	}
	
	
	/// <summary>
	/// Restores saved progress. It fills each level's type fields from GameData, cuts levels 2 to 6
	/// down to their 18-goal orders, then assigns pMissions entries to every goal in
	/// level-then-goal order. The reorder must come before the amounts are read, so that each value
	/// lands on the goal GetMissions wrote it from.
	/// </summary>
	public static void BindMissions(int[] pMissions) {
		bBindingMissions = true;
		Missions lLevel;

		// Read cursor into pMissions; it keeps running across all levels in the loop below.
		int i = 0;
		// Level 1 keeps the goal order it was built with; only its type fields are set.
		lLevel = arrGoalsLevels[0];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel1CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel1CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel1CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel1CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel1CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel1CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel1CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel1CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel1CubeTypes[8];
		
		lLevel = arrGoalsLevels[1];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel2CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel2CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel2CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel2CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel2CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel2CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel1CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel1CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel1CubeTypes[8];
		
		// With an 18-entry order a level keeps only those goals, in that order. For level 2,
		// picking 1, 3, … 35 keeps the odd-indexed goals and drops the rest.
		lLevel.SetNewOrder(new int[] {
			1,		3,		5,		7,		9,
			11, 	13,		15,		17,		19,
			21,		23,		25,		27,		29,
			31,		33,		35
		});

		lLevel = arrGoalsLevels[2];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel3CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel3CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel3CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel3CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel3CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel3CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel3CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel3CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel3CubeTypes[8];

		// Level 3 takes the even indices 2 to 36.
		lLevel.SetNewOrder(new int[] {
			2,		4,		6,		8,		10,
			12,		14,		16,		18,		20,
			22,		24,		26,		28,		30,
			32,		34,		36
		});
		
		lLevel = arrGoalsLevels[3];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel4CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel4CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel4CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel4CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel4CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel4CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel4CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel4CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel4CubeTypes[8];
		
		// Level 4 takes indices 19 to 37 except 27, which makes 18 entries.
		lLevel.SetNewOrder(new int[] {
			19,		20,		21,		22,		23,
			24,		25,		26,		28,		29,
			30,		31,		32,		33,		34,
			35,		36,		37
		});
		
		lLevel = arrGoalsLevels[4];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel5CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel5CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel5CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel5CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel5CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel5CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel5CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel5CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel5CubeTypes[8];
		
		lLevel.SetNewOrder(new int[] {
			0,		2,		4,		5,		6,
			8,		10,		11,		12,		13,
			14,		15,		16,		17,		18,
			33,		35,		37
		});
		
		lLevel = arrGoalsLevels[5];
		lLevel.destroyMonsterTargetType			= GameData.instance.arrLevel6CubeTypes[0];
		lLevel.destroyAllMonsterTargetType		= GameData.instance.arrLevel6CubeTypes[1];
		lLevel.beginByMonsterTargetType			= GameData.instance.arrLevel6CubeTypes[2];
		lLevel.finishDestroyingMonsterTargetType= GameData.instance.arrLevel6CubeTypes[3];
		lLevel.moveTheSameTargetType			= GameData.instance.arrLevel6CubeTypes[4];
		lLevel.destroyCubesOfTypeType			= GameData.instance.arrLevel6CubeTypes[5];
		lLevel.holdAMonsterFor5SecondsType		= GameData.instance.arrLevel6CubeTypes[6];
		lLevel.activateFeverUsingMonsterType	= GameData.instance.arrLevel6CubeTypes[7];
		lLevel.destroyMonsterTypesInARowType	= GameData.instance.arrLevel6CubeTypes[8];
		
		lLevel.SetNewOrder(new int[] {
			3,		19,		20,		21,		22,
			24,		25,		26,		27,		28,
			29,		30,		31,		32,		33,
			34,		36,		37
		});
		
		// Runs after every reorder, so each level contributes its current list length. pMissions
		// must hold at least the total across all levels, or indexing past its end throws.
		for(int l = 0; l < arrGoalsLevels.Length; l++) {
			lLevel = arrGoalsLevels[l];
			
			for(int g = 0; g < lLevel.arrAllGoals.Count; g++) {
				MJGoalItem lGoal = lLevel.arrAllGoals[g];
				lGoal.iCurrentAmount = pMissions[i++];
			}
		}
		
		// Rebuilds the window from the restored amounts. It reads currentLevel, which is
		// recomputed here only if it was never set.
		RefreshCurrentAvailableGoals();
		bBindingMissions = false;
	}
	/// <summary>
	/// Copies every goal's iCurrentAmount in the same level-then-goal order BindMissions reads,
	/// into an array of TOTAL_OBJECTIVES entries. Trailing slots that no goal reaches stay 0.
	/// </summary>
	public static int[] GetMissions() {
		Missions lLevel;
		int i = 0;
		int[] lMissions = new int[TOTAL_OBJECTIVES];
		for(int l = 0; l < arrGoalsLevels.Length; l++) {
			lLevel = arrGoalsLevels[l];
			
			for(int g = 0; g < lLevel.arrAllGoals.Count; g++) {
				MJGoalItem lGoal = lLevel.arrAllGoals[g];
				lMissions[i] = lGoal.iCurrentAmount;
				i++;
			}
		}
		return lMissions;
	}
	
	
	/// <summary>
	/// Replaces arrAllGoals with a new list holding the goals at the given indices, in the given
	/// order. After the call, list position k is the goal that was at pOrder[k].
	/// </summary>
	protected void SetNewOrder(int[] pOrder) {
		List<MJGoalItem> temp = new List<MJGoalItem>();

		for(int o = 0; o < pOrder.Length; o++) {
			try {
				MJGoalItem lNewItem	= arrAllGoals[pOrder[o]];
				temp.Add (lNewItem);
			}
			catch(ArgumentOutOfRangeException) {
				MJGoalItem lNewItem	= arrAllGoals[TOTAL_OBJECTIVES];
				temp.Add (lNewItem);
			}
		}
		
		arrAllGoals = temp;
	}
	/// <summary>
	/// Calls StartBuffer on each goal in the current window; the getter may rebuild the window
	/// first.
	/// </summary>
	public static void StartBufferAllCurrentMissions() {
		List<MJGoalItem> lCurrentMissions = currentAvailableGoals;
		for(int m = 0; m < lCurrentMissions.Count; m++) {
			MJGoalItem lMission = lCurrentMissions[m];
			lMission.StartBuffer();
		}
	}
	/// <summary>
	/// Zeroes both counts for window goals that are unfinished, flagged autoFlush and not
	/// buffered-complete. Finished or buffered-complete goals keep their amounts. It writes
	/// _iCurrentAmount, not iCurrentAmount.
	/// </summary>
	public static void AutoFlushCurrentMissions() {
		List<MJGoalItem> lCurrentMissions = currentAvailableGoals;
		for(int m = 0; m < lCurrentMissions.Count; m++) {
			MJGoalItem lMission = lCurrentMissions[m];
			if(!lMission.bIsCompleted && lMission.autoFlush && !lMission.bIsBufferedCompleted) {
				lMission.iBufferedAmount	= 0;
				lMission._iCurrentAmount	= 0;
			}
		}
	}
	/// <summary>
	/// Touches only unfinished goals that are still buffering. A buffered-complete goal stops
	/// buffering and, if autoFlush, drops to 0. A goal that is not buffered-complete stays
	/// buffering and either drops to 0 (autoFlush) or returns to iBufferedAmount.
	/// </summary>
	public static void ClearCurrentMissions() {
		List<MJGoalItem> lCurrentMissions = currentAvailableGoals;
		for(int m = 0; m < lCurrentMissions.Count; m++) {
			MJGoalItem lMission = lCurrentMissions[m];
			if(!lMission.bIsCompleted && lMission.bIsBuffering && lMission.bIsBufferedCompleted) {
				lMission._bIsBuffering		= false;
				if(lMission.autoFlush)
					lMission._iCurrentAmount	= 0;
			}
			else if(!lMission.bIsCompleted && lMission.bIsBuffering && !lMission.bIsBufferedCompleted) {
				if(lMission.autoFlush)
					lMission._iCurrentAmount	= 0;
				else
					lMission._iCurrentAmount	= lMission.iBufferedAmount;
			}
		}
	}
	/// <summary>
	/// Calls EndBuffer on each goal in the current window.
	/// </summary>
	public static void EndBufferAllCurrentMissions() {
		List<MJGoalItem> lCurrentMissions = currentAvailableGoals;
		for(int m = 0; m < lCurrentMissions.Count; m++) {
			MJGoalItem lMission = lCurrentMissions[m];
			lMission.EndBuffer();
		}
	}
	
	
	[SerializeField]
	protected static Missions		_currentLevel				= null;
	/// <summary>
	/// Computed on first read. After that it changes only when RefreshCurrentLevel runs, which
	/// CheckEventsForGoal does on each qualifying event.
	/// </summary>
	public static Missions currentLevel {
		get {
			if(_currentLevel == null) RefreshCurrentLevel();
			return _currentLevel;
		}
	}
	
	/// <summary>
	/// The value -1 marks these counts as never computed. Any of the three getters then runs
	/// RefreshCompletedMissions, which sets all three at once.
	/// </summary>
	[SerializeField]
	protected static int			_iBufferedCompletedMissions	= -1;
	public static int iBufferedCompletedMissions {
		get {
			if(_iBufferedCompletedMissions == -1) RefreshCompletedMissions();
			return _iBufferedCompletedMissions;
		}
	}
	
	[SerializeField]
	protected static int			_iCompletedMissions			= -1;
	public static int iCompletedMissions {
		get {
			if(_iCompletedMissions == -1) RefreshCompletedMissions();
			return _iCompletedMissions;
		}
	}
	
	[SerializeField]
	protected static int			_iRewards					= -1;
	public static int iRewards {
		get {
			if(_iRewards == -1) RefreshCompletedMissions();
			return _iRewards;
		}
	}
	
	[SerializeField]
	protected static string			_lastReward					= null;
	/// <summary>
	/// Looks up the reward text by reward count. For example, 7 finished missions give iRewards 2
	/// and so arrRewards[1].
	/// </summary>
	public static string lastReward {
		get {
			_lastReward = Rewards.arrRewards[iRewards - 1];
			return _lastReward;
		}
	}
	
	
	/// <summary>
	/// A goal that is buffering and has met its target in the buffer raises
	/// OnMissionBufferedCompleted; otherwise a completed goal raises OnMissionCompleted; any other
	/// event does nothing. Both branches refresh the window, the level and the counts first, so
	/// handlers read updated values.
	/// </summary>
	public static void CheckEventsForGoal(MJGoalItem pGoal) {
		if(pGoal.bIsBuffering && pGoal.bIsBufferedCompleted) {
			RefreshCurrentAvailableGoals();
			RefreshCurrentLevel();
			RefreshCompletedMissions();
			if(OnMissionBufferedCompleted != null) OnMissionBufferedCompleted(pGoal);
		}
		else if(pGoal.bIsCompleted) {
			RefreshCurrentAvailableGoals();
			RefreshCurrentLevel();
			RefreshCompletedMissions();
			if(!bBindingMissions) {
				// IndexOf returns -1 when pGoal is not in the current level's list.
				int lMissionID = currentLevel.arrAllGoals.IndexOf(pGoal);
				Debug.Log("Missions - "+currentLevel.levelID+" - #" + lMissionID + " - " + pGoal.sDescription + " - Completed");
				MJFlurry.LogEvent("Missions - "+currentLevel.levelID+" - #" + lMissionID + " -  - " + pGoal.sDescription + " - Completed");
			}
			if(OnMissionCompleted != null) OnMissionCompleted(pGoal);
		}
	}
	
	/// <summary>
	/// Returns the first unfinished level. On meeting a finished level while the game is not
	/// purchased, it stops and returns level 1; if every level is finished, it returns the last
	/// entry. For example, if the game is purchased, level 1 is finished and level 2 is not, the
	/// result is arrGoalsLevels[1].
	/// </summary>
	public static Missions RefreshCurrentLevel() {
		for(int m = 0; m < arrGoalsLevels.Length; m++) {
			Missions lLevel	= arrGoalsLevels[m];
			if(!lLevel.bIsCompleted) {
				_currentLevel = lLevel;
				return lLevel;
			}
			if(!GameData.instance.bGamePurchased)
				return _currentLevel = arrGoalsLevels[0];
		}
		return _currentLevel = arrGoalsLevels[5];
	}
	
	/// <summary>
	/// Walks the first MISSIONS_PER_LEVEL goals of currentLevel, keeping unfinished ones and
	/// stopping at three. For example, with goals 0 and 2 done, the window is goals 1, 3 and 4. On
	/// a finished level the window comes back empty.
	/// </summary>
	public static List<MJGoalItem> RefreshCurrentAvailableGoals() {
		List<MJGoalItem> lCurrentAvailableGoals = new List<MJGoalItem> ();
		
		MJGoalItem lGoal = null;
		Missions lLevel = currentLevel;
		for(int m = 0; m < MISSIONS_PER_LEVEL; m++) {
			lGoal = lLevel.arrAllGoals[m];
			if(!lGoal.bIsCompleted) {
				lCurrentAvailableGoals.Add(lGoal);
			}
			
			if(lCurrentAvailableGoals.Count >= 3)
				return _currentAvailableGoals = lCurrentAvailableGoals;
		}
		
		return _currentAvailableGoals = lCurrentAvailableGoals;
	}
	
	/// <summary>
	/// Recounts every goal of every level. Finished goals count toward _iCompletedMissions, and
	/// unfinished but buffered-complete ones toward _iBufferedCompletedMissions. One reward is
	/// earned per three finished goals, and each recount calls SetReward for every earned reward.
	/// </summary>
	public static int RefreshCompletedMissions() {
		// The previous count is kept to detect a change. On the first recount it is -1, so a
		// starting total such as 6 raises OnNewReward for reward 2.
		int lOldCompletedMissions	= _iCompletedMissions;
		_iCompletedMissions			= 0;
		_iBufferedCompletedMissions	= 0;
		for(int m = 0; m < arrGoalsLevels.Length; m++) {
			Missions lLevel	= arrGoalsLevels[m];
			
			for(int g = 0; g < lLevel.arrAllGoals.Count; g++) {
				MJGoalItem lGoal	= lLevel.arrAllGoals[g];
				if(lGoal.bIsCompleted) _iCompletedMissions++;
				else if(lGoal.bIsBufferedCompleted) _iBufferedCompletedMissions++;
			}
		}
		// The float division is floored, so 8 finished goals give 2 rewards and 9 give 3.
		_iRewards = Mathf.FloorToInt(_iCompletedMissions / 3f);
		for(int r = 1; r <= _iRewards; r++) {
			Rewards.SetReward(r);
		}
		// Fires only when the count changed and landed on a multiple of 3 that earns a reward.
		if(_iCompletedMissions != lOldCompletedMissions && _iCompletedMissions % 3 == 0 && _iRewards > 0 && OnNewReward != null) OnNewReward(_iRewards, Rewards.arrRewards[_iRewards - 1]);
		return _iCompletedMissions;
	}
	#endregion
}
