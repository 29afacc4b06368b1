/*
 * Sets the mission targets for the fourth entry of Missions.arrGoalsLevels, overwriting
 * iGoalAmount on goals that the Missions field initializers already built. Targets keep rising
 * from Level3Goals, for example oneGameScore from 50000 to 125000. The cube time limit tightens
 * from 40 to 35 seconds.
 */
using UnityEngine;

using BravaRel.Utils;

public class Level4Goals : Missions 
{
	public Level4Goals()  {
		levelID 									= 4;
		oneSecondLeft.iGoalAmount					= 3;
		oneGameCubesDestroyed.iGoalAmount			= 3;
		oneGameScore.iGoalAmount					= 125000;
		oneGameMatches.iGoalAmount					= 40;
		// Copied into fcubesDestroyedInTimeTargetTime on the next line, so both limits read 35.
		cubeDestroyedInTimeSeconds					= 35;
		fcubesDestroyedInTimeTargetTime				= cubeDestroyedInTimeSeconds;
		oneGameComboAmount.iGoalAmount				= 9;
		oneGamePowerUp.iGoalAmount					= 3;
		totalMoves.iGoalAmount						= 500;
		doorsOpened.iGoalAmount						= 6;
		oneGameMonstersDestroyed.iGoalAmount		= 125;
		totalPowerUp.iGoalAmount					= 20;
		totalMoreThanTreeMatches.iGoalAmount		= 60;
		matchAmount.iGoalAmount						= 9;
		totalMatches.iGoalAmount					= 100;
		cubesDestroyed.iGoalAmount					= 15;
		totalScore.iGoalAmount						= 1250000;
		// A lower value is harder here, since this goal asks for an average time per cube below
		// the target.
		finalAverage.iGoalAmount					= 40;
		actionsPerMinute.iGoalAmount				= 60;
		oneGameMoves.iGoalAmount					= 120;
		
		totalMonstersDestroyed.iGoalAmount			= 400;
		completeCubesWithNoCombo.iGoalAmount		= 1;
		destroyMonsterType.iGoalAmount				= 50;
		rotateTheCube.iGoalAmount					= 8000;
		holdAMonsterFor5Seconds.iGoalAmount			= 8;
		activateFeverUsingMonster.iGoalAmount		= 4;
		destroyCubesOfType.iGoalAmount				= 6;
		destroyMonsterInFeverMode.iGoalAmount		= 200;
		finishXCubesInFeverMode.iGoalAmount			= 4;
		finishXCubesWithoutRotating.iGoalAmount		= 8;
		make3MatchesOfNMonsters.iGoalAmount			= 7;
		destroyMonsterTypesInARow.iGoalAmount		= 18;
	}
}
