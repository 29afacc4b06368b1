using UnityEngine;

using BravaRel.Utils;

/// <summary>
/// Tier 6 goals, the last tier; each target is one step above tier 5, following the steps of tiers
/// 2 to 5 (e.g. +100 moves, 5 seconds less per cube, about 2.8x the scores).
/// </summary>
public class Level6Goals : Missions 
{
	/// <summary>
	/// arrGoalsLevels[5] is this instance, reordered later by BindMissions.
	/// </summary>
	public Level6Goals()  {
		levelID 									= 6;
		oneSecondLeft.iGoalAmount					= 5;
		oneGameCubesDestroyed.iGoalAmount			= 4;
		oneGameScore.iGoalAmount					= 1000000;
		oneGameMatches.iGoalAmount					= 100;
		cubeDestroyedInTimeSeconds					= 25;
		// Float target mirrors the 25s per-cube time; change both values together.
		fcubesDestroyedInTimeTargetTime				= cubeDestroyedInTimeSeconds;
		oneGameComboAmount.iGoalAmount				= 11;
		oneGamePowerUp.iGoalAmount					= 5;
		totalMoves.iGoalAmount						= 700;
		doorsOpened.iGoalAmount						= 8;
		oneGameMonstersDestroyed.iGoalAmount		= 175;
		totalPowerUp.iGoalAmount					= 30;
		totalMoreThanTreeMatches.iGoalAmount		= 80;
		matchAmount.iGoalAmount						= 11;
		totalMatches.iGoalAmount					= 120;
		cubesDestroyed.iGoalAmount					= 21;
		totalScore.iGoalAmount						= 10000000;
		finalAverage.iGoalAmount					= 30;
		actionsPerMinute.iGoalAmount				= 80;
		oneGameMoves.iGoalAmount					= 180;
		
		totalMonstersDestroyed.iGoalAmount			= 500;
		completeCubesWithNoCombo.iGoalAmount		= 1;
		destroyMonsterType.iGoalAmount				= 70;
		rotateTheCube.iGoalAmount					= 12000;
		holdAMonsterFor5Seconds.iGoalAmount			= 10;
		activateFeverUsingMonster.iGoalAmount		= 6;
		destroyCubesOfType.iGoalAmount				= 10;
		destroyMonsterInFeverMode.iGoalAmount		= 300;
		finishXCubesInFeverMode.iGoalAmount			= 6;
		finishXCubesWithoutRotating.iGoalAmount		= 12;
		make3MatchesOfNMonsters.iGoalAmount			= 9;
		destroyMonsterTypesInARow.iGoalAmount		= 22;
	}
}
