/*
 * A clickable button with idle, activated and disabled looks, each an object switched through the
 * base container's GoToState. Press and release arrive from MJInput. Pressing shows the activated
 * look and raises OnPress; releasing over the button or away from it returns to idle and raises
 * OnRelease.
 */
using UnityEngine;
using BravaRel.FlowAPI;

public class MJUIButton : MJDisplayStateContainer {

	[HideInInspector]
	public 			bool 		isPressed;
	
	public 			bool 		runOnPause;
	
	[SerializeField]
	protected 		bool 		_disabled;
	
	public GameObject 			stateIdle;
	public GameObject 			stateActivated;
	public GameObject 			stateDisabled;
		
	public delegate void ButtonHandler(GameObject target);
	
	public  event ButtonHandler OnPress;
	public  event ButtonHandler OnRelease;
	
	public bool disabled {
		get {
			return _disabled;	
		}
		set {
			_disabled = value;
			// Setting disabled to true shows the disabled look, and setting it to false returns to
			// idle.
			GoToState(value ? stateDisabled : stateIdle);
		}
	}
	
	/// <summary>
	/// Plays the "tap" sound effect, shows the activated state, then raises OnPress.
	/// </summary>
	public virtual void DoPress (MJInputEvent response) {		
		
		MJAudioManager.instance.PlaySoundFX("tap");
		
		isPressed = true;
		GoToState(stateActivated);
		
		NotifyPress();
	}
	
	public virtual void DoRelease (MJInputEvent response) {
		isPressed = false;
		GoToState(stateIdle);
		
		NotifyRelease();
	}
	
	
	protected override void OnAwake () {
		base.OnAwake();
		GoToState(stateIdle);
    		
		SetupUIListeners();
	}
	
	
	/// <summary>
	/// PRESS and RELEASE are registered on every state object and its descendants. RELEASE_OUT
	/// covers the whole button hierarchy, so a release off the button also resets it.
	/// </summary>
	protected virtual void SetupUIListeners () {
		MJInput.AddListener(MJInput.EventType.PRESS, 		_arrStates.ToArray(), 	DoPress, 		true);
		MJInput.AddListener(MJInput.EventType.RELEASE, 		_arrStates.ToArray(), 	DoRelease, 		true);
		MJInput.AddListener(MJInput.EventType.RELEASE_OUT, 	gameObject, 			DoRelease, 		true);		
	}
	
	/// <summary>
	/// State fields not set in the Inspector are looked up among children named "state-idle",
	/// "state-activated" and "state-disabled".
	/// </summary>
	protected override void GetStates () {
		
		Transform stateObj;
		
		if (stateIdle == null) {
			stateObj	= 	transform.Find("state-idle");
			stateIdle	= 	(stateObj != null) ? stateObj.gameObject : null;
		}
		
		if (stateActivated == null) {
			stateObj	= 	transform.Find("state-activated");
			stateActivated	= 	(stateObj != null) ? stateObj.gameObject : null;
		}
		
		if (stateDisabled == null) {
			stateObj	= 	transform.Find("state-disabled");
			stateDisabled	= 	(stateObj != null) ? stateObj.gameObject : null;
		}
		
		AddState(stateIdle);
		AddState(stateActivated);
		AddState(stateDisabled);
		
		// se não tiver nenhum estado pega o visual do próprio GameObject
		if (stateIdle == null && stateActivated == null && stateDisabled == null) {
			AddState(gameObject);
			stateIdle = gameObject;
		}
		
	}
	
	/// <summary>
	/// Listeners receive the object of the state showing at that moment, or null when there is no
	/// current state.
	/// </summary>
	protected void NotifyRelease () {
		if (OnRelease != null) {
			OnRelease(currentState != null ? currentState.gameObject : null);
		}
	}
	
	protected void NotifyPress () {
		if (OnPress != null) {
			OnPress(currentState != null ? currentState.gameObject : null);
		}
	}
}
