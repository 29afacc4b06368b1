/*
 * Drives a three-slot mission panel in which each slot is a toggle button with a text label and an
 * optional "new" marker, filled from Missions.currentAvailableGoals. TransitionIn resets the
 * slots, fills them through GetGoals and slides them in one after another, while TransitionOut
 * sets the closed flag and slides them out. When Missions raises OnMissionCompleted, each slot
 * whose label matches the finished goal slides out and, if the panel is still open, returns
 * showing a goal not seen before. When no goals remain, ShowVersionAlert hides the slots and shows
 * one of two alerts. The purchase callbacks refresh mission data and then rerun TransitionIn.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using BravaRel.FlowAPI;
using BravaRel.Auth;
using BravaRel.Utils;

//comparacao de removidos pra animar as missoes
public class BulletsContainer : MJDisplayState 
{
	private const int BULLET_CLOSED_X = -800;
	private const int BULLET_EXIT_X = 800;
	
	public MJUIToggleButton bullet1;
	public MJUIToggleButton bullet2;
	public MJUIToggleButton bullet3;
	public exSpriteFont txtBullet1;
	public exSpriteFont txtBullet2;
	public exSpriteFont txtBullet3;

	public FreeVersionAlert freeVersionAlert;
	public RewardContainer allMissionsCompletedAlert;

	public GameObject goNew1;
	public GameObject goNew2;
	public GameObject goNew3;
	
	/// <summary>
	/// Set by TransitionOut and cleared by Start and TransitionIn; the completion callbacks read it
	/// so a slot that finishes its exit after the panel closed stays at BULLET_CLOSED_X instead of
	/// refilling.
	/// </summary>
	private bool _bClosed = false;
	
	/// <summary>
	/// Goals already known to the panel; HandleMissionsOnMissionCompleted treats any current goal
	/// not in this list as new and appends it here, so each goal is handed to a slot at most once.
	/// </summary>
	private List<MJGoalItem> prevGoals;
	/// <summary>
	/// Slot numbers (1 to 3) already animated out, in completion order; it accumulates across
	/// completions and starts empty each time the panel comes in.
	/// </summary>
	List<int> arrBulletsRemoved;
	
	void Awake()
	{
		// Both alerts start hidden; only ShowVersionAlert turns one of them on.
		if(freeVersionAlert)
			freeVersionAlert.gameObject.SetActiveRecursively(false);
		
		if(allMissionsCompletedAlert)
			allMissionsCompletedAlert.gameObject.SetActiveRecursively(false);
	}
	// Use this for initialization
	void Start () 
	{
		ResetPositions();
		
		// The buy handler is attached here only when bPurchaseReady is false; InAppReady attaches
		// the same handler.
		if(!InAppController.bPurchaseReady)
			InAppReady();
		
		_bClosed = false;
		arrBulletsRemoved = new List<int>();
		
		// Starting point for the comparison that finds goals appearing after later completions.
		prevGoals = Missions.currentAvailableGoals;
		Missions.OnMissionCompleted += HandleMissionsOnMissionCompleted;
	}
	
	#region button Buy
	public MJUIButton btnBuy;
	
	void OnDestroy()
	{
		if(btnBuy!=null)
			btnBuy.OnRelease -= HandleBtnBuyhandleOnRelease;
		
		Missions.OnMissionCompleted -= HandleMissionsOnMissionCompleted;
	}
	
	void HandleBtnBuyhandleOnRelease (GameObject target)
	{
		// Shows the waiting state, passes the store address to Application.OpenURL and closes the
		// waiting state straight away, without waiting for any purchase result.
		PurchasingDisplay.instance.ShowWaiting();

		Debug.Log("HandleBtnBuyhandleOnRelease");
		Application.OpenURL("http://play.google.com/store/apps/details?id=br.com.bravarel.monstercubefull");
		PurchasingDisplay.instance.Close();
	}
	
	public void InAppPurchased()
	{
		//tira os icons/texto dos bullets
		bullet1.stateActivated.gameObject.SetActiveRecursively(false);
		bullet2.stateActivated.gameObject.SetActiveRecursively(false);
		bullet3.stateActivated.gameObject.SetActiveRecursively(false);

		PurchasingDisplay.instance.ShowPurchaseSuccess();

		// Level, goals and completed missions are refreshed before TransitionIn, which reads
		// Missions.currentAvailableGoals to fill the slots.
		Missions.RefreshCurrentLevel();
		Missions.RefreshCurrentAvailableGoals();
		Missions.RefreshCompletedMissions();
		
		if(freeVersionAlert!=null)
			freeVersionAlert.TransitionOut();
		
		TransitionIn();
	}
	
	public void InAppCanceled()
	{
		PurchasingDisplay.instance.Close();
		Debug.Log("In App Purchase Canceled");
	}
	
	public void InAppReady()
	{
		if(btnBuy!=null)
			btnBuy.OnRelease += HandleBtnBuyhandleOnRelease;
	}
	
	public void InAppError()
	{
		PurchasingDisplay.instance.ShowError();
		
		Debug.Log("In App Purchase Canceled");
	}
	#endregion
	
	private void HandleMissionsOnMissionCompleted(MJGoalItem pGoal)
	{		
		//comparar attr currentAvailableGoals com prevGoals

		//carrega GOAL com os itens que permaneceram na lista
		List<MJGoalItem> tAvailableGoals = new List<MJGoalItem> ( Missions.currentAvailableGoals );

		// Walks backwards so Remove does not shift entries not yet visited. Afterwards the copy
		// holds only goals missing from prevGoals, and those are appended to prevGoals. Example:
		// prevGoals [A,B,C] and current [B,C,D] leave [D], and prevGoals becomes [A,B,C,D].
		for(int i = tAvailableGoals.Count-1; i>=0; i-- )
		{
			MJGoalItem item = tAvailableGoals[i];
			
			if(prevGoals.IndexOf(item)!=-1)
			{
				tAvailableGoals.Remove(item);
			}
			else
			{
				prevGoals.Add(item);
			}

		}
		
		// Slot exits start after 0.2, 0.25 and 0.3 seconds so several finished slots leave in
		// turn. tIndex is shared by all three callbacks and advanced by whichever finishes first,
		// so the first returning slot gets the first new goal and the next gets the second.
		float tDelay = 0.2f;
		int tIndex = 0;

		// Matching is by description text, so every slot whose label equals the finished goal's
		// description is animated.
		if(pGoal.sDescription==txtBullet1.text)
		{
			arrBulletsRemoved.Add(1);
			
			HOTween.To( bullet1.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet1.transform.localPosition, BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc).OnComplete( new TweenDelegate.TweenCallback(()=>{
					
					// Parks the slot at BULLET_CLOSED_X so its return tween comes from the closed
					// side, not the exit side.
					bullet1.gameObject.LocalPosition(BULLET_CLOSED_X);
					
					// Refills only while the panel is open and unassigned new goals remain;
					// otherwise the slot stays parked.
					if(!_bClosed && tAvailableGoals.Count>tIndex)
					{
						txtBullet1.text = tAvailableGoals[tIndex++].sDescription;
						
						bullet1.selected = false;
						
						if(goNew1)
							goNew1.SetActiveRecursively(true);
						
						HOTween.To( bullet1.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet1.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
					}
					
				}))
			);
		}
		
		tDelay += 0.05f;
		
		if(pGoal.sDescription==txtBullet2.text)
		{
			arrBulletsRemoved.Add(2);

			HOTween.To( bullet2.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet2.transform.localPosition, BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc).OnComplete( new TweenDelegate.TweenCallback(()=>{
					
					bullet2.gameObject.LocalPosition(BULLET_CLOSED_X);
					
					if(!_bClosed && tAvailableGoals.Count>tIndex)
					{
						txtBullet2.text = tAvailableGoals[tIndex++].sDescription;
						
						bullet2.selected = false;
						
						if(goNew2)
							goNew2.SetActiveRecursively(true);
						
						HOTween.To( bullet2.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet2.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
					}
				})
			));
		}

		tDelay += 0.05f;
		
		if(pGoal.sDescription==txtBullet3.text)
		{
			arrBulletsRemoved.Add(3);
			
			HOTween.To( bullet3.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet3.transform.localPosition, BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc).OnComplete( new TweenDelegate.TweenCallback(()=>{
					
					bullet3.gameObject.LocalPosition(BULLET_CLOSED_X);
					
					if(!_bClosed && tAvailableGoals.Count>tIndex)
					{
						txtBullet3.text = tAvailableGoals[tIndex++].sDescription;
						
						bullet3.selected = false;
						
						if(goNew3)
							goNew3.SetActiveRecursively(true);
						
						HOTween.To( bullet3.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet3.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
					}
				})
			));
		}
		
		// The panel's own Y depends on which slots stay filled. With no new goals, it goes to -210
		// when only slot 1 has gone and to -175 when slots 1 then 2 have gone. Every other case,
		// including when new goals arrived, goes to -240. Each branch kills earlier panel tweens
		// so they do not fight the new one.
		if(tAvailableGoals.Count == 0)
		{
			if( arrBulletsRemoved.Count == 1 && arrBulletsRemoved[0]==1 )
			{
				HOTween.Kill(this.transform);
				HOTween.To (this.transform, 0.3f, new TweenParms().Prop("localPosition",new PlugVector3Y(-210)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
			}
			else if( arrBulletsRemoved.Count == 2 && arrBulletsRemoved[0]==1 && arrBulletsRemoved[1]==2 )
			{
				HOTween.Kill(this.transform);
				HOTween.To (this.transform, 0.3f, new TweenParms().Prop("localPosition",new PlugVector3Y(-175)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
				
			}
			else
			{
				HOTween.Kill(this.transform);
				HOTween.To (this.transform, 0.3f, new TweenParms().Prop("localPosition",new PlugVector3Y(-240)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));	
			}
		}
		else
		{
			HOTween.Kill(this.transform);
			HOTween.To (this.transform, 0.3f, new TweenParms().Prop("localPosition",new PlugVector3Y(-240)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
		}
	}
	
	/// <summary>
	/// Hides every "new" marker and parks every slot at BULLET_CLOSED_X, so TransitionIn's tweens
	/// always start from the same place.
	/// </summary>
	public void ResetPositions()
	{
		if(goNew1)
			goNew1.SetActiveRecursively(false);
		
		if(goNew2)
			goNew2.SetActiveRecursively(false);
		
		if(goNew3)
			goNew3.SetActiveRecursively(false);
			
		bullet1.gameObject.LocalPosition(BULLET_CLOSED_X);
		bullet2.gameObject.LocalPosition(BULLET_CLOSED_X);
		bullet3.gameObject.LocalPosition(BULLET_CLOSED_X);
	}
	
	/// <summary>
	/// Turns on the marker of each slot whose goal is not in pList; pList is only tested for
	/// membership, not order. With fewer than three goals the missing slot's item is null, and
	/// IndexOf(null) returns -1 unless pList holds a null, so that slot's marker turns on.
	/// </summary>
	public void SetNewMissions(List<MJGoalItem> pList)
	{
		//verifica se há goals -> senão mostra o free version alert
		
		List<MJGoalItem> goals = Missions.currentAvailableGoals;
		
		if(goals==null || goals.Count==0)
		{
			ShowVersionAlert();
			return;
		}
		
		int count = goals.Count;
		
		MJGoalItem A = null;
		MJGoalItem B = null;
		MJGoalItem C = null;
		
		if(count>0) A = goals[0];
		if(count>1) B = goals[1];
		if(count>2) C = goals[2];
		
		if(pList.IndexOf(A)==-1)
		{
			goNew1.SetActiveRecursively(true);
			goNew1.LocalPosition(-52);
		}
		else
		{
			goNew1.SetActiveRecursively(false);		
		}
		
		if(pList.IndexOf(B)==-1)
		{
			goNew2.SetActiveRecursively(true);
			goNew2.LocalPosition(-52);
		}
		else
		{
			goNew2.SetActiveRecursively(false);		
		}
		
		if(pList.IndexOf(C)==-1)
		{
			goNew3.SetActiveRecursively(true);
			goNew3.LocalPosition(-52);
		}
		else
		{
			goNew3.SetActiveRecursively(false);		
		}
	}	
	/// <summary>
	/// Fills the slots from Missions.currentAvailableGoals and returns that list. When the list is
	/// null or empty, it shows the version alert and returns null. Slot 1 takes the first goal;
	/// slots 2 and 3 are filled when enough goals exist and are otherwise sent to z -9000. A slot
	/// is selected when its goal is completed or buffered as completed, and selected slots get
	/// their activated icon turned on.
	/// </summary>
	protected List<MJGoalItem> GetGoals()
	{
		List<MJGoalItem> goals = Missions.currentAvailableGoals;
		
		if(goals==null || goals.Count==0)
		{
			ShowVersionAlert();
			return null;
		}			
		
		int count = goals.Count;

		bullet1.gameObject.LocalPosition(z:0);
		bullet1.selected = goals[0].bIsCompleted || goals[0].bIsBufferedCompleted;
		txtBullet1.text = goals[0].sDescription;
		
		if(count>1)
		{
			bullet2.gameObject.LocalPosition(z:0);
			txtBullet2.text = goals[1].sDescription;
			bullet2.selected = goals[1].bIsCompleted|| goals[1].bIsBufferedCompleted;
		}
		else
		{
			bullet2.gameObject.LocalPosition(z:-9000);		
		}
		
		if(count>2)
		{
			bullet3.gameObject.LocalPosition(z:0);
			txtBullet3.text = goals[2].sDescription;
			bullet3.selected = goals[2].bIsCompleted|| goals[2].bIsBufferedCompleted;
		}
		else
		{
			bullet3.gameObject.LocalPosition(z:-9000);		
		}
		
		if(bullet1.selected)
			bullet1.stateActivated.gameObject.SetActiveRecursively(true);
		
		if(bullet2.selected)
			bullet2.stateActivated.gameObject.SetActiveRecursively(true);

		if(bullet3.selected)
			bullet3.stateActivated.gameObject.SetActiveRecursively(true);
		
		return goals;
	}
	
	/// <summary>
	/// Activates the panel and hides all three slots at z -9000. The all-missions alert is chosen
	/// only when a current level exists, no goals remain and levelID is 6, and that branch also
	/// sets GameData.instance.bStartMissingOnePiece; every other case shows the free version alert.
	/// </summary>
	protected void ShowVersionAlert()
	{
		
		Debug.Log("ShowFreeVersionAlert");
		
		this.gameObject.SetActiveRecursively(true);

		//abre missionscompleted alert somente no ultimo level
		if(Missions.currentLevel!=null && Missions.currentAvailableGoals.Count==0 && Missions.currentLevel.levelID==6 )
		{
			GameData.instance.bStartMissingOnePiece = true;
			
			allMissionsCompletedAlert.gameObject.SetActiveRecursively(true);		
			allMissionsCompletedAlert.TransitionIn();
		}
		else
		{
			freeVersionAlert.TransitionIn();		
			freeVersionAlert.gameObject.SetActiveRecursively(true);
		}

		this.bullet1.gameObject.LocalPosition(z:-9000);
		this.bullet2.gameObject.LocalPosition(z:-9000);
		this.bullet3.gameObject.LocalPosition(z:-9000);
	}
	
	#region implemented abstract members of MJDisplayState
	/// <summary>
	/// Clears the closed flag and the removed-slot list, resets the slots and fills them via
	/// GetGoals, stopping with the alert on null or empty goals. Running slot tweens are killed,
	/// then the slots slide to X 0 after 0.2, 0.25 and 0.3 seconds, and TransitionInComplete runs
	/// when the third finishes. Unity raises MissingReferenceException when a destroyed object is
	/// touched; it is logged as a warning here.
	/// </summary>
	public override void TransitionIn ()
	{
		try
		{	
			_bClosed = false;
			arrBulletsRemoved = new List<int>();
			ResetPositions();
			
			List<MJGoalItem> goals = GetGoals();
			
			if(goals==null || goals.Count==0 )
			{			
				ShowVersionAlert();
				return;
			}
			
			
			float tDelay = 0.2f;
			
			HOTween.Kill(bullet1.transform);
			HOTween.Kill(bullet2.transform);
			HOTween.Kill(bullet3.transform);

			
			HOTween.To( bullet1.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet1.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
			tDelay += 0.05f;
			
			HOTween.To( bullet2.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet2.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
			tDelay += 0.05f;
			
			HOTween.To( bullet3.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet3.transform.localPosition,0)).Delay(tDelay).Ease(EaseType.EaseInOutCirc).OnComplete(TransitionInComplete ));
		}
		catch (MissingReferenceException mre)
		{
			Debug.LogWarning(mre);	
		}
	}

	/// <summary>
	/// Setting the closed flag first stops pending completion callbacks from refilling slots. The
	/// slide-out runs only when all three slots still exist, since Unity treats destroyed objects
	/// as false; otherwise nothing moves and TransitionOutComplete is not reached from here.
	/// </summary>
	public override void TransitionOut ()
	{
		try
		{
			_bClosed = true;
			
			if(bullet1 && bullet2 && bullet3 )
			{
				HOTween.Kill(bullet1.transform);
				HOTween.Kill(bullet2.transform);
				HOTween.Kill(bullet3.transform);

				float tDelay = 0.2f;
				
				HOTween.To( bullet1.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet1.transform.localPosition, BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
				tDelay += 0.05f;
				
				HOTween.To( bullet2.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet2.transform.localPosition,BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc));
				tDelay += 0.05f;
				
				HOTween.To( bullet3.transform, 0.3f ,new TweenParms().Prop ("localPosition", CommonUtils.Vec3 (bullet3.transform.localPosition,BULLET_EXIT_X)).Delay(tDelay).Ease(EaseType.EaseInOutCirc).OnComplete( TransitionOutComplete ));
			}
		}
		catch (MissingReferenceException mre)
		{
			Debug.LogWarning(mre);	
		}
	}
	#endregion
}
