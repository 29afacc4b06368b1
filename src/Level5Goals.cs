/*
 * Sets the mission targets for the fifth entry of Missions.arrGoalsLevels by overwriting
 * iGoalAmount on goals built by the Missions field initializers. Goals not assigned here, such as
 * cubesDestroyedInTime, keep their Missions defaults, while score, move and monster targets are
 * the highest among Level2Goals through Level5Goals.
 */
using UnityEngine;

using BravaRel.Utils;

public class Level5Goals : Missions 
{
	public Level5Goals()  {
		levelID 									= 5;
		oneSecondLeft.iGoalAmount					= 4;
		oneGameCubesDestroyed.iGoalAmount			= 3;
		oneGameScore.iGoalAmount					= 350000;
		oneGameMatches.iGoalAmount					= 60;
		// At 30 seconds, copied on the next line into fcubesDestroyedInTimeTargetTime, this is the
		// tightest cube limit of Level2Goals through Level5Goals.
		cubeDestroyedInTimeSeconds					= 30;
		fcubesDestroyedInTimeTargetTime				= cubeDestroyedInTimeSeconds;
		oneGameComboAmount.iGoalAmount				= 10;
		oneGamePowerUp.iGoalAmount					= 4;
		totalMoves.iGoalAmount						= 600;
		doorsOpened.iGoalAmount						= 7;
		oneGameMonstersDestroyed.iGoalAmount		= 150;
		totalPowerUp.iGoalAmount					= 25;
		totalMoreThanTreeMatches.iGoalAmount		= 70;
		matchAmount.iGoalAmount						= 10;
		totalMatches.iGoalAmount					= 110;
		cubesDestroyed.iGoalAmount					= 18;
		totalScore.iGoalAmount						= 3500000;
		finalAverage.iGoalAmount					= 35;
		actionsPerMinute.iGoalAmount				= 70;
		oneGameMoves.iGoalAmount					= 150;
		
		totalMonstersDestroyed.iGoalAmount			= 450;
		// completeCubesWithNoCombo stays at 1 in every one of Level2Goals through Level5Goals.
		completeCubesWithNoCombo.iGoalAmount		= 1;
		destroyMonsterType.iGoalAmount				= 60;
		rotateTheCube.iGoalAmount					= 10000;
		holdAMonsterFor5Seconds.iGoalAmount			= 9;
		activateFeverUsingMonster.iGoalAmount		= 5;
		destroyCubesOfType.iGoalAmount				= 8;
		destroyMonsterInFeverMode.iGoalAmount		= 250;
		finishXCubesInFeverMode.iGoalAmount			= 5;
		finishXCubesWithoutRotating.iGoalAmount		= 10;
		make3MatchesOfNMonsters.iGoalAmount			= 8;
		destroyMonsterTypesInARow.iGoalAmount		= 20;
	}
}
