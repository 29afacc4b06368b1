/*
 * Sets the mission targets for the third entry of Missions.arrGoalsLevels by overwriting
 * iGoalAmount on goals that the Missions field initializers already built. Most targets rise over
 * Level2Goals, for example totalScore from 200000 to 500000. finalAverage falls from 50 to 45
 * because that goal asks for less average time per cube.
 */
using UnityEngine;

using BravaRel.Utils;

public class Level3Goals : Missions 
{
	public Level3Goals()  {
		levelID 									= 3;
		// Unlike Level2Goals, this level sets oneSecondLeft, here to 2.
		oneSecondLeft.iGoalAmount					= 2;
		oneGameCubesDestroyed.iGoalAmount			= 2;
		oneGameScore.iGoalAmount					= 50000;
		oneGameMatches.iGoalAmount					= 30;
		// Copied into fcubesDestroyedInTimeTargetTime on the next line, so both time limits read
		// 40.
		cubeDestroyedInTimeSeconds					= 40;
		fcubesDestroyedInTimeTargetTime				= cubeDestroyedInTimeSeconds;
		oneGameComboAmount.iGoalAmount				= 8;
		oneGamePowerUp.iGoalAmount					= 2;
		totalMoves.iGoalAmount						= 400;
		doorsOpened.iGoalAmount						= 5;
		oneGameMonstersDestroyed.iGoalAmount		= 100;
		totalPowerUp.iGoalAmount					= 15;
		totalMoreThanTreeMatches.iGoalAmount		= 50;
		matchAmount.iGoalAmount						= 8;
		totalMatches.iGoalAmount					= 90;
		cubesDestroyed.iGoalAmount					= 12;
		totalScore.iGoalAmount						= 500000;
		finalAverage.iGoalAmount					= 45;
		actionsPerMinute.iGoalAmount				= 50;
		oneGameMoves.iGoalAmount					= 100;
		

		totalMonstersDestroyed.iGoalAmount			= 350;
		completeCubesWithNoCombo.iGoalAmount		= 1;
		destroyMonsterType.iGoalAmount				= 40;
		rotateTheCube.iGoalAmount					= 6000;
		holdAMonsterFor5Seconds.iGoalAmount			= 7;
		activateFeverUsingMonster.iGoalAmount		= 3;
		destroyCubesOfType.iGoalAmount				= 4;
		destroyMonsterInFeverMode.iGoalAmount		= 150;
		finishXCubesInFeverMode.iGoalAmount			= 3;
		finishXCubesWithoutRotating.iGoalAmount		= 6;
		make3MatchesOfNMonsters.iGoalAmount			= 6;
		destroyMonsterTypesInARow.iGoalAmount		= 16;
	}
}
