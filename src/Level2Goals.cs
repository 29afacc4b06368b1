/*
 * Raises the mission targets for the second entry of Missions.arrGoalsLevels. The constructor runs
 * after the Missions field initializers, so it only overwrites iGoalAmount on goals that already
 * exist. Any goal it skips, such as oneSecondLeft or cubesDestroyedInTime, keeps the default
 * target from Missions.
 */
using UnityEngine;

using BravaRel.Utils;

public class Level2Goals : Missions 
{
	public Level2Goals()  {
		levelID 									= 2;
		oneGameCubesDestroyed.iGoalAmount			= 2;
		oneGameScore.iGoalAmount					= 20000;
		oneGameMatches.iGoalAmount					= 25;
		// The same 45 goes into the float target time on the next line, so the whole-second limit
		// and fcubesDestroyedInTimeTargetTime stay equal.
		cubeDestroyedInTimeSeconds					= 45;
		fcubesDestroyedInTimeTargetTime				= cubeDestroyedInTimeSeconds;
		oneGameComboAmount.iGoalAmount				= 7;
		oneGamePowerUp.iGoalAmount					= 2;
		totalMoves.iGoalAmount						= 300;
		doorsOpened.iGoalAmount						= 4;
		oneGameMonstersDestroyed.iGoalAmount		= 75;
		totalPowerUp.iGoalAmount					= 10;
		totalMoreThanTreeMatches.iGoalAmount		= 40;
		matchAmount.iGoalAmount						= 7;
		totalMatches.iGoalAmount					= 80;
		cubesDestroyed.iGoalAmount					= 10;
		totalScore.iGoalAmount						= 200000;
		finalAverage.iGoalAmount					= 50;
		actionsPerMinute.iGoalAmount				= 40;
		oneGameMoves.iGoalAmount					= 75;

		totalMonstersDestroyed.iGoalAmount			= 300;
		completeCubesWithNoCombo.iGoalAmount		= 1;
		destroyMonsterType.iGoalAmount				= 30;
		rotateTheCube.iGoalAmount					= 4000;
		holdAMonsterFor5Seconds.iGoalAmount			= 6;
		activateFeverUsingMonster.iGoalAmount		= 2;
		destroyCubesOfType.iGoalAmount				= 2;
		destroyMonsterInFeverMode.iGoalAmount		= 100;
		finishXCubesInFeverMode.iGoalAmount			= 2;
		finishXCubesWithoutRotating.iGoalAmount		= 4;
		make3MatchesOfNMonsters.iGoalAmount			= 5;
		destroyMonsterTypesInARow.iGoalAmount		= 14;
	}
}
