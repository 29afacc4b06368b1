/*
 * Queues mission-complete messages and shows them one at a time. Each description is wrapped at 27
 * characters and appended to the queue. Close slides the panel off to x 390, and once that tween
 * ends it drops the shown entry and shows the next one.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

using BravaRel.Utils;

public class ObjectiveCompleteDisplay : MonoBehaviour {
	
	public exSpriteFont 	fntObjectiveComplete;
	public List<string>		arrDisplayBuffer = new List<string>();
	
	void Awake() {
		
		Missions.OnMissionBufferedCompleted += HandleMissionsOnMissionBufferedCompleted;
	}

	void HandleMissionsOnMissionBufferedCompleted (MJGoalItem pGoal)
	{
		arrDisplayBuffer.Add(CommonUtils.WrapTextWithMaxChars(pGoal.sDescription, 27));
		
		// A count of 1 means nothing was showing. Later entries wait until Close reaches them.
		if( arrDisplayBuffer.Count <= 1 )
			ShowDisplay();
	}
	
	public void ShowDisplay() {
	
		if( arrDisplayBuffer.Count > 0 ) {
			fntObjectiveComplete.text = arrDisplayBuffer[0];
			
			Open();
			
			Invoke("Close", 2f);
		}
	}
	
	public void Open() {
		
		HOTween.Kill(this.transform);
		
		HOTween.To(
			this.transform,
			0.3f,
			new TweenParms().Prop("position", Vector3.zero));
		
		MJAudioManager.instance.PlaySoundFX("ObjectiveComplete");
	}
	
	public void Close() {
		
		HOTween.Kill(this.transform);
		HOTween.To(
			this.transform,
			0.3f,
			new TweenParms().Prop("position", new Vector3(390,0,0))
			.OnComplete(() => {
				arrDisplayBuffer.RemoveAt(0);
		
				if( arrDisplayBuffer.Count > 0 )
					ShowDisplay();
				
			})
			);
	}
	
	/// <summary>
	/// The event belongs to the Missions type, so the handler is removed to stop it from calling a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
		Missions.OnMissionBufferedCompleted -= HandleMissionsOnMissionBufferedCompleted;
	}
}
