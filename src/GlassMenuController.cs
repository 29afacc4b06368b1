/*
 * Swaps three status panels (logo, connecting and connection-failed) by sliding them along local
 * x. The panel for the chosen status moves to 0 and is switched on as its tween starts, and the
 * other two move to 500 and are switched off when their tween ends. Callers go through ChangeTo,
 * which runs Enter. The failed state also schedules a return to the logo after five seconds.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using BravaRel.Factory;
public class GlassMenuController : MonoBehaviour {

	public Status statusActual;
	
	public Transform transLogo;
	public Transform transConnecting;
	public Transform transConnectFailed;	
	
	public static GlassMenuController instance {
		get { return MJSingleton.GetSingleton<GlassMenuController> (false); }	
	}

	/// <summary>
	/// Only the logo panel starts active; the other two stay off until a transition's OnStart
	/// callback enables them.
	/// </summary>
	void Awake () {
		DisableGameObject( transConnecting.gameObject );
		DisableGameObject( transConnectFailed.gameObject );
	}

	void EnableGameObject(GameObject pTarget) {
		pTarget.SetActiveRecursively( true );
	}

	/// <summary>
	/// This is the tween callback form: the GameObject given after the callback in OnStart or
	/// OnComplete arrives as parms[0].
	/// </summary>
	void EnableGameObject(TweenEvent pParam) {
		if (pParam != null) {
			GameObject target = pParam.parms[0] as GameObject;
			EnableGameObject( target );
		}
	}

	void DisableGameObject(GameObject pTarget) {
		pTarget.SetActiveRecursively( false );
	}

	void DisableGameObject(TweenEvent pParam) {
		if (pParam != null) {
			GameObject target = pParam.parms[0] as GameObject;
			DisableGameObject( target );		
		}
	}

	void Enter(Status pTargetStatus) {
		// CancelNotifie code in case it is showing an error
		this.CancelInvoke("RemoveError");
		
		// Kill all tweens in the game object
		HOTween.Kill( transLogo );	
		HOTween.Kill( transConnecting );	
		HOTween.Kill( transConnectFailed );	
		
		// Killing the running tweens first keeps an earlier transition's OnComplete from switching
		// off a panel that this case slides in, e.g. CONNECTING followed by LOGO within the same
		// second.
		switch (pTargetStatus) {
			case Status.LOGO:
				HOTween.To( transLogo, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 0 )).OnStart(EnableGameObject, transLogo.gameObject) );
				HOTween.To( transConnecting, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transConnecting.gameObject) );
				HOTween.To( transConnectFailed, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transConnectFailed.gameObject) );
			break;
			case Status.CONNECTING:
				HOTween.To( transLogo, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transLogo.gameObject) );
				HOTween.To( transConnecting, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 0 )).OnStart(EnableGameObject, transConnecting.gameObject) );
				HOTween.To( transConnectFailed, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transConnectFailed.gameObject) );
			break;
			case Status.CONNECTION_FAILED:
				// RemoveErro in 5 secs
				this.Invoke("RemoveError", 5);	
			
				HOTween.To( transLogo, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transLogo.gameObject) );
				HOTween.To( transConnecting, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 500 )).OnComplete(DisableGameObject, transConnecting.gameObject) );
				HOTween.To( transConnectFailed, 	1,   new TweenParms().Prop( "localPosition", new PlugVector3X( 0 )).OnStart(EnableGameObject, transConnectFailed.gameObject) );
			break;
		}

		// statusActual changes at once, before the one-second slides finish.
		statusActual = pTargetStatus;
	}
	
	/// <summary>
	/// Invoked by name five seconds after CONNECTION_FAILED; Enter cancels the pending call, so a
	/// newer status set in the meantime is not overridden.
	/// </summary>
	public void RemoveError() {
		ChangeTo( Status.LOGO );
	}
	
	public void ChangeTo(Status pTargetStatus) {
		Enter(pTargetStatus);
	}
	
	/// <summary>
	/// Tween callback that stores a Status passed as the tween's first parameter into statusActual.
	/// </summary>
	void EndChangeTo(TweenEvent pParam) {
		if (pParam != null) {
			Status nextStatus = (Status)pParam.parms[0];
			statusActual = nextStatus;
		}
	}

	public enum Status
	{
		LOGO,
		CONNECTING,
		CONNECTION_FAILED
	}
}
