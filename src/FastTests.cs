/*
 * Runs a quick check of the Missions API from Start. It hooks three Missions events and changes
 * goal amounts on the current level, logging goal 0's state and the completed-mission count around
 * each change so they can be compared with the event handlers' log lines. OnDestroy removes the
 * same three subscriptions.
 */
using UnityEngine;

public class FastTests : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Missions.OnNewReward 				+= HandleMissionsOnNewReward;
		Missions.OnMissionCompleted 		+= HandleMissionsOnMissionCompleted;
		Missions.OnMissionBufferedCompleted += HandleMissionsOnMissionBufferedCompleted;
		
		// Goals are read at indexes 0 to 3, so the current level must have at least four goals or
		// this method throws.
		Debug.Log( Missions.currentLevel.arrAllGoals[0].sDescription);
		// The score change sits between StartBuffer and EndBuffer, and goal 0 is logged both
		// before and after EndBuffer so the two readings can be compared.
		Missions.currentLevel.totalScore.StartBuffer();
		Missions.currentLevel.totalScore.iCurrentAmount += 3000;
		Missions.currentLevel.totalMoves.iCurrentAmount = 260;
		
		Debug.Log( Missions.currentLevel.arrAllGoals[0].sDescription );
		Debug.Log( Missions.currentLevel.arrAllGoals[0].iCurrentAmount );
		Debug.Log( Missions.currentLevel.arrAllGoals[0].bIsCompleted);
		Debug.Log( Missions.currentLevel.arrAllGoals[0].bIsBufferedCompleted);
		
		// Currently setting OnMissionCompletedBuffered
		// To show a real test.
		Missions.currentLevel.totalScore.EndBuffer();
		
	
		Debug.Log( Missions.currentLevel.arrAllGoals[0].sDescription);
		Debug.Log( Missions.currentLevel.arrAllGoals[0].iCurrentAmount );
		Debug.Log( Missions.currentLevel.arrAllGoals[0].bIsCompleted);
		Debug.Log( Missions.currentLevel.arrAllGoals[0].bIsBufferedCompleted);

		Debug.Log(Missions.iCompletedMissions);
		Missions.currentLevel.totalMoves.iCurrentAmount = 260;
		Debug.Log(Missions.iCompletedMissions);
		Missions.currentLevel.arrAllGoals[1].iCurrentAmount = 1000000;
		Missions.currentLevel.arrAllGoals[2].iCurrentAmount = 1000000;
		Missions.currentLevel.arrAllGoals[3].iCurrentAmount = 1000000;
		Debug.Log(Missions.iCompletedMissions);
	}
	
	void OnDestroy()
	{
		Missions.OnNewReward 				-= HandleMissionsOnNewReward;
		Missions.OnMissionCompleted 		-= HandleMissionsOnMissionCompleted;
		Missions.OnMissionBufferedCompleted -= HandleMissionsOnMissionBufferedCompleted;
	}
	
	void HandleMissionsOnMissionBufferedCompleted (BravaRel.Utils.MJGoalItem pGoal)
	{
		Debug.Log("HandleMissionsOnMissionBufferedCompleted: " + pGoal.sDescription);
	}
	
	void HandleMissionsOnMissionCompleted (BravaRel.Utils.MJGoalItem pGoal)
	{
		Debug.Log("HandleMissionsOnMissionCompleted: " + pGoal.sDescription);
	}
	
	void HandleMissionsOnNewReward (int pRewardID, string pRewardDescription)
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
