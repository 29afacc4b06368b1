/*
 * Drives the end-of-game missions panel. It slides itself with HOTween between a closed position
 * and an open position that depends on resolution. It also keeps a linked bottom container in step
 * and swaps the goal bullet list for a reward banner when Missions reports a reward. Start sets
 * the positions, subscribes to events, snapshots the current goals and, offline, opens at once.
 * Five seconds after Start and after each Open, CheckForReward ends mission buffering and saves
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using BravaRel.FlowAPI;
using BravaRel.Utils;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using BravaRel;

public class MissionContainer : ScrollableContainer {
	
	public MJUIButton btnTitlebar;
	
	public BulletsContainer bulletsContainer;
	public RewardContainer rewardContainer;
	public bool bFirstTimeOpened;
	
	public bool bGameSaved;
	
	public float fOnlinePos = 557;
	public float fOfflinePos = 614;
	public float fClose = 230;
	
	List<MJGoalItem> _arrPrevGoals;
	
	/// <summary>
	/// Values above the open cap for the current mode are dropped. The open tweens target the cap
	/// exactly, which passes because the test is strictly greater. Past fVisibleHeight the overflow
	/// goes to the bottom container: a visible height of 400 and a value of 500 put it at 100.
	/// </summary>
	public override float fContainerPosition { 
		get {
			return _fContainerPosition;
		}
		set {
			if( Global.bIsPlayingOnline && value > fOnlinePos ) return;
			else if( !Global.bIsPlayingOnline && value > fOfflinePos ) return;
			base.fContainerPosition = value;
			if( value > fVisibleHeight && goLinkedContainerBottom != null ) {
				float fProperBottomPos = value - fVisibleHeight;
				goLinkedContainerBottom.fContainerPosition = fProperBottomPos;
			}
		}
	}
	
	/// <summary>
	/// Overrides the inspector values per resolution, and Start calls it before any tween reads
	/// them.
	/// </summary>
	private void doAwake() {
		if(Global.currentRes == Global.Resolutions._480x800) {
			fOnlinePos = 532;
			fOfflinePos = 576;
			fClose = 285;
		} else if(Global.currentRes == Global.Resolutions._480x854) {
			fOnlinePos = 558;
			fOfflinePos = 602;
			fClose = 295;
		} else {
			fOnlinePos = 557;
			fOfflinePos = 614;
			fClose = 230;
		}
	}
	
	
	void Start() {
				
		doAwake();
		
		MJAudioManager.instance.PlaySoundFX("game_end");
		
		bGameSaved = false;
		
		if (Global.bIsPlayingOnline)
        {
            btnTitlebar.OnRelease += HandleBtnTitlebarhandleOnRelease;
        }
		
		Missions.OnNewReward += HandleMissionsOnNewReward;
		rewardContainer.OnTransitionOutComplete += HandleRewardContainerhandleOnTransitionOutComplete;
		// Copy of the goals at start; the reward-out handler later hands this snapshot, not the
		// live list, back to the bullets.
		_arrPrevGoals = new List<MJGoalItem>(Missions.currentAvailableGoals);
		bulletsContainer.TransitionIn();
		
		bFirstTimeOpened = true;
		
		if (!Global.bIsPlayingOnline)
        {
			HOTween.Kill(this);	
	        HOTween.To(this,
	        			.3f,
	                    new TweenParms()
	                    	.Prop("fContainerPosition", fOfflinePos)
							.Ease(EaseType.EaseOutQuad)
							.OnComplete( HandleHandleTweenCallbackp_function )
						);
        }
		
		Invoke("CheckForReward", 5);
		
	}
	
	void OnDestroy() {
		// Missions raises this event from a static source, so the handler is removed to stop calls
		// into a destroyed panel.
		Missions.OnNewReward -= HandleMissionsOnNewReward;
		
		if (Global.bIsPlayingOnline)
        {
			btnTitlebar.OnRelease -= HandleBtnTitlebarhandleOnRelease;
		}
	}
	
	void HandleBtnTitlebarhandleOnRelease (GameObject target)
    {
        Debug.Log("HandleBtnTitlebarhandleOnRelease: " + _bIsOpen);
        // Toggles on the bottom container's open flag, not on this panel's own flag.
        if (goLinkedContainerBottom._bIsOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }
	
	void HandleRewardContainerhandleOnTransitionOutComplete (MJDisplayState pTarget)
	{
		bulletsContainer.SetNewMissions(_arrPrevGoals);
		bulletsContainer.TransitionIn();
	}
	
	public override void Open() {
		base.Open();
		HOTween.Kill(goLinkedContainerTop);
		Invoke("CheckForReward", 5);
		
		
		float fOpenPos = Global.bIsPlayingOnline ? fOnlinePos : fOfflinePos;
		
		HOTween.Kill(this);	
        HOTween.To(this,
        			.3f,
                    new TweenParms()
                    	.Prop("fContainerPosition", fOpenPos)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete( HandleHandleTweenCallbackp_function )
					);
	}
	
	/// <summary>
	/// Runs when an open tween ends: it marks the top container closed and stops its tweens.
	/// </summary>
	void HandleHandleTweenCallbackp_function ()
	{
		goLinkedContainerTop._bIsOpen = false;
		HOTween.Kill(goLinkedContainerTop);
	}
	
	
	
	protected void CheckForReward () {
		Missions.EndBufferAllCurrentMissions();
		// Both Start and Open schedule this, so buffering ends on every call, but the save runs
		// once per panel.
		if(!bGameSaved){
			bGameSaved = true;
			GameData.instance.Save();
		}
	}
	
	public override void Close() {
		base.Close();
		
		HOTween.Kill(this);	
        HOTween.To(this,
        			.3f,
                    new TweenParms()
                    	.Prop("fContainerPosition", fClose)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete( delegate( TweenEvent p_callbackData ){

							HOTween.Kill(goLinkedContainerTop);
						} )
					);	
	}
	
	void HandleMissionsOnNewReward (int pRewardID, string pRewardDescription)
	{
		try
		{
			bulletsContainer.TransitionOut();
			
			// Finishing the last goal of level 6 shows the all-missions alert instead of the
			// reward banner; otherwise the banner's Close is scheduled 5 seconds out.
			if (Missions.currentLevel != null && Missions.currentAvailableGoals.Count == 0 &&
				Missions.currentLevel.levelID == 6)
			{
				GameData.instance.bStartMissingOnePiece = true;
				bulletsContainer.allMissionsCompletedAlert.gameObject.SetActiveRecursively(true);
				bulletsContainer.allMissionsCompletedAlert.TransitionIn();
			}
			else
			{
				rewardContainer.Open(pRewardDescription);
				rewardContainer.Invoke("Close", 5);
			}
		}
		catch (MissingReferenceException excp)
		{
			Debug.LogWarning(excp);
		}
	}
	
}
