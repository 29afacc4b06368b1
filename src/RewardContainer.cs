/*
 * Animates a reward banner. Open resets every element to its start pose, activates it, sets the
 * description, plays a sound and runs TransitionIn, which schedules staggered HOTween moves. Close
 * runs TransitionOut, which sends the elements to x 800 and shrinks the medal. Update spins the
 * shine sprite each frame by fRotationSpeed, a field that TransitionIn tweens down so the spin
 * slows. Optional elements are skipped when unassigned.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using BravaRel.FlowAPI;
using BravaRel.Utils;

public class RewardContainer : MJDisplayState {
	
	public exSprite sprMedal;
	public exSprite sprShine;
	public GameObject marker;
	public GameObject marker2;
	
	public exSpriteFont fntMissionComplete;
	public exSpriteFont ftnRewardLabel;
	public exSpriteFont fntRewardDescription;
	public exSpriteFont fntRewardDescription2;
	
	public exSpriteFont fntNewMissions;
	
	/// <summary>
	/// Degrees of Z rotation applied to the shine each frame. TransitionIn eases it from 5 to 0.8,
	/// and ResetPositions restores 5.
	/// </summary>
	public float fRotationSpeed = 5;
	
	
	protected void ResetPositions () {
		
		try {
			// The medal starts 20 times oversized and fully transparent, so TransitionIn's shrink
			// to 1 and fade to opaque read as a drop-in.
			sprMedal.transform.localScale = Vector3.one * 20;
			sprMedal.color = new Color(1,1,1,0); 
			
			sprShine.transform.localScale = Vector3.zero;
			sprShine.transform.localEulerAngles = Vector3.zero;
			fRotationSpeed = 5;
			
			fntMissionComplete.gameObject.LocalPosition(-510);
			ftnRewardLabel.gameObject.LocalPosition(-500);		
			fntRewardDescription.gameObject.LocalPosition(-500);
			marker.LocalPosition(-500);
			
			// Unity's null check lets prefabs leave these three elements out.
			if (fntNewMissions)
				fntNewMissions.gameObject.LocalPosition(y:-176);
			if (marker2)
				marker2.LocalPosition(-500);
			if (fntRewardDescription2)
				fntRewardDescription2.gameObject.LocalPosition(-500);
		}
		catch (MissingReferenceException excp)
		{
			Debug.LogWarning(excp);
		}
	}
	
	void Start() {
		ResetPositions();
	}
	
	public void Open( string pRewardDescription ) {
		// Resetting first lets a banner that was shown before replay from its start pose.
		ResetPositions();
		gameObject.SetActiveRecursively(true);
		fntRewardDescription.text = pRewardDescription;
		MJAudioManager.instance.PlaySoundFX("reward_display");
		TransitionIn();
	}
	
	public void Close( ) {
		
		TransitionOut();
		
	}
	

	
	public override void TransitionIn( ) {
		
		try {
			// Timeline with every optional element set: medal at 1.2 s, headline at 1.4, label,
			// spin-down and shine at 1.6, marker at 1.65, description at 1.7, new-missions text at
			// 1.75, second marker at 1.8 and second description at 1.85.
			float fDelay = 1.2f;
			
			HOTween.To(sprMedal.transform, .4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(fDelay));
			HOTween.To(sprMedal, .4f, new TweenParms().Prop("color", new Color(1,1,1,1)).Delay(fDelay));
			
			fDelay += .2f;
			HOTween.To(fntMissionComplete.transform
						, .6f, new TweenParms()
							.Prop("localPosition", new PlugVector3X(55) )
							.Ease(EaseType.EaseOutBounce)
							.Delay(fDelay));
							
			fDelay += .2f;
			HOTween.To(ftnRewardLabel.transform
						, .3f, new TweenParms()
							.Prop("localPosition", new PlugVector3X(55) )
							.Ease(EaseType.EaseOutBounce)
							.Delay(fDelay));
			
			HOTween.To(this
						, 2.8f, new TweenParms()
							.Prop("fRotationSpeed", .8f)
							.Ease(EaseType.EaseOutBack)
							.Delay(fDelay));
			
			HOTween.To(sprShine.transform
						, .3f, new TweenParms()
							.Prop("localScale", Vector3.one * 3)
							.Ease(EaseType.EaseInCirc)
							.Delay(fDelay));
			
			// Starts at 1.9 s, just as the grow to 3 ends, then settles the shine back to 1 over
			// 2.5 s.
			HOTween.To(sprShine.transform
						, 2.5f, new TweenParms()
							.Prop("localScale", Vector3.one)
							.Ease(EaseType.EaseOutQuint)
							.Delay(fDelay+.3f));
			
			
			
			fDelay += .05f;
			HOTween.To(marker.transform
						, .3f, new TweenParms()
							.Prop("localPosition", new PlugVector3X(170) )
							.Ease(EaseType.EaseOutBounce)
							.Delay(fDelay));
			
			fDelay += .05f;
			// TransitionInComplete fires from here, and again from the second description tween
			// when that one is assigned.
			HOTween.To(fntRewardDescription.transform, .3f, 
						new TweenParms().Prop("localPosition", new PlugVector3X(200) )
						.Ease(EaseType.EaseOutBounce)
						.Delay(fDelay)
						.OnComplete(TransitionInComplete));
			
			
			if (fntNewMissions) {
				fDelay += .05f;
				HOTween.To(fntNewMissions.transform, .3f, 
							new TweenParms().Prop("localPosition", new PlugVector3Y(-97) )
							.Ease(EaseType.EaseOutBounce)
							.Delay(fDelay));
			}
			
			if (marker2) {
				fDelay += .05f;
				HOTween.To(marker2.transform
							, .3f, new TweenParms()
								.Prop("localPosition", new PlugVector3X(170) )
								.Ease(EaseType.EaseOutBounce)
								.Delay(fDelay));
			}
			 
			
			if (fntRewardDescription2) {
				fDelay += .05f;
				HOTween.To(fntRewardDescription2.transform, .3f, 
							new TweenParms().Prop("localPosition", new PlugVector3X(200) )
							.Ease(EaseType.EaseOutBounce)
							.Delay(fDelay)
							.OnComplete(TransitionInComplete));
			}
		}
		catch (MissingReferenceException excp)
		{
			Debug.LogWarning(excp);
		}
		
	}
	
	
	
	public override void TransitionOut( ) {
		try {
			float fDelay = 0;
			HOTween.To(fntMissionComplete.transform, .6f, 
						new TweenParms().Prop("localPosition", new PlugVector3X(800) )
						.Ease(EaseType.EaseOutBounce)
						.Delay(fDelay));
			
			fDelay += .05f;
			HOTween.To(ftnRewardLabel.transform, .3f, 
						new TweenParms().Prop("localPosition", new PlugVector3X(800) )
						.Ease(EaseType.EaseOutBounce)
						.Delay(fDelay));
			
			HOTween.To(marker.transform, .5f, 
						new TweenParms().Prop("localPosition", new PlugVector3X(800) )
						.Ease(EaseType.EaseOutBounce)
						.Delay(fDelay));
			
			
			fDelay += .05f;	
			HOTween.To(fntRewardDescription.transform, .5f, 
						new TweenParms().Prop("localPosition", new PlugVector3X(800) )
						.Ease(EaseType.EaseOutBounce)
						.Delay(fDelay));
			
			fDelay += .05f;	
			// No delay is set, so the medal shrinks from the start. Its completion after 0.4 s
			// calls TransitionOutComplete while the description slide, which ends at 0.6 s, may
			// still be running.
			HOTween.To(sprMedal.transform, .4f, 
						new TweenParms().Prop("localScale", Vector3.zero )
						.Ease(EaseType.EaseInBack)
						.OnComplete(TransitionOutComplete));
		}
		catch (MissingReferenceException excp)
		{
			Debug.LogWarning(excp);
		}
			
		
	}
	
	
	
	
	void Update() {
		// Rotation is applied per frame, not per second.
		sprShine.transform.Rotate(new Vector3(0,0, fRotationSpeed));
	}
	
	
}
