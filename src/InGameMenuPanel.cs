/*
 * Runs the gameplay pause panel. The play toggle, the back key and a full-screen overlay button
 * all route into TransitionIn or TransitionOut, and Global.bIsPaused follows the toggle's selected
 * state. TransitionIn snaps the pieces to their hidden positions, slides the missions up, fades in
 * the overlay and monsters, and finally moves the panel to its open spot; TransitionOut reverses
 * this. Each transition first kills tweens on the targets it animates, so switching mid-animation
 * starts from the current values instead of two tweens fighting.
 */
using UnityEngine;

using Holoville.HOTween;

using BravaRel.FlowAPI;
using BravaRel.Utils;

using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;

public class InGameMenuPanel : MJDisplayState {

	public MJUIToggleButton btnPlay;
	public MJUIButton btnOverlay;

	public GameObject cubeContainer;
	public GameObject missionsContainer;
	public BulletsContainer bulletContainer;
	public GameObject footer;
	public exSprite sprOverlay;
	public exSprite sprMonsters;

	/// <summary>
	/// The overlay and monster sprites are made fully transparent but left active, so the
	/// transitions can fade them without re-enabling them.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		sprOverlay.color = new Color(1,1,1,0);
		sprMonsters.color = new Color(1,1,1,0);

		this.sprOverlay.gameObject.SetActiveRecursively(true);
		this.sprMonsters.gameObject.SetActiveRecursively(true);

		ResetPositions();

		SetupListeners();
	}

	/// <summary>
	/// The hidden layout: panel at y -84, missions at y -775 and monsters at y -299. TransitionOut
	/// tweens back to these same values.
	/// </summary>
	protected void ResetPositions() {
		this.sprMonsters.gameObject.LocalPosition(float.NaN, -299, float.NaN);
		this.gameObject.LocalPosition(float.NaN, -84, float.NaN);
		this.missionsContainer.LocalPosition(float.NaN, -775, float.NaN);
	}

	protected void SetupListeners() {
		btnPlay.OnRelease += HandleBtnPlayhandleOnRelease;
		btnOverlay.OnRelease += HandleBtnOverlayOnRelease;
	}
	/// <summary>
	/// Tapping the overlay resumes play. It also clears the toggle, so the play button and the
	/// pause flag stay in step.
	/// </summary>
	void HandleBtnOverlayOnRelease (GameObject target)
	{
		if( this.btnOverlay.enabled ) {
			TransitionOut();
			this.btnPlay.selected = false;
			Global.bIsPaused = this.btnPlay.selected;
			BravaRel.Utils.MJFlurry.LogEvent ("Gameplay - Unpause Click");
		}
	}


	public void HandleBtnPlayhandleOnRelease(GameObject target)
	{
		if( this.btnPlay.selected ) {
			TransitionIn();
			BravaRel.Utils.MJFlurry.LogEvent ("Gameplay - Pause Click");
		}
		else {
			TransitionOut();
			BravaRel.Utils.MJFlurry.LogEvent ("Gameplay - Unpause Click");
		}

		Global.bIsPaused = this.btnPlay.selected;
	}

	/// <summary>
	/// Flips the toggle and reuses the play handler. The null target works because that handler
	/// never reads its argument.
	/// </summary>
	public void HandleBackPressed()
	{
		this.btnPlay.selected = !this.btnPlay.selected;
		HandleBtnPlayhandleOnRelease(null);
	}

	/// <summary>
	/// The two tweens on this.transform do not overlap. The first lasts 0.3 s, and the second waits
	/// 0.5 s before moving the panel to (0,0,-80) and calling TransitionInComplete.
	/// </summary>
	public override void TransitionIn()
	{
		ResetPositions();
		Global.bIsPaused = true;

		// The overlay button is active only while the panel is open.
		this.btnOverlay.gameObject.SetActiveRecursively(true);

		this.bulletContainer.TransitionIn();

		HOTween.Kill(this.transform);

		HOTween.Kill(this.missionsContainer.transform);
		HOTween.Kill(this.sprOverlay);
		HOTween.Kill(this.sprMonsters);
		HOTween.Kill(this.sprMonsters.transform);

		HOTween.To(this.transform, 0.3f, new TweenParms()
				.Prop("localPosition", this.transform.localPosition.Vec3(float.NaN, -84, float.NaN))
				.Ease(EaseType.EaseInOutCirc));

		HOTween.To(this.missionsContainer.transform, 0.1f, new TweenParms()
				.Prop("localPosition", this.missionsContainer.transform.localPosition.Vec3(float.NaN, -345, float.NaN))
				.Ease(EaseType.EaseOutCirc)
				.Delay(0.1f));

		HOTween.To(this.transform, 0.3f, new TweenParms()
				.Prop("localPosition", new Vector3(0, 0, -80))
				.Delay(0.5f)
				.Ease(EaseType.EaseInOutCubic)
				.OnComplete(TransitionInComplete));

		HOTween.To(this.sprOverlay, 0.15f, new TweenParms()
				.Prop("color", Color.white));

		HOTween.To(this.sprMonsters, 0.15f, new TweenParms()
				.Prop("color", Color.white)
				.Delay(0.2f));

		HOTween.To(this.sprMonsters.transform, 0.2f, new TweenParms()
				.Prop("localPosition", new PlugVector3Y(89))
				.Delay(0.2f));
	}

	/// <summary>
	/// The exit fades are quicker than the entry fades (0.08 s and 0.1 s against 0.15 s).
	/// TransitionOutComplete fires when the 0.25 s panel tween ends.
	/// </summary>
	public override void TransitionOut()
	{
		HOTween.Kill(this.transform);
		HOTween.Kill(this.missionsContainer.transform);
		HOTween.Kill(this.footer.transform);
		HOTween.Kill(this.sprOverlay);
		HOTween.Kill(this.sprMonsters);
		HOTween.Kill(this.sprMonsters.transform);

		this.btnOverlay.gameObject.SetActiveRecursively(false);

		HOTween.To(this.transform, 0.25f, new TweenParms()
				.Prop("localPosition", this.transform.localPosition.Vec3(float.NaN, -84, float.NaN))
				.Ease(EaseType.EaseInOutCirc)
				.OnComplete(TransitionOutComplete));

		HOTween.To(this.missionsContainer.transform, 0.3f, new TweenParms()
				.Prop("localPosition", this.missionsContainer.transform.localPosition.Vec3(float.NaN, -775, float.NaN))
				.Ease(EaseType.EaseOutCirc)
				.Delay(0.2f));

		HOTween.To(this.sprOverlay, 0.08f, new TweenParms()
				.Prop("color", new Color(1,1,1,0)));

		HOTween.To(this.sprMonsters, 0.1f, new TweenParms()
				.Prop("color", new Color(1,1,1,0)));

		HOTween.To(this.sprMonsters.transform, 0.15f, new TweenParms()
				.Prop("localPosition", new PlugVector3Y(-299)));
	}
}
